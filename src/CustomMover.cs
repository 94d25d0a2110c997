using UnityEngine;

/// <summary>
/// Stick: the handle is dragged within maxDistance of its rest position in its parent's plane,
/// giving valuesXY in -1..1 on each axis (up is +y). Released, it springs back to the middle.
/// </summary>
public class CustomMover : CustomInterface
{
    public Vector2 valuesXY;
    public float maxDistance = 0.45f;
    public float speedBack = 10f;
    private Vector3 posMiddle;

    public override void Awake()
    {
        base.Awake();
        posMiddle = transform.localPosition;
    }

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
            if(!World.Instance.aMenuIsOpen && hit.collider.gameObject == gameObject &&
                Input.GetMouseButtonDown(0) && !World.Instance.stuffSelected && !OutilScreen.Instance.IsInvisible())
            {
                decalDrag = MyHelper.VectorWith0(transform.position,2) - MyHelper.VectorWith0(myCam.ScreenToWorldPoint(Input.mousePosition),2);
                isSelected = true;
                AudioManager.Instance.PlayCatchMover();
            }
        }

        if(Input.GetMouseButtonUp(0))
        {
            if (isSelected) AudioManager.Instance.PlayDropMover();
            isSelected = false;
        }
        CheckHover();
        Vector3 posLocal;
        if(isSelected)
        {
            Vector3 posNow = myCam.ScreenToWorldPoint(Input.mousePosition);
            posNow.z = transform.position.z;
            posNow = posNow+decalDrag;
            posLocal = transform.parent.InverseTransformPoint(posNow);
        }
        else
        {
            posLocal = Vector3.Lerp(transform.localPosition,posMiddle,Mathf.Clamp01(Time.deltaTime*speedBack));
            if(Vector3.Distance(posLocal,posMiddle) < 0.001f){
                posLocal = posMiddle;
            }
        }
        ModifyValues(posLocal);
    }

    /// <summary>
    /// Places the handle, kept within maxDistance of the middle, and reads valuesXY from it.
    /// </summary>
    public override void ModifyValues(Vector3 _pos)
    {
        Vector2 offset = new Vector2(_pos.x-posMiddle.x,_pos.y-posMiddle.y);
        if(offset.magnitude > maxDistance){
            offset = offset.normalized*maxDistance;
        }
        transform.localPosition = new Vector3(posMiddle.x+offset.x,posMiddle.y+offset.y,posMiddle.z);
        valuesXY = offset/maxDistance;
    }

    /// <summary>
    /// Drops the drag and centres the stick at once.
    /// </summary>
    public void ForceResetMiddle()
    {
        isSelected = false;
        ModifyValues(posMiddle);
    }
}
