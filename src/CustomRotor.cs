/*
 * Turns a knob either by dragging around its centre or automatically while a linked button is on,
 * keeping progress as a fraction of one turn. Each frame Update changes progress. ModifyValues
 * then wraps it, rotates the object by -360 degrees per unit of progress, and writes the value to
 * myMat and, when affectMachine is set, to the machine's material. The auto-rotation direction is
 * persisted in PlayerPrefs under nameSave plus "Sens". CheckHover lights objDrag while it is
 * hovered or held.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CustomRotor : CustomInterface
{
	public Vector2 minMaxValue;
	/// <summary>
	/// Progress as last applied. It goes to the shader, inverted when invertSensOnMat is set, while
	/// GetValue scales progress by minMaxValue instead.
	/// </summary>
	private float currentValue;
    public MyHelper.KnobName myName;
	public string valueName;
	public Material myMat;
    public bool affectMachine = false;
    public GameObject machine;
    public string valueMachineName;
    public bool canAutoRotate;
    public CustomButton myCustomButton;
    public bool invertSensOnMat = false;
    public bool previousAuto;
    public bool limitRotation = true;
    public float reduceSpeed = 20;
    public float sens = 1;
    public GameObject objDrag;
    public bool roundAngle = true;
    public float speedAuto = 1;
    public float sensAuto = 1;
    /// <summary>
    /// Difference between progress and the cursor's angle at grab time. It is added during the drag
    /// so the knob turns from where it is rather than jumping to the cursor.
    /// </summary>
    private float decalProg = 0;
    public override void Update()
    {
        RaycastHit hit;
        if (Physics.Raycast(myCam.ScreenPointToRay(Input.mousePosition), out hit, 100000, layerKnobs))
        {
			if(!World.Instance.aMenuIsOpen && hit.collider.gameObject == objDrag && Input.GetMouseButtonDown(0) &&
                !World.Instance.stuffSelected && !OutilScreen.Instance.IsInvisible())
            {
                isSelected = true;
                AudioManager.Instance.PlayCatchMover();

				sens = hit.point.y>transform.position.y?1f:-1;

                Vector3 centerOnScreen = myCam.WorldToScreenPoint(transform.position);
                Vector3 mouseOnScreen = Input.mousePosition;
                Vector3 knobOnScreen = myCam.WorldToScreenPoint(objDrag.transform.position);
                float v1 = mouseOnScreen.y-centerOnScreen.y;
                float v2 = mouseOnScreen.x-centerOnScreen.x;
                // Cursor angle around the knob centre on screen, as a fraction of a turn, offset
                // by 0.375 and reversed with 1 minus. Example: cursor straight right gives atan2
                // 0, sum 0.375, newProg 0.625; cursor straight up gives 0.25 plus 0.375, newProg
                // 0.375.
                float newProg = 1-MyHelper.Modulo(0.375f+ Mathf.Atan2(v1,v2)/(2*Mathf.PI),1);
                decalProg = newProg - progress;
            }
        }

        if(Input.GetMouseButtonUp(0))
        {
            if (isSelected) AudioManager.Instance.PlayDropMover();
            isSelected = false;
        }
        CheckHover();
        if(isSelected)
        {
            Vector3 centerOnScreen = myCam.WorldToScreenPoint(transform.position);
            Vector3 mouseOnScreen = Input.mousePosition;
            float v1 = mouseOnScreen.y-centerOnScreen.y;
            float v2 = mouseOnScreen.x-centerOnScreen.x;
            progress = 1-MyHelper.Modulo(decalProg+0.375f+ Mathf.Atan2(v1,v2)/(2*Mathf.PI),1);
			// Shortest distance around the circle, so crossing the 0/1 seam counts as a small
			// step. Example: prev 0.95, now 0.02 gives 0.93 and 0.07, so the result is 0.07.
			float norm1 = Mathf.Abs(prevProgress-progress);
            float norm2 = 1-Mathf.Abs(prevProgress-progress);
            deltaProgress = Mathf.Min(norm1, norm2);
			prevProgress = progress;
        }
        else if(canAutoRotate)
        {
            // Each time the button switches on, sensAuto flips, so successive auto runs go in
            // opposite directions.
            if(previousAuto!=myCustomButton.currentState){
                previousAuto = myCustomButton.currentState;
                if(previousAuto){
                    sensAuto*=-1;
                }
            }
            if (myCustomButton.currentState)
            {
                if(previousAuto!=myCustomButton.currentState){
                    previousAuto = myCustomButton.currentState;
                    if(previousAuto){
                        sensAuto*=-1;
                    }
                }
                
                // Advances by speedAuto turns per second in the sensAuto direction, independent of
                // frame rate, then wraps with MyHelper.Modulo.
                progress += speedAuto*Time.deltaTime*sensAuto;
                progress = MyHelper.Modulo(progress,1);
                prevProgress = progress;
                // A fixed nonzero delta reports the knob as moving while it spins on its own.
                deltaProgress = 0.04f;
            }
            else
            {
                deltaProgress = 0;
            }
        }
        else
        {
            deltaProgress = 0;
        }

        // Runs every frame, even when idle, so the rotation, shader and machine values always
        // follow progress.
        ModifyValues();
    }

    public override void ModifyValues()
    {
        progress = MyHelper.Modulo(progress,1);
        SetValueAndRotationFromProgress(progress);
        UpdateValueOnShader();
        if (affectMachine)
        {
            UpdateValueOnMachine();
        }
        
    }

    private void UpdateValueOnShader()
    {
        myMat.SetFloat("_"+valueName,invertSensOnMat?(1-currentValue):currentValue);
    }
    private void UpdateValueOnMachine()
    {
        machine.GetComponent<Renderer>().material.SetFloat("_"+valueMachineName,progress);
    }

    /// <summary>
    /// Updates rotation and currentValue only. The shader and machine are refreshed on the next
    /// ModifyValues call from Update.
    /// </summary>
    public void SetProgress(float value)
    {
        progress = value;
        SetValueAndRotationFromProgress(progress);
    }

    public void SetValueAndRotationFromProgress(float valueProgress)
    {
        currentValue = valueProgress;
        // Rotates about local z. roundAngle snaps to whole degrees: progress 0.3337 gives
        // -120.132, rounded to -120.
        transform.localEulerAngles = Vector3.forward*(roundAngle?Mathf.Round(valueProgress*-360):valueProgress*-360);
    }

    public float GetProgress()
    {
        return progress;
    }
    public float GetValue()
    {
        // Example: progress 0.5 with minMaxValue (10, 20) gives 15.
        return Mathf.Lerp(minMaxValue.x,minMaxValue.y,progress);
    }

    public override void SaveValues()
    {
        base.SaveValues();
        // The direction is stored negated when the button is off. InitValues negates what it
        // reads, so sensAuto 1 saved with the button off is written as -1 and loaded back as 1.
        PlayerPrefs.SetFloat(nameSave+"Sens",sensAuto*(previousAuto?1:-1));
    }

    public override void InitValues()
    {
        base.InitValues();
        string nameSavePos = nameSave+"Sens";
        prevProgress = progress;
        // With no saved key, a random ±1 is used, and it is negated like a stored value.
        sensAuto = -1*PlayerPrefs.GetFloat(nameSavePos,Random.value>0.5f?-1:1);
        PlayerPrefs.SetFloat(nameSavePos,sensAuto);
    }

    public override void ResetValues()
    {
        base.ResetValues();
        // Replaces the saved direction with a random ±1, which the next InitValues picks up.
        PlayerPrefs.SetFloat(nameSave+"Sens",Random.value>0.5f?-1:1);
    }

    public override void CheckHover()
    {
        // Hover shows only when no world object and no other interface in SaveLoadManager's list
        // is selected. It is then lit if the ray hits objDrag or this knob is being dragged.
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
                if(hit.collider.gameObject == objDrag){
                    valueSend = 1;
                }
            }
            if(isSelected){
                valueSend = 1;
            }
        }
        SetValueHovered(valueSend);
    }
    public override void SetValueHovered(int value)
    {
        objDrag.GetComponent<Renderer>().material.SetInt("_Hovered",value);
    }
}
