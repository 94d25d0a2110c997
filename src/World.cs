using UnityEngine;
using System.Linq;
using System.Globalization;
using System.Collections.Generic;

/// <summary>
/// Hub of the exploration: holds the controls, the position of the view on the map (moved by the
/// navigation stick), the zoom and rotation read from their controls, the pointer at the view
/// centre, the treasure lists and the panel drag with the right mouse button.
/// </summary>
public class World : MonoBehaviour
{

    public static World Instance;

    //controls
    public CustomMover myMover;
    public CustomRotor myRotor;
    public CustomRotor knobA, knobB, knobAB;
    public CustomRotor wavesPos;
    public CustomRotor rotorSwirlsOrientation;
    public CustomSlider mySliderZoom;
    public CustomSlider sliderFreq1, sliderFreq2;
    public CustomSlider mySliderForceSwirls;
    public CustomMoverSquare squareHeights;
    public CustomButton autoSwirls, autoWaves;

    public Camera mainCam;
    public Camera cameraInterface;

    public GameObject pointeur;

    //models
    public AltMap altMapModel;
    public SecretAreas oscilloModel;
    public ScanModel scanModel;

    public Material matFinalLandscape;

    public GameObject feedbackRadar;

    public List<TreasureA> listTreasuresA = new List<TreasureA>();
    public List<TreasureB> listTreasuresB = new List<TreasureB>();
    public List<TreasureC> listTreasuresC = new List<TreasureC>();
    public List<TreasureD> listTreasuresD = new List<TreasureD>();
    public List<GameObject> listTargets = new List<GameObject>();

    // Unwrapped; the view centre's map position is Modulo(-showPositionInWorld, 1).
    public Vector2 showPositionInWorld;
    public Vector2 showNormPosInWorld
    {
        get { return MyHelper.Modulo(showPositionInWorld, 1f); }
    }

    // Ground speed of the view (x, z per second), eased toward what the stick asks.
    public Vector2 currentMotion;
    public float speedMotion = 1.5f;
    public float reactivityMotion = 4f;

    public float zoomWorld = 0.25f;
    float prevZoomValue = -1;

    public float currentRotateProgress;

    public Vector3 posPoint;

    public bool stuffSelected;
    public bool aMenuIsOpen;

    public bool specialCamAngle;
    float progressCamAngle;
    Vector3 basePosCam;
    Quaternion baseRotCam;

    public static float lerpPerlin1;
    public static float lerpPerlin2;
    public static float lerpPerlinTransition;
    public static float maxHeight = 1;

    public float speedProgressVertical;
    public float speedProgressLateral;

    void Awake()
    {
        Instance = this;

        // Written as "x,y" by SaveLoadManager.SaveData; empty after a reset.
        string initPos = PlayerPrefs.GetString("InitPosWorld", string.Empty);
        if (initPos != string.Empty)
        {
            string[] values = initPos.Split(","[0]);
            ForcePosOnMap(new Vector2(float.Parse(values[0], CultureInfo.InvariantCulture), float.Parse(values[1], CultureInfo.InvariantCulture)));
        }
    }

    void Start()
    {
        basePosCam = mainCam.transform.position;
        baseRotCam = mainCam.transform.rotation;
    }

    void Update()
    {
        aMenuIsOpen = MenuExit.Instance.isDisplayed;

        if (mySliderZoom.currentValue != prevZoomValue)
        {
            prevZoomValue = mySliderZoom.currentValue;
            zoomWorld = prevZoomValue;
        }

        currentRotateProgress = myRotor.progress * Mathf.PI * 2;

        // The frequency sliders write their value on the landscape, as the rotors do themselves.
        sliderFreq1.myMat.SetFloat("_" + sliderFreq1.valueName, sliderFreq1.currentValue);
        sliderFreq2.myMat.SetFloat("_" + sliderFreq2.valueName, sliderFreq2.currentValue);

        MoveView();

        // The zoom and the view's position go on the landscape too, once the view has moved.
        mySliderZoom.myMat.SetFloat("_" + mySliderZoom.valueName, zoomWorld);
        mySliderZoom.myMat.SetVector("_ShowPositionInWorld", showPositionInWorld);

        posPoint = MyHelper.GetPositionOnWorld(MyHelper.Modulo(-showPositionInWorld, 1f));
        pointeur.transform.position = posPoint;

        UpdatePanels();
        UpdateCamAngle();
    }

    void MoveView()
    {
        // The stick is read in the main camera's own heading, so pushing it up moves the view forward
        // on the screen.
        Vector3 wanted = Quaternion.Euler(0, baseRotCam.eulerAngles.y, 0) * new Vector3(myMover.valuesXY.x, 0, myMover.valuesXY.y) * speedMotion;
        currentMotion = Vector2.Lerp(currentMotion, new Vector2(wanted.x, wanted.z), Mathf.Clamp01(Time.deltaTime * reactivityMotion));

        // The step on the ground becomes a step on the map through the helper, so it follows the
        // map's rotation and the zoom.
        Vector3 step = new Vector3(currentMotion.x, 0, currentMotion.y) * Time.deltaTime;
        Vector2 deltaOnMap = MyHelper.GetPosOnTextureFrom3DPoint(step) - MyHelper.GetPosOnTextureFrom3DPoint(Vector3.zero);
        showPositionInWorld += deltaOnMap;
    }

    public void ForcePosOnMap(Vector2 pos)
    {
        showPositionInWorld = pos;
    }

    /// <summary>
    /// Right button down offers the grab to every panel (only the one whose holder is under the
    /// mouse takes it); up drops it and frees the other controls.
    /// </summary>
    void UpdatePanels()
    {
        if (Input.GetMouseButtonDown(1))
        {
            foreach (GameObject panel in SaveLoadManager.Instance.panels)
            {
                panel.GetComponent<DragAndDroper>().ProcessRightClick(true);
            }
        }
        if (Input.GetMouseButtonUp(1))
        {
            foreach (GameObject panel in SaveLoadManager.Instance.panels)
            {
                panel.GetComponent<DragAndDroper>().ProcessRightClick(false);
            }
            stuffSelected = false;
        }
    }

    /// <summary>
    /// Top view: the main camera rises above the disk centre, at its own distance, and looks
    /// straight down; it goes back to its own pose when switched off.
    /// </summary>
    void UpdateCamAngle()
    {
        progressCamAngle += (specialCamAngle ? 1 : -1) * Time.deltaTime * 2;
        progressCamAngle = Mathf.Clamp01(progressCamAngle);

        Vector3 topPos = Vector3.up * basePosCam.magnitude;
        Quaternion topRot = Quaternion.Euler(90, baseRotCam.eulerAngles.y, 0);

        mainCam.transform.position = Vector3.Lerp(basePosCam, topPos, progressCamAngle);
        mainCam.transform.rotation = Quaternion.Slerp(baseRotCam, topRot, progressCamAngle);
    }

    /// <summary>
    /// The radar feedback stays lit while a radar treasure is left to catch.
    /// </summary>
    public void UpdateFeedbackRadar()
    {
        feedbackRadar.GetComponent<Renderer>().enabled = listTreasuresB.Where(tre => !tre.caught).ToList().Count > 0;
    }

    public void LaunchFISHBONES()
    {
        AudioManager.Instance.PlayFISHBONES();
    }
}
