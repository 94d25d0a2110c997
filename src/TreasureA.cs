/*
 * Altitude-map treasure that shows itself only when the world's displayed position and the
 * AltMap's two progress values and zoom slider all closely match its stored values. The match
 * strength sets finalAlphaValue, so the treasure can only be caught when the match is complete.
 */
using UnityEngine;

public class TreasureA : Treasure 
{

    public float myZoom;
    public float myFreq1;
    public float myFreq2;

    public AltMap myAltMap;

    float valueShow = 0;

    public float valueA;
    public float valueB;
    public float valueC;
    public float valueD;
    public float valueE;


    public override void Start()
    {
        base.Start();

        myTypeTreasure = TypeTreasure.TreasureAltMap;

        World.Instance.listTreasuresA.Add(this);


        AffectPosCatchLuciole();
    }

    public override void RandomizeValues()
    {
        base.RandomizeValues();

        posOnTexture = new Vector2(UnityEngine.Random.value, UnityEngine.Random.value);
        myZoom = UnityEngine.Random.value;
        myFreq1 = UnityEngine.Random.value;
        myFreq2 = UnityEngine.Random.value;
    }


    public override void UpdateFeedback()
    {
        base.UpdateFeedback();

        float valueA1 = posOnTexture.x;
        float valueA2 = MyHelper.Modulo(-World.Instance.showPositionInWorld, 1).x;
        // This is the distance on a wrapping unit range: the smaller of the direct gap and the gap
        // across 1. For example, 0.95 and 0.05 give min(0.9, 0.1) = 0.1, doubled to 0.2.
        valueA = Mathf.Min(Mathf.Abs(valueA1 - valueA2), Mathf.Min(valueA1, valueA2) + 1 - Mathf.Max(valueA1, valueA2)) * 2;
        valueA = Mathf.Clamp01(MyHelper.Map(valueA, 0.027f, 0.012f, 0, 1));

        float valueB1 = posOnTexture.y;
        float valueB2 = MyHelper.Modulo(-World.Instance.showPositionInWorld.y, 1);
        valueB = Mathf.Min(Mathf.Abs(valueB1 - valueB2), Mathf.Min(valueB1, valueB2) + 1 - Mathf.Max(valueB1, valueB2)) * 2;
        valueB = Mathf.Clamp01(MyHelper.Map(valueB, 0.027f, 0.012f, 0, 1));

        float valueC1 = myFreq1;
        float valueC2 = myAltMap.prog1;
        valueC = Mathf.Abs(valueC1 - valueC2) * 2;
        valueC = Mathf.Clamp01(MyHelper.Map(valueC, 0.25f, 0.12f, 0, 1));

        float valueD1 = myFreq2;
        float valueD2 = myAltMap.prog2;
        valueD = Mathf.Abs(valueD1 - valueD2) * 2;
        valueD = Mathf.Clamp01(MyHelper.Map(valueD, 0.25f, 0.12f, 0, 1));

        float valueE1 = myZoom;
        float valueE2 = myAltMap.sliderZoom.progress;
        valueE = Mathf.Abs(valueE1 - valueE2) * 2;
        valueE = Mathf.Clamp01(MyHelper.Map(valueE, 0.25f, 0.12f, 0, 1));

        // All five closeness values must be exactly 1; valueShow then rises to full over 0.5 s,
        // and otherwise falls at the same rate.
        if (valueA == valueB && valueB == valueC && valueC == valueD && valueD == valueE && valueA == 1)
        {
            valueShow += Time.deltaTime * 2;
        }
        else
        {
            valueShow -= Time.deltaTime * 2;
        }
        valueShow = Mathf.Clamp01(valueShow);

        myMat.SetFloat("_FeedbackDetect", valueShow);

        finalAlphaValue = valueShow;
    }



    /// <summary>
    /// Removes itself from World's list and destroys the target and object itself, without calling
    /// the base version.
    /// </summary>
    public override void GoDestroy()
    {
        World.Instance.listTreasuresA.Remove(this);

        Destroy(myTarget.gameObject);

        Destroy(gameObject);
    }

}
