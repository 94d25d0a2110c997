using UnityEngine;

/// <summary>
/// Base of the machine's controls: the camera and layer they are picked through, the drag state,
/// a progress saved in PlayerPrefs under nameSave, and the hover feedback.
/// </summary>
public class CustomInterface : MonoBehaviour
{
    public Camera myCam;
    public LayerMask layerKnobs;
    public bool isSelected;
    public float progress;
    public float prevProgress;
    public float deltaProgress;
    public Vector3 decalDrag;
    public string nameSave;

    public virtual void Awake()
    {
        if(string.IsNullOrEmpty(nameSave)){
            nameSave = gameObject.name;
        }
    }

    public virtual void Start()
    {
        InitValues();
    }

    public virtual void Update()
    {
    }

    public virtual void FixedUpdate()
    {
    }

    /// <summary>
    /// Restores the saved progress; with no save, or the reset marker -1, the progress set on the
    /// control stays. The value is written back so the key always exists.
    /// </summary>
    public virtual void InitValues()
    {
        float savedProgress = PlayerPrefs.GetFloat(nameSave,-1);
        if(savedProgress != -1){
            progress = savedProgress;
        }
        PlayerPrefs.SetFloat(nameSave,progress);
        prevProgress = progress;
        ModifyValues();
    }

    public virtual void SaveValues()
    {
        PlayerPrefs.SetFloat(nameSave,progress);
    }

    /// <summary>
    /// -1 makes the next InitValues fall back to the start value.
    /// </summary>
    public virtual void ResetValues()
    {
        PlayerPrefs.SetFloat(nameSave,-1);
    }

    public virtual void ModifyValues()
    {
    }

    public virtual void ModifyValues(float _progress)
    {
    }

    public virtual void ModifyValues(Vector3 _pos)
    {
    }

    /// <summary>
    /// Sets the progress from outside (presets) and applies it at once.
    /// </summary>
    public void GoForceValue(float value)
    {
        progress = value;
        ModifyValues();
    }

    /// <summary>
    /// Hover lights only when no other control is being dragged and nothing is selected in the
    /// world, or while this control is itself dragged.
    /// </summary>
    public virtual void CheckHover()
    {
        int valueSend = 0;
        bool somethingSelected = false;
        if(World.Instance.stuffSelected){
            somethingSelected = true;
        }
        else{
            foreach (CustomInterface item in SaveLoadManager.Instance.listCustomInterfaces)
            {
                if(item!=this && item.isSelected){
                    somethingSelected = true;
                    break;
                }
            }
        }
        if(!somethingSelected){
            RaycastHit hit;
            if (Physics.Raycast(myCam.ScreenPointToRay(Input.mousePosition), out hit, 100000, layerKnobs))
            {
                if(hit.collider.gameObject == gameObject){
                    valueSend = 1;
                }
            }
            if(isSelected){
                valueSend = 1;
            }
        }
        SetValueHovered(valueSend);
    }

    public virtual void SetValueHovered(int value)
    {
        GetComponent<Renderer>().material.SetInt("_Hovered",value);
    }
}
