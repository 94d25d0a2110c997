/*
 * Scan treasure that becomes visible when the world zoom, remapped like its own depth, comes close
 * to that depth and the color panel's ramp index equals its own. GoShow briefly flashes the
 * detection effect, and GoShowLine shows the presence line and plays a sound for a matching,
 * uncaught treasure.
 */
using UnityEngine;

public class TreasureC : Treasure 
{

    public PresenceLine presence;

    public float feedbackDetect;

    public int indexRampColor;

    public PanelColors myColorPanel;

    public float multCorrectRamp;


    public float depthPos = 0.25f;

    float progressAlpha = 0;

    public override void RandomizeValues() 
	{
        base.RandomizeValues();

        posOnTexture = new Vector2(UnityEngine.Random.value, UnityEngine.Random.value);
    }

    public override void Awake()
    {
        base.Awake();

        // The ramp index comes from the find-me toggle's first model value, so toggleToFindMe must
        // be assigned before Awake.
        indexRampColor = (int)toggleToFindMe.myModelValues[0];
    }

    public override void Start()
    {
        base.Start();

        myTypeTreasure = TypeTreasure.TreasureScan;
        World.Instance.listTreasuresC.Add(this);

        AffectPosCatchLuciole();
    }

    public override void GoDestroy()
    {
        World.Instance.listTreasuresC.Remove(this);

        Destroy(myTarget.gameObject);

        Destroy(gameObject);
    }

    public override void UpdateFeedback()
    {
        base.UpdateFeedback();


        // Decays by 1 per second, so the 0.5 set by GoShow fades out in half a second.
        feedbackDetect -= Time.deltaTime;
        feedbackDetect = Mathf.Clamp01(feedbackDetect);

        float myDepth = MyHelper.Map(depthPos, 0.5f * 0.05f, 5.0f * 0.05f, 0.0f, 1.0f);
        float myZoom = MyHelper.Map(World.Instance.zoomWorld, 0.5f * 0.05f, 5.0f * 0.05f, 0.0f, 1.0f);
        float valueDiff = Mathf.Abs(myDepth - myZoom);

        float valueFeedback = Mathf.Clamp01(MyHelper.Map(valueDiff, 0.0f, 0.01f, 1f, 0f));

        // Alpha rises over 0.5 s when close and drops ten times faster, within 0.05 s, when not.
        if (valueDiff < 0.02f)
        {
            progressAlpha += Time.deltaTime * 2;
        }
        else
        {
            progressAlpha -= Time.deltaTime * 20;
        }

        progressAlpha = Mathf.Clamp01(progressAlpha);
        

        // A wrong ramp zeroes both shader values and finalAlphaValue, so the treasure can be
        // neither seen nor caught.
        if(indexRampColor != myColorPanel.indexRampColor)
        {
            multCorrectRamp = 0f;
        }
        else
        {
            multCorrectRamp = 1f;
        }

        myMat.SetFloat("_DepthOpacity", progressAlpha * multCorrectRamp);
        myMat.SetFloat("_FeedbackDetect", feedbackDetect * multCorrectRamp);

        finalAlphaValue = progressAlpha * multCorrectRamp;
    }

    public void GoShow()
    {
        feedbackDetect = 0.5f;
        myMat.SetFloat("_FeedbackDetect", feedbackDetect * multCorrectRamp);
    }

    public void GoShowLine()
    {
        if(indexRampColor == myColorPanel.indexRampColor && caught == false)
        {
           presence.GoShow();
           AudioManager.Instance.PlaySonScanDetect();
        }
        
    }
}
