/*
 * Drives a two-axis pad knob. The object's local position inside its parent is kept within ±0.45
 * on x and y and turned into a pair of normalised values. Every path that moves the knob goes
 * through ModifyValues: InitValues at load, GoForceValueSquare from code, and mouse dragging in
 * Update. Each path then pushes valuesXY to the same places: two floats on myMat, two heights
 * floats on myMapB's material, and, when affectAltMap is set, myAltMap.prog1/prog2. The local x/y
 * are persisted in PlayerPrefs under keys built from the object name, and ResetValues writes -1 as
 * a marker meaning "pick a fresh random position".
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CustomMoverSquare : CustomInterface
{
	/// <summary>
	/// Normalised knob values derived in ModifyValues from the local position; the y axis is
	/// inverted relative to local y.
	/// </summary>
	public Vector2 valuesXY;
    /// <summary>
    /// Values from the previous frame. Update subtracts them to get deltaProgress, and InitValues
    /// seeds them so the first idle frame reports no movement.
    /// </summary>
    public Vector2 prevValuesXY;
	public Material myMat;
	public string valueName1;
	public string valueName2;
    public bool affectAltMap = true;
    public AltMap myAltMap;
    public GameObject myMapB;
    [HideInInspector]
    public string[] namesSaves = new string[] {"",""};
	private Vector3 thePos;

    /// <summary>
    /// Local z given to the knob by InitValues and GoForceValueSquare. Dragging instead takes z
    /// from the current world z converted into parent space.
    /// </summary>
    public float valueZ = -1f;

    public override void InitValues()
    {
        namesSaves[0] = gameObject.name+"X";
        namesSaves[1] = gameObject.name+"Y";

        Vector3 tmpV = Vector3.zero;
        float randX = Random.Range(-0.45f,0.45f);
        float randY = Random.Range(-0.45f,0.45f);
        // An absent key yields a random start position inside the pad.
        tmpV.x = PlayerPrefs.GetFloat(namesSaves[0],Random.Range(-0.45f,0.45f));
        tmpV.y = PlayerPrefs.GetFloat(namesSaves[1],Random.Range(-0.45f,0.45f));
        tmpV.z = valueZ;

        // -1 is the reset marker written by ResetValues. Any value outside ±0.45 is also replaced,
        // so a stale save can't put the knob outside the square.
        if(tmpV.x == -1 || Mathf.Abs(tmpV.x)>0.45f){
            tmpV.x = randX;
        }
        if(tmpV.y == -1 || Mathf.Abs(tmpV.y)>0.45f){
            tmpV.y = randY;
        }
        // Writes the resolved position back, so a reset or out-of-range entry is replaced on disk
        // by the random one.
        PlayerPrefs.SetFloat(namesSaves[0],tmpV.x);
        PlayerPrefs.SetFloat(namesSaves[1],tmpV.y);
        ModifyValues(tmpV);
        myMat.SetFloat("_"+valueName1,valuesXY.x);
        myMat.SetFloat("_"+valueName2,valuesXY.y);
        myMapB.GetComponent<Renderer>().material.SetFloat("_HeightsValueA",valuesXY.x);
        myMapB.GetComponent<Renderer>().material.SetFloat("_HeightsValueB",valuesXY.y);
        if(affectAltMap){
            myAltMap.prog1 = valuesXY.x;
            myAltMap.prog2 = valuesXY.y;
        }
        prevValuesXY = valuesXY;
    }

    /// <summary>
    /// Places the knob from outside values. valueA is mapped from 0..1 onto local x -0.45..0.45,
    /// and valueB onto local y 0.45..-0.45, mirroring the ranges ModifyValues uses. The position is
    /// saved immediately.
    /// </summary>
    public void GoForceValueSquare(float valueA, float valueB){
        Vector3 tmpV = Vector3.zero;
        tmpV.x = MyHelper.Map(valueA,0,1,-0.45f,0.45f);
        tmpV.y = MyHelper.Map(valueB,0,1,0.45f,-0.45f);
        tmpV.z = valueZ;
        PlayerPrefs.SetFloat(namesSaves[0],tmpV.x);
        PlayerPrefs.SetFloat(namesSaves[1],tmpV.y);
        ModifyValues(tmpV);
        myMat.SetFloat("_"+valueName1,valuesXY.x);
        myMat.SetFloat("_"+valueName2,valuesXY.y);
        myMapB.GetComponent<Renderer>().material.SetFloat("_HeightsValueA",valuesXY.x);
        myMapB.GetComponent<Renderer>().material.SetFloat("_HeightsValueB",valuesXY.y);
        if(affectAltMap){
            myAltMap.prog1 = valuesXY.x;
            myAltMap.prog2 = valuesXY.y;
        }
    }

    /// <summary>
    /// Only marks the saved position with -1. The knob does not move until InitValues next reads
    /// the keys.
    /// </summary>
    public override void ResetValues()
    {
        PlayerPrefs.SetFloat(namesSaves[0],-1);
        PlayerPrefs.SetFloat(namesSaves[1],-1);
    }

    public override void Update()
    {
        
        // A grab starts only on the press frame, and only when the layerKnobs ray hits this
        // object, no menu is open, nothing else is selected and OutilScreen is visible.
        RaycastHit hit;
        if (Physics.Raycast(myCam.ScreenPointToRay(Input.mousePosition), out hit, 100000, layerKnobs))
        {
            if(!World.Instance.aMenuIsOpen && hit.collider.gameObject == gameObject &&
                Input.GetMouseButtonDown(0) && !World.Instance.stuffSelected && !OutilScreen.Instance.IsInvisible())
            {
                // Offset between knob and cursor at grab time. Adding it back while dragging keeps
                // the knob from snapping its centre onto the cursor.
                decalDrag = MyHelper.VectorWith0(transform.position,2) - MyHelper.VectorWith0(myCam.ScreenToWorldPoint(Input.mousePosition),2);
                isSelected = true;
                AudioManager.Instance.PlayCatchMover();
            }
        }

        // Release is checked on any mouse-up, even away from the knob. The drop sound plays only
        // if this knob was held.
        if(Input.GetMouseButtonUp(0))
        {
            if (isSelected) AudioManager.Instance.PlayDropMover();
            isSelected = false; 
        }
        CheckHover();
        if(isSelected)
        {
            Vector3 posNow = (myCam.ScreenToWorldPoint(Input.mousePosition));
            posNow.z = transform.position.z;
            posNow = posNow+decalDrag;
            // Clamping happens in parent-local space, so the ±0.45 square follows the parent's
            // transform. For example, a cursor at local x 0.7 pins the knob at x 0.45.
            Vector3 posClamp = transform.parent.InverseTransformPoint(posNow);
            posClamp.x = Mathf.Clamp(posClamp.x,-0.45f,0.45f);
            posClamp.y = Mathf.Clamp(posClamp.y,-0.45f,0.45f);
            ModifyValues(posClamp);
            myMat.SetFloat("_"+valueName1,valuesXY.x);
            myMat.SetFloat("_"+valueName2,valuesXY.y);
            myMapB.GetComponent<Renderer>().material.SetFloat("_HeightsValueA",valuesXY.x);
            myMapB.GetComponent<Renderer>().material.SetFloat("_HeightsValueB",valuesXY.y);
            if(affectAltMap){
                myAltMap.prog1 = valuesXY.x;
                myAltMap.prog2 = valuesXY.y;
            }
        }
        // Straight-line distance moved in value space this frame; 0 whenever the knob is idle.
        deltaProgress = Vector2.Distance(prevValuesXY,valuesXY);
        prevValuesXY = valuesXY;
    }

    public override void ModifyValues(Vector3 _pos)
    {
        // Sets the position first and reads back localPosition, so valuesXY reflects the transform
        // actually stored. The y range is passed high-to-low, inverting that axis relative to x.
        transform.localPosition = _pos;
        float x = MyHelper.Map(transform.localPosition.x,-0.45f,0.45f,0,1);
        float y = MyHelper.Map(transform.localPosition.y,0.45f,-0.45f,0,1);
        valuesXY = new Vector2(x,y);
    }

    public override void SaveValues()
    {
        // Stores the local position, not valuesXY, which matches what InitValues reads back.
        PlayerPrefs.SetFloat(namesSaves[0],transform.localPosition.x);
        PlayerPrefs.SetFloat(namesSaves[1],transform.localPosition.y);
    }

    /// <summary>
    /// Converts hue, saturation and value to an RGB Color, with H expected in 0..1. Zero saturation
    /// gives grey at level V, and zero value gives black.
    /// </summary>
    public static Color HSVToRGB(float H, float S, float V)
    {
        if (S == 0f)
        return new Color(V, V, V);
        else if (V == 0f)
        return Color.black;
        else
        {
            Color col = Color.black;
            float Hval = H * 6f;
            int sel = Mathf.FloorToInt(Hval);
            float mod = Hval - sel;
            float v1 = V * (1f - S);
            float v2 = V * (1f - S * mod);
            float v3 = V * (1f - S * (1f - mod));
            // The +1 shift lets a slightly negative H (sel -1) land on case 0 and H of 1 (sel 6)
            // repeat the first sector as case 7. Example H 0.5, S 1, V 1: Hval 3, sel 3, mod 0, v1
            // 0, v2 1, v3 0; case 4 gives (0, 1, 1), cyan.
            switch (sel + 1)
            {
                case 0:
                    col.r = V;
                    col.g = v1;
                    col.b = v2;
                    break;
                case 1:
                    col.r = V;
                    col.g = v3;
                    col.b = v1;
                    break;
                case 2:
                    col.r = v2;
                    col.g = V;
                    col.b = v1;
                    break;
                case 3:
                    col.r = v1;
                    col.g = V;
                    col.b = v3;
                    break;
                case 4:
                    col.r = v1;
                    col.g = v2;
                    col.b = V;
                    break;
                case 5:
                    col.r = v3;
                    col.g = v1;
                    col.b = V;
                    break;
                case 6:
                    col.r = V;
                    col.g = v1;
                    col.b = v2;
                    break;
                case 7:
                    col.r = V;
                    col.g = v3;
                    col.b = v1;
                    break;
            }
            col.r = Mathf.Clamp(col.r, 0f, 1f);
            col.g = Mathf.Clamp(col.g, 0f, 1f);
            col.b = Mathf.Clamp(col.b, 0f, 1f);
            return col;
        }
    }
}
