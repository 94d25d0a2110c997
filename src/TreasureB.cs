/*
 * Radar treasure that compares its orientation, strength and two height values against the World's
 * rotor, force slider and two-axis mover square. Each closeness value goes to the shader of the
 * separate feedback object. Only when all four fully match does valueMiddle build up, which then
 * drives the detection shader value and finalAlphaValue.
 */
using UnityEngine;

public class TreasureB : Treasure 
{

    public float valueHeightA;
    public float valueHeightB;

    public float valueSwirlsOrientation;
    public float valueSwirlsStrength;

    /// <summary>
    /// These controls are taken from World in Start, so UpdateFeedback relies on Start having run.
    /// </summary>
    CustomRotor theOrientation;
    CustomSlider theForce;
    CustomMoverSquare theHeights;

    public GameObject myFeedback;
    public GameObject feedbackLine;
    public GameObject feedbackSquare;
    public GameObject feedbackDrop;

    float valueMiddle = 0;



    public override void Start()
    {
        base.Start();

        theOrientation = World.Instance.rotorSwirlsOrientation;
        theHeights = World.Instance.squareHeights;
        theForce = World.Instance.mySliderForceSwirls;

        myTypeTreasure = TypeTreasure.TreasureRadar;
        World.Instance.listTreasuresB.Add(this);

        AffectPosCatchLuciole();
    }

    public override void RandomizeValues()
    {
        base.RandomizeValues();

        posOnTexture = new Vector2(UnityEngine.Random.value, UnityEngine.Random.value);
        valueHeightA = UnityEngine.Random.value;
        valueHeightB = UnityEngine.Random.value;
        valueSwirlsStrength = UnityEngine.Random.value;
        valueSwirlsOrientation = UnityEngine.Random.value;
    }

    public override void UpdateFeedback()
    {
        base.UpdateFeedback();


        // After DestroySymbol removes the feedback object, this returns early, so valueMiddle and
        // finalAlphaValue keep their last values.
        if (myFeedback == null)
        {
            return;
        }

        myFeedback.transform.position = transform.position;

        float valueOrientationA = valueSwirlsOrientation;
        float valueOrientationB = theOrientation.GetValue();
        // Orientation wraps around 1 like an angle: 0.98 against 0.02 is a gap of 0.04, doubled to
        // 0.08.
        float diffOrientation = Mathf.Min(Mathf.Abs(valueOrientationA - valueOrientationB), Mathf.Min(valueOrientationA, valueOrientationB) + 1 - Mathf.Max(valueOrientationA, valueOrientationB)) * 2;
        diffOrientation = Mathf.Clamp01(MyHelper.Map((diffOrientation), 0.1f, 0.05f, 0.0f, 1.0f));
        if (myFeedback != null)
        {
            myFeedback.GetComponent<Renderer>().material.SetFloat("_ProxyB", diffOrientation);
        }

        float valueForceA = valueSwirlsStrength;
        float valueForceB = theForce.currentValue;
        // Force and the two heights are compared directly, without wrapping.
        float diffForce = Mathf.Abs(valueForceA - valueForceB) * 2;
        diffForce = Mathf.Clamp01(MyHelper.Map((diffForce), 0.1f, 0.05f, 0.0f, 1.0f));
        if (myFeedback != null)
        {
            myFeedback.GetComponent<Renderer>().material.SetFloat("_ProxyA", diffForce);
        }


        Vector2 valueHeightsA = new Vector2(valueHeightA, valueHeightB);
        Vector2 valueHeightsB = theHeights.valuesXY;

        float diff1 = Mathf.Abs(valueHeightsA.x - valueHeightsB.x);
        diff1 = Mathf.Clamp01(MyHelper.Map((diff1), 0.1f, 0.05f, 0.0f, 1.0f));
        if (myFeedback != null)
        {
            myFeedback.GetComponent<Renderer>().material.SetFloat("_ProxyC1", diff1);
        }

        float diff2 = Mathf.Abs(valueHeightsA.y - valueHeightsB.y);
        diff2 = Mathf.Clamp01(MyHelper.Map((diff2), 0.1f, 0.05f, 0.0f, 1.0f));
        if (myFeedback != null)
        {
            myFeedback.GetComponent<Renderer>().material.SetFloat("_ProxyC2", diff2);
        }

        // valueMiddle rises over 0.5 s only when all four values are exactly 1, and falls at the
        // same rate otherwise.
        if (diffOrientation == diffForce && diffForce == diff1 && diff1 == diff2 && diffOrientation == 1)
        {
            valueMiddle += Time.deltaTime * 2;
        }
        else
        {
            valueMiddle -= Time.deltaTime * 2;
        }

        valueMiddle = Mathf.Clamp01(valueMiddle);

        if (myFeedback != null)
        {
            myFeedback.GetComponent<Renderer>().material.SetFloat("_ValueMiddle", valueMiddle);
        }

        myMat.SetFloat("_FeedbackDetect", valueMiddle);

        finalAlphaValue = valueMiddle;


    }

    /// <summary>
    /// Removes itself from the list before refreshing the radar feedback, so the refresh no longer
    /// counts this treasure; it does not call the base version.
    /// </summary>
    public override void GoDestroy()
    {
        World.Instance.listTreasuresB.Remove(this);

        World.Instance.UpdateFeedbackRadar();

        Destroy(myTarget.gameObject);

        Destroy(gameObject);
    }

    /// <summary>
    /// Called by Treasure.CatchTreasure for radar treasures, so the symbol disappears as soon as
    /// the treasure is caught.
    /// </summary>
    public void DestroySymbol()
    {
        if (myFeedback != null)
        {
            Destroy(myFeedback);
        }
    }

}
