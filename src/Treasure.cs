/*
 * Base behaviour for collectible treasures placed on a world texture. Awake hooks MoveOnMap to the
 * post-render event, and Start spawns a target marker. Each frame, Update checks hover and click
 * through a raycast and spins the object, while MoveOnMap places it on the map, calls the subclass
 * UpdateFeedback (which sets finalAlphaValue) and AspectOnMap. A catch either restores a saved
 * state (fromInit) by flagging goDestroy, so the next MoveOnMap destroys the object, or plays the
 * interactive catch. In both cases it then updates the managers and, for a live catch, saves.
 */
using UnityEngine;
using System.Linq;

public class Treasure : MonoBehaviour {

    public Vector2 posOnTexture;

    [HideInInspector]public Vector3 baseScale;

    [HideInInspector]public Material myMat;
    
    public TypeTreasure myTypeTreasure;

    Camera myCam;
    public LayerMask myLayer;
    public GameObject prefabTarget;
    public GameObject myTarget;
    bool showTarget = false;

    Camera camInterface;

    /// <summary>
    /// Written by the subclass UpdateFeedback; CheckCatch only raycasts when this is exactly 1,
    /// meaning the player's settings fully match the treasure.
    /// </summary>
    public float finalAlphaValue = 0;

    /// <summary>
    /// Set by CatchTreasure(true); MoveOnMap then stops positioning the treasure, and prevGoDestroy
    /// makes it call GoDestroy a single time.
    /// </summary>
    public bool goDestroy = false;
    bool prevGoDestroy = false;

    bool goShowTarget = false;

    public bool randomizeValues = false;

    public int indexInList;

    public CustomToggle toggleToFindMe;

    public CustomToggle toggleToUnlock;

    float multOpacity = 1;

    float appearTarget = 0;

    public GameObject prefabLuciole;
    public GameObject objectiveCatch;
    public bool caught = false;

    public GameObject prefabEmptyRepere;

    public virtual void Awake()
    {
        // This subscribes to a static event until OnDestroy; MoveOnMap still checks this != null.
        DrawQuadShade.OnPostRenderEvent += MoveOnMap;

        baseScale = transform.localScale;
        myMat = GetComponent<Renderer>().material;



        if (randomizeValues == true)
        {
            RandomizeValues();
        }

        // This reads the inspector value, because Start later overwrites myTypeTreasure; radar
        // treasures are not tracked by the find-me toggle.
        if (myTypeTreasure != TypeTreasure.TreasureRadar)
        {
            toggleToFindMe.myTreasures.Add(this);
        }
    }

    void OnDestroy()
    {
        DrawQuadShade.OnPostRenderEvent -= MoveOnMap;
    }

    public void InitState(bool keepAtStart)
    {
    }

    public virtual void Start()
	{
        camInterface = World.Instance.cameraInterface;
        myCam = World.Instance.mainCam;

        // Reset here because subclasses call base.Start first and assign their own type right
        // after.
        myTypeTreasure = TypeTreasure.Nothing;



        myTarget = Instantiate(prefabTarget, Vector3.zero, Quaternion.identity);
        World.Instance.listTargets.Add(myTarget);
    }

    /// <summary>
    /// Chooses the luciole's destination from the unlock toggle's model type; objectiveCatch is
    /// left unchanged for other types or when there is no toggle.
    /// </summary>
    public virtual void AffectPosCatchLuciole()
    {
        if(toggleToUnlock == null)
        {
            return;
        }

        if (toggleToUnlock.myType == CustomToggle.ModelType.ModelScan)
        {
            objectiveCatch = CustomMenu.Instance.positionLucioleCatch1;
        }
        else if (toggleToUnlock.myType == CustomToggle.ModelType.ModelAltMap)
        {
            objectiveCatch = CustomMenu.Instance.positionLucioleCatch2;
        }
        else if (toggleToUnlock.myType == CustomToggle.ModelType.ModelOscillo)
        {
            objectiveCatch = CustomMenu.Instance.positionLucioleCatch3;
        }
    }

    public virtual void RandomizeValues() 
	{
    }
	
    public virtual void Update()
    {

        if (goDestroy == false)
        {
            CheckCatch();
        }

        Vector3 tempEuler = transform.eulerAngles;
        tempEuler.y += Time.deltaTime * 100;
        transform.eulerAngles = tempEuler;

    }

    public virtual void MoveOnMap()
    {
        if (this != null)
        {
            if (goDestroy == false)
            {
                Vector3 posWorld = MyHelper.GetPositionOnWorld(posOnTexture) + Vector3.up * 0.1f;

                // The lerp at 0.5 takes x and z from posWorld but moves y only halfway, e.g. a
                // current y of 1 and a target y of 0.1 give 0.55.
                transform.position = Vector3.Lerp(new Vector3(posWorld.x, transform.position.y, posWorld.z), posWorld, 0.5f);

                UpdateFeedback();

                AspectOnMap();
            }

            if (prevGoDestroy == false && goDestroy == true)
            {
                prevGoDestroy = true;
                GoDestroy();
            }
        }
    }

    public virtual void GoDestroy()
    {
        Destroy(myTarget.gameObject);
        Destroy(gameObject);
    }

