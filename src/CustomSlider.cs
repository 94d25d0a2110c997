/*
 * Moves a handle along the segment between posMin and posMax by dragging. progress is clamped to
 * 0..1, and currentValue is its lerp into minMaxValues. Update reads the cursor along one world
 * axis, ModifyValues places the handle and recomputes currentValue, and a swirl gauge, when
 * enabled, then receives currentValue.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CustomSlider : CustomInterface
{
	public GameObject posMin;
	public GameObject posMax;
	public Vector2 minMaxValues;
	public float currentValue;
	public Material myMat;
	public string valueName;
    public float valueZ = -0.1f;
    public bool vertical = true;
    public bool isOnOutilScreen;
    public bool isJaugeSwirl;
    public GameObject myJauge;
    public bool isVolumeSlider;

    public override void ModifyValues()
    {
        ModifyValues(progress);
    }

	public override void Update()
	{
		RaycastHit hit;
		if (Physics.Raycast(myCam.ScreenPointToRay(Input.mousePosition), out hit, 100000, layerKnobs))
        {
			// Volume sliders can be grabbed while a menu is open; other sliders can't.
			if(!World.Instance.aMenuIsOpen || isVolumeSlider){
				if(hit.collider.gameObject == gameObject && Input.GetMouseButtonDown(0) && !World.Instance.stuffSelected)
				{
                    // Sliders on OutilScreen stay usable while it is merely invisible, but not
                    // when it is totally invisible.
                    if(!OutilScreen.Instance.IsInvisible() ||(isOnOutilScreen && !OutilScreen.Instance.IsTotallyInvisible())){
					    decalDrag = MyHelper.VectorWith0(transform.position,2) - MyHelper.VectorWith0(myCam.ScreenToWorldPoint(Input.mousePosition),2);
					    isSelected = true;
                        AudioManager.Instance.PlayCatchMover();
                    }
				}
			}
        }
        if(Input.GetMouseButtonUp(0))
        {
            if (isSelected) AudioManager.Instance.PlayDropMover();
            isSelected = false;
        }
        CheckHover();
        if(isSelected){
            // posMin and posMax are compared only on y when vertical and on x otherwise, so the
            // slider's path is expected to run along that axis.
            float val1 = vertical?posMin.transform.position.y:posMin.transform.position.x;
            float val2 =  vertical?posMax.transform.position.y:posMax.transform.position.x;
            float valFinal = vertical? myCam.ScreenToWorldPoint(Input.mousePosition).y+decalDrag.y : myCam.ScreenToWorldPoint(Input.mousePosition).x + decalDrag.x;
            progress = MyHelper.Map(valFinal,val1,val2,0,1);
            progress = Mathf.Clamp01(progress);
        }
        // Signed delta, positive toward posMax, recomputed every frame, including when idle.
        deltaProgress = progress-prevProgress;
		prevProgress = progress;
       

        ModifyValues(progress);
        if(isJaugeSwirl){
            myJauge.GetComponent<Renderer>().material.SetFloat("_Progress",currentValue);
            myMat.SetFloat("_NormalToSwirls",currentValue);
        }
    }

    /// <summary>
    /// Empty override without a base call, so no fixed-step behaviour from the base class runs for
    /// sliders.
    /// </summary>
    public override void FixedUpdate()
    {
    }

    public override void ModifyValues(float _progress)
    {
        Vector3 tmpV = Vector3.Lerp(posMin.transform.position,posMax.transform.position,progress);
        // With the default valueZ of -0.1, the handle sits 0.1 along +z from the segment.
        tmpV.z-=valueZ;
        transform.position = tmpV;
        currentValue = Mathf.Lerp(minMaxValues.x,minMaxValues.y,progress);
    }

    
}
