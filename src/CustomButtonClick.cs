using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Push button: a left click raises OnClicked while canUse. Hovering thickens its outline, _Thick
/// going from valueThick.x to valueThick.y. It keeps no value.
/// </summary>
public class CustomButtonClick : CustomInterface
{
    public event Action OnClicked;
    public bool canUse = true;
    public bool isHovered;
    public Vector2 valueThick = new Vector2(0.06f,0.12f);
    // Buttons of the escape menu work while that menu is open.
    public bool isInMenu;

    public override void InitValues()
    {
    }

    public override void SaveValues()
    {
    }

    public override void ResetValues()
    {
    }

    public override void Update()
    {
        RaycastHit hit;
        if (Physics.Raycast(myCam.ScreenPointToRay(Input.mousePosition), out hit, 100000, layerKnobs))
        {
            if(hit.collider.gameObject == gameObject && Input.GetMouseButtonDown(0) && canUse && !World.Instance.stuffSelected &&
                (isInMenu || (!World.Instance.aMenuIsOpen && !OutilScreen.Instance.IsInvisible())))
            {
                AudioManager.Instance.PlayClickButton();
                if(OnClicked != null){
                    OnClicked();
                }
            }
        }
        CheckHover();
    }

    public override void CheckHover()
    {
        int valueSend = 0;
        if(canUse && !World.Instance.stuffSelected && !SaveLoadManager.Instance.IsSomethingSelected()){
            RaycastHit hit;
            if (Physics.Raycast(myCam.ScreenPointToRay(Input.mousePosition), out hit, 100000, layerKnobs))
            {
                if(hit.collider.gameObject == gameObject){
                    valueSend = 1;
                }
            }
        }
        SetValueHovered(valueSend);
    }

    public override void SetValueHovered(int value)
    {
        isHovered = value == 1;
        GetComponent<Renderer>().material.SetFloat("_Thick",isHovered?valueThick.y:valueThick.x);
    }

    /// <summary>
    /// Hides or shows the button with its texts; a hidden button can't be hit.
    /// </summary>
    public void Show(bool show)
    {
        foreach (Renderer r in GetComponentsInChildren<Renderer>())
        {
            r.enabled = show;
        }
        foreach (Text t in GetComponentsInChildren<Text>())
        {
            t.enabled = show;
        }
        GetComponent<Collider>().enabled = show;
    }
}