    public virtual void CheckCatch()
    {
        bool aHit = false;

        RaycastHit hit;

        // Hovering is only detected when the treasure is fully revealed and no menu is open.
        if (finalAlphaValue == 1 && World.Instance.aMenuIsOpen == false)
        {
            if (Physics.Raycast(myCam.ScreenPointToRay(Input.mousePosition), out hit, 100000, myLayer))
            {
                if (hit.collider.gameObject == gameObject)
                {
                    aHit = true;
                }
            }
        }

        // The hover sound plays only on the frame hovering starts, not on every hovered frame.
        if (showTarget != aHit)
        {
            showTarget = aHit;

            if (showTarget == true && caught == false)
            {
                AudioManager.Instance.PlaySonHoverTreasure();
            }
        }

        if (caught == true)
        {
            showTarget = false;
        }

        if (showTarget == true)
        {
            // Converts the treasure's screen position into the interface camera's world space,
            // with a fixed depth of 10.
            Vector3 pos = camInterface.ScreenToWorldPoint(myCam.WorldToScreenPoint(transform.position));
            pos.z = 10;
            myTarget.transform.position = pos;

            goShowTarget = true;

            if (Input.GetMouseButtonDown(0) && caught == false)
            {
                CatchTreasure(false);
            }
        }
        else
        {
            goShowTarget = false;
        }

        if (goShowTarget == true)
        {
            // The target grows from 0 to full size over 0.3 s and snaps back to 0 as soon as
            // hovering ends; its scale peaks at 1.5.
            appearTarget += Time.deltaTime / 0.3f;
            appearTarget = Mathf.Clamp01(appearTarget);
        }
        else
        {
            appearTarget = 0;
        }

        if (appearTarget == 0)
        {
            myTarget.GetComponent<Renderer>().enabled = false;
        }
        else
        {
            myTarget.GetComponent<Renderer>().enabled = true;
            myTarget.transform.localScale = Vector3.one * appearTarget * 1.5f;
        }
    }

    /// <summary>
    /// fromInit is true when a saved catch is being restored: no repere, luciole or sound is
    /// created, and the object is flagged for destruction instead.
    /// </summary>
    public virtual void CatchTreasure(bool fromInit)
    {
        caught = true;

        if (fromInit == true)
        {
            if (toggleToUnlock != null)
                toggleToUnlock.myToggleGroup.AddToggleToFoundList(toggleToUnlock);

            if (myTypeTreasure != TypeTreasure.TreasureRadar)
            {
                if (toggleToFindMe != null)
                {
                    toggleToFindMe.myTreasures.Remove(this);

                    // Only non-null entries count, so destroyed treasures still in the list do not
                    // keep the "something left" feedback on.
                    toggleToFindMe.UpdateFeedbackSomethingLeft(toggleToFindMe.myTreasures.Where(tre => tre != null).ToList().Count > 0);
                }
            }
            else
            {
                (this as TreasureB).DestroySymbol();
            }

            goDestroy = true;

        }
        else
        {

            GameObject repere = Instantiate(prefabEmptyRepere, transform.position, Quaternion.identity);
            repere.GetComponent<EmptyRepere>().Init(new Vector2(posOnTexture.x, posOnTexture.y));

            GameObject luciole = Instantiate(prefabLuciole, transform.position, Quaternion.identity);
            luciole.GetComponent<LucioleTreasure>().Init(this, repere, objectiveCatch);


            if (myTypeTreasure == TypeTreasure.TreasureRadar)
            {
                (this as TreasureB).DestroySymbol();
            }

            AudioManager.Instance.PlaySonCatchTreasure();
        }


        // The enum is cast to an int index: TreasureAltMap 0, TreasureRadar 1, TreasureScan 2,
        // TreasureOscillo 3.
        TreasuresManager.Instance.UpdateStateList((int)myTypeTreasure, indexInList);
        FinalPanel.Instance.OpenOneUnlocker((int)myTypeTreasure, indexInList);

        // Only live catches save; restoring from a save does not write it back.
        if (fromInit == false)
            SaveLoadManager.Instance.SaveData(false);


    }


    public virtual void AspectOnMap()
    {
        if (caught == true)
        {
            // Once caught, opacity and scale fade to zero over one second.
            multOpacity -= Time.deltaTime * 1;
            multOpacity = Mathf.Clamp01(multOpacity);
        }

        GetComponent<Renderer>().material.SetFloat("_Opacity", multOpacity);

        float distFromCenter = Vector3.Distance(Vector3.zero, transform.position);
        float scaleMult;
        if (distFromCenter < 4.5f)
        {
            scaleMult = 1;
        }
        else
        {
            // Beyond a distance of 4.5, the scale is remapped by MyHelper.Map from 4.5–4.95 onto
            // 1–0 and clamped.
            scaleMult = Mathf.Clamp01(MyHelper.Map(distFromCenter, 4.5f, 4.95f, 1, 0));
        }

        Vector3 newScale = baseScale * scaleMult * multOpacity;
        transform.localScale = newScale;

        // Past a distance of 5 from the origin the renderer is hidden.
        if (distFromCenter > 5)
        {
            GetComponent<Renderer>().enabled = false;
        }
        else
        {
            GetComponent<Renderer>().enabled = true;
        }
    }

    public virtual void UpdateFeedback()
    {

    }


    /// <summary>
    /// The declaration order sets the int values used as indexes in CatchTreasure, so reordering
    /// changes those indexes.
    /// </summary>
    public enum TypeTreasure
	{
		TreasureAltMap,
		TreasureRadar,
		TreasureScan,
		TreasureOscillo,
		Nothing
	}



}
