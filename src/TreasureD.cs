using UnityEngine;

public class TreasureD : Treasure 
{

    // Index of the secret area that reveals this treasure; CustomToggle copies it into the oscillo
    // model.
    public int indexModelOscillo;

    // Set every frame by its secret area while the area's combination is found.
    public bool appear = false;

    float valueShow = 0;


    public override void Start()
    {
        base.Start();

        myTypeTreasure = TypeTreasure.TreasureOscillo;
        World.Instance.listTreasuresD.Add(this);

        // It stands at the map position of its secret area.
        posOnTexture = SecretAreas.Instance.secretAreas[indexModelOscillo].posOnMap;

        AffectPosCatchLuciole();
    }

    public override void UpdateFeedback()
    {
        base.UpdateFeedback();

        // Fades in over half a second while its area is found, and out otherwise.
        if (appear == true)
        {
            valueShow += Time.deltaTime * 2;
        }
        else
        {
            valueShow -= Time.deltaTime * 2;
        }
        valueShow = Mathf.Clamp01(valueShow);

        myMat.SetFloat("_FeedbackDetect", valueShow);

        // Treasure.CheckCatch allows a catch only when this reaches exactly 1.
        finalAlphaValue = valueShow;
    }

    public override void GoDestroy()
    {
        World.Instance.listTreasuresD.Remove(this);

        Destroy(myTarget.gameObject);

        Destroy(gameObject);
    }

}
