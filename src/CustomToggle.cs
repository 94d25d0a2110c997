/*
 * Represents one entry of a CustomToggleGroup. When active, it applies a stored model to World's
 * oscilloscope, altitude-map or scan model, or clears that model for a null entry. An entry is
 * visible and clickable only once alreadyFound is set and its group is active. Show, SetExist and
 * Activate each recompute the renderers for the active dot, the "new" badge and the empty marker
 * from isActive, isNew, somethingLeft and those two flags. State round-trips as a three-character
 * '0'/'1' code, and Update shrinks the entry as its local y nears set bounds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class CustomToggle : CustomInterface
{
    /// <summary>
    /// Nothing has no branch in SetModel, so activating such an entry changes no model.
    /// </summary>
    public enum ModelType {ModelScan,ModelAltMap,ModelOscillo,Nothing};
    public bool isActive;
    public GameObject myPointActive;
    public Vector2 indexMessage;
    public List<Treasure> myTreasures;
    public ModelType myType;
    /// <summary>
    /// Parameters read by SetModel: one index for oscillo and scan, and five floats (texture x, y,
    /// zoom and two frequencies) for the altitude map.
    /// </summary>
    public float[] myModelValues;
    public Text myTitleObject;
    public string myTitle;
    /// <summary>
    /// Marks an entry that clears its model type instead of applying one.
    /// </summary>
    public bool isNull;
    public bool alreadyFound = false;
    public CustomToggleGroup myToggleGroup;
    public GameObject symbolNew;
    public GameObject feedbackEmpty;
    public int indexInList = 0;
    public bool isNew = true;
    public bool somethingLeft = true;
    public bool preventHoverFeedbackIfSelected = true;
    /// <summary>
    /// Empty overrides here and below keep base start, init, save and reset logic from running. The
    /// entry's state is exposed through GetStateCode instead.
    /// </summary>
    public override void Start()
    {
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

    public override void Awake()
    {
        // Searched among parents, so the group must be an ancestor; Activate, Show, SetExist and
        // UpdateFeedbackSomethingLeft all read it.
        myToggleGroup = GetComponentInParent<CustomToggleGroup>();
        if (!isNull)
        {
            // Only the first treasure is used, cast to the type matching the model. ModelScan
            // values are not filled here and must already be set on the field.
            if (myType == ModelType.ModelOscillo && myTreasures.Count>0)
            {
                myModelValues = new float[] { (myTreasures[0] as TreasureD).indexModelOscillo };
            }
            else if (myType == ModelType.ModelAltMap && myTreasures.Count > 0)
            {
                myModelValues = new float[] { (myTreasures[0] as TreasureA).posOnTexture.x, (myTreasures[0] as TreasureA).posOnTexture.y,
                (myTreasures[0] as TreasureA).myZoom,(myTreasures[0] as TreasureA).myFreq1,(myTreasures[0] as TreasureA).myFreq2};
            }
        }

        myTitleObject.text = myTitle;
    }

    public override void Update()
    {
        ScaleToggle();
        CheckHover();
    }

    public override void CheckHover(){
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
                    
                    if(!isActive || !preventHoverFeedbackIfSelected){
                        valueSend = 1;
                    }
                }
            }
            if(isSelected){
                valueSend = 1;
            }
        }
        
        GetComponent<Renderer>().material.SetInt("_Hovered",valueSend);
    }

    void ScaleToggle(){
        float tmpScale = 1;
        // Above local y -1.2 the scale is mapped from 1 down toward 0 at y 0. Below -6 it is
        // mapped toward 0 at -7.2. In between it stays 1, and the clamp keeps values past those
        // ends at 0.
        if(transform.localPosition.y>-1.2f){
            tmpScale = MyHelper.Map(transform.localPosition.y,-1.2f,0,1,0);
        }
        if(transform.localPosition.y<-6f){
            tmpScale = MyHelper.Map(transform.localPosition.y,-6f,-7.2f,1,0);
        }
        tmpScale = Mathf.Clamp01(tmpScale);
        // Assigns only on change, so the transform isn't rewritten every frame.
        if(transform.localScale.x!=tmpScale){
            transform.localScale = Vector3.one*tmpScale;
        }
    }

    public void Activate(bool active){
        isActive = active;
        myPointActive.GetComponent<Renderer>().enabled = active;

        // The model is applied as soon as the entry becomes active, even while the group is
        // inactive.
        if(isActive){
            SetModel();
        }
        if(myToggleGroup.isActive){
            
            if(isActive){
                // Activation consumes the "new" badge and asks the group to recheck its new-state.
                isNew = false;
                myToggleGroup.CheckNew();
                symbolNew.GetComponent<Renderer>().enabled = false;
                feedbackEmpty.GetComponent<Renderer>().enabled = !somethingLeft;

            }
            else{
                if(isNew){
                    symbolNew.GetComponent<Renderer>().enabled = true;
                    feedbackEmpty.GetComponent<Renderer>().enabled = false;
                }
                else{
                    symbolNew.GetComponent<Renderer>().enabled = false;
                    feedbackEmpty.GetComponent<Renderer>().enabled = !somethingLeft;
                }
            }
        }
        else{
            symbolNew.GetComponent<Renderer>().enabled = false;
            feedbackEmpty.GetComponent<Renderer>().enabled = false;
        }
    }

    public void UpdateFeedbackSomethingLeft(bool anythingLeft){
        somethingLeft = anythingLeft;
        // The empty marker needs all four conditions, the same ones Show(true) checks.
        feedbackEmpty.GetComponent<Renderer>().enabled = !somethingLeft && myToggleGroup.isActive && alreadyFound && !isNew;
    }

    public void SetModel()
    {
        if (!isNull)
        {
            if (myType == ModelType.ModelOscillo)
            {
                World.Instance.oscilloModel.modelOscillo = (int)myModelValues[0];
            }
            else if (myType == ModelType.ModelAltMap)
            {
                // Altitude-map models go through a coroutine, so ShowModel(true) runs only after
                // the ApplyNewModel result has been yielded.
                StartCoroutine(AfficheNewModel());
            }
            else if (myType == ModelType.ModelScan)
            {
                World.Instance.scanModel.indexModel = (int)myModelValues[0];
            }
        }
        else
        {
            if (myType == ModelType.ModelOscillo)
            {
                // -1 clears the oscillo and scan selection, while the altitude map is hidden
                // instead.
                World.Instance.oscilloModel.modelOscillo = -1;
            }
            else if (myType == ModelType.ModelAltMap)
            {
                World.Instance.altMapModel.ShowModel(false);
            }
            else if (myType == ModelType.ModelScan)
            {
                World.Instance.scanModel.indexModel = -1;
            }
        }
    }

    IEnumerator AfficheNewModel(){
        yield return World.Instance.altMapModel.ApplyNewModel(myModelValues);
        World.Instance.altMapModel.ShowModel(true);
    }

    public void Show(bool show){
        if(!show){
            GetComponent<Renderer>().enabled = false;
            myTitleObject.enabled = false;
            GetComponent<Collider>().enabled = false;
            myPointActive.GetComponent<Renderer>().enabled = false;
            symbolNew.GetComponent<Renderer>().enabled = false;
            feedbackEmpty.GetComponent<Renderer>().enabled = false;
        }
        else{
            myPointActive.GetComponent<Renderer>().enabled = isActive&& alreadyFound && myToggleGroup.isActive;
            symbolNew.GetComponent<Renderer>().enabled = isNew && alreadyFound && myToggleGroup.isActive;
            feedbackEmpty.GetComponent<Renderer>().enabled = !somethingLeft && !isNew && alreadyFound && myToggleGroup.isActive;
            GetComponent<Renderer>().enabled = alreadyFound && myToggleGroup.isActive;
            myTitleObject.enabled = alreadyFound && myToggleGroup.isActive;
            GetComponent<Collider>().enabled = alreadyFound&& myToggleGroup.isActive;
            // Re-applies the model when shown, so an active entry's model returns after the entry
            // was hidden.
            if(isActive && alreadyFound && myToggleGroup.isActive){
                SetModel();
            }
        }
    }

    public void SetExist(bool exist){
        alreadyFound = exist;
        // When the entry is not both found and group-active, every part is hidden and the collider
        // disabled, so it can't be clicked.
        if(myToggleGroup.isActive && alreadyFound){
            GetComponent<Renderer>().enabled = true;
            myTitleObject.enabled = true;
            GetComponent<Collider>().enabled = true;
            myPointActive.GetComponent<Renderer>().enabled = isActive;
            feedbackEmpty.GetComponent<Renderer>().enabled = !somethingLeft && !isNew;
            symbolNew.GetComponent<Renderer>().enabled = isNew;
        }
        else{
            GetComponent<Renderer>().enabled = false;
            myTitleObject.enabled = false;
            GetComponent<Collider>().enabled = false;
            myPointActive.GetComponent<Renderer>().enabled = false;
            feedbackEmpty.GetComponent<Renderer>().enabled = false;
            symbolNew.GetComponent<Renderer>().enabled = false;
        }
    }

    /// <summary>
    /// The code needs at least three characters: found, new, active. A found entry stays found even
    /// if the code says '0'. The model is not applied here; SetExist only updates visibility.
    /// Example: "011" on an unfound entry keeps it hidden with isNew and isActive true.
    /// </summary>
    public void SetStateFromCode(string code){
        if(!alreadyFound){
            alreadyFound = code[0]=='1';
        }
        isNew = code[1]=='1';
        isActive = code[2]=='1';
        SetExist(alreadyFound);
    }

    public string GetStateCode(){
        // Same order SetStateFromCode reads. A found, not new, active entry gives "101".
        string myCode = string.Empty;
        myCode+=alreadyFound?"1":"0";
        myCode+=isNew?"1":"0";
        myCode+=isActive?"1":"0";
        return myCode;
    }
}
