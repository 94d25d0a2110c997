using UnityEngine;
using System;

/// <summary>
/// Two-state button: a left click flips currentState, shows it on the material (_DrawCircle) and
/// raises OnClicked. The state is kept as progress 0 or 1, so it is saved like the other controls.
/// </summary>
public class CustomButton : CustomInterface
{
    public bool currentState;
    public bool canInterract = true;
    public event Action OnClicked;

    /// <summary>
    /// The state set on the button is the start value; the restored state is announced so that
    /// listeners apply it.
    /// </summary>
    public override void InitValues()
    {
        progress = currentState?1:0;
        base.InitValues();
        ChangeState(progress == 1);
        if(OnClicked != null){
            OnClicked();
        }
    }

    public override void Update()
    {
        RaycastHit hit;
        if (Physics.Raycast(myCam.ScreenPointToRay(Input.mousePosition), out hit, 100000, layerKnobs))
        {
            if(!World.Instance.aMenuIsOpen && hit.collider.gameObject == gameObject && Input.GetMouseButtonDown(0) &&
                !World.Instance.stuffSelected && !OutilScreen.Instance.IsInvisible() && canInterract)
            {
                ChangeState(!currentState);
                AudioManager.Instance.PlayClickButton();
                if(OnClicked != null){
                    OnClicked();
                }
            }
        }
        CheckHover();
    }

    /// <summary>
    /// Sets the state without raising OnClicked.
    /// </summary>
    public void ChangeState(bool state)
    {
        currentState = state;
        progress = currentState?1:0;
        GetComponent<Renderer>().material.SetInt("_DrawCircle",currentState?1:0);
    }
}
