/*
 * Runs a radial scan that reveals type-C treasures as an expanding ring passes over them. Update
 * watches myCustomButton and starts or stops the scan when the button's state changes. While the
 * scan is on, progressScan rises from 0 to 1 over two seconds, then wraps and clears the found
 * list so the next sweep can reveal again. Each frame, the ring's radius is swept from last
 * frame's value to this frame's, and the progress is published to shaders as _ProgressScan.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class Scan : MonoBehaviour
{

    public static Scan Instance;

    float durationScan = 2f;
    public float progressScan;
    
    public bool scanOn;

    float prevValueProgressScan;
    List<TreasureC> listFoundTreasures = new List<TreasureC>();
   
    public float largeurDetection = 0.2f;

    bool prevStateScan;
    bool currentStateScan;

    public CustomButton myCustomButton;

    // Use this for initialization
    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // prevStateScan starts false, so a button that is already on starts a scan in the first
        // frame.
        currentStateScan = myCustomButton.currentState;
        if (currentStateScan != prevStateScan)
        {
            prevStateScan = currentStateScan;
            ActivateScan(currentStateScan);
        }

        UpdateScanAspect();
    }

    void UpdateScanAspect()
    {
        if (scanOn)
        {
            progressScan += Time.deltaTime / durationScan;
            progressScan = Mathf.Clamp01(progressScan);
            CheckFoundStuff();
            // Clamp01 makes progress land exactly on 1, so this reset fires at the end of every
            // sweep.
            if (progressScan == 1)
            {
                progressScan = 0;
                prevValueProgressScan = 0;
                listFoundTreasures = new List<TreasureC>();
            }
        }
        Shader.SetGlobalFloat("_ProgressScan", progressScan);

    }

    void CheckFoundStuff()
    {
       // The radius eases along a sine curve: progress 0.5 gives 5 × 0.707 × 1.012 ≈ 3.58, and
       // progress 1 gives about 5.06.
       float prevValueProgressScanTo01 = 5 * Mathf.Sin(prevValueProgressScan * 0.5f* Mathf.PI) * 1.012f;
        float progressScanTo01 = 5 * Mathf.Sin(progressScan * 0.5f * Mathf.PI) * 1.012f;
        List<TreasureC> listTreasures = World.Instance.listTreasuresC.Where(tres => !tres.goDestroy).ToList();

        foreach (TreasureC tres in listTreasures)
        {
            //treasure 3d to 2d pos result
            Vector3 myPos = tres.gameObject.transform.position;
            // Zeroing y measures distance in the XZ plane, and only treasures within 4.95 of the
            // origin are tested.
            myPos.y = 0;
            if (Vector3.Distance(myPos, Vector3.zero) < 4.95f)
            {
                float nbVFreq = 11;
                // Eleven radii between last frame's value and this frame's are tested, so a large
                // frame step does not jump past a treasure.
                for (float i = 0; i < nbVFreq; i++)
                {
                    if (Mathf.Abs(Vector3.Distance(Vector3.zero, myPos) - Mathf.Lerp(prevValueProgressScanTo01, progressScanTo01, i / (nbVFreq - 1))) < largeurDetection)
                    {
                        // listFoundTreasures ensures GoShowLine fires once per treasure per sweep.
                        if (!listFoundTreasures.Contains(tres))
                        {
                            listFoundTreasures.Add(tres);
                            tres.GoShowLine();
                        }
                    }
                }
            }
        }

        prevValueProgressScan = progressScan;
    }

    public void LaunchScan()
    {
        progressScan = 0;
        prevValueProgressScan = 0;
        listFoundTreasures = new List<TreasureC>();
        scanOn = true;
    }
    

    /// <summary>
    /// Only the off-to-on and on-to-off transitions act; asking for the current state does nothing.
    /// </summary>
    public void ActivateScan(bool activate)
    {
        if (!scanOn)
        {
            if (activate)
            {
                LaunchScan();
            }
        }
        else
        {
            if (!activate)
            {
                progressScan = 0;
                prevValueProgressScan = 0;
                scanOn = false;
                listFoundTreasures = new List<TreasureC>();
            }
        }
    }

    /// <summary>
    /// Flips scanOn and restarts progress, but keeps the found list.
    /// </summary>
    public void SwitchScan()
    {
        progressScan = 0;
        prevValueProgressScan = 0;
        scanOn = !scanOn;
    }
}
