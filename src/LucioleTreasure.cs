using UnityEngine;
using System.Linq;

/// <summary>
/// The light that flies from a caught treasure to its model's place on the menu, and unlocks that
/// model on arrival.
/// </summary>
public class LucioleTreasure : MonoBehaviour {

    public float durationFlight = 1f;

    Treasure myTreasure;
    GameObject myRepere;
    GameObject myObjective;

    Vector3 posStart;
    float progressFlight = 0;
    bool isReady = false;

    public void Init(Treasure _treasure, GameObject _repere, GameObject _objective)
    {
        myTreasure = _treasure;
        myRepere = _repere;
        myObjective = _objective;

        // It leaves from where the treasure shows on screen, in the interface camera's space, like
        // the treasure's target.
        Vector3 pos = World.Instance.cameraInterface.ScreenToWorldPoint(World.Instance.mainCam.WorldToScreenPoint(myTreasure.transform.position));
        pos.z = 10;
        transform.position = pos;
        posStart = pos;

        isReady = true;
    }

    void Update()
    {
        if (isReady == false)
        {
            return;
        }

        // With nowhere to fly, it arrives where it stands.
        if (myObjective == null)
        {
            Arrive();
            return;
        }

        progressFlight += Time.deltaTime / durationFlight;
        progressFlight = Mathf.Clamp01(progressFlight);

        transform.position = Vector3.Lerp(posStart, myObjective.transform.position, Mathf.SmoothStep(0, 1, progressFlight));

        if (progressFlight == 1)
        {
            Arrive();
        }
    }

    /// <summary>
    /// Does what CatchTreasure(true) does at load: unlocks the model and updates the finding
    /// toggle, then lets the treasure and its marker go.
    /// </summary>
    void Arrive()
    {
        isReady = false;

        if (myTreasure.toggleToUnlock != null)
            myTreasure.toggleToUnlock.myToggleGroup.AddToggleToFoundList(myTreasure.toggleToUnlock);

        if (myTreasure.myTypeTreasure != Treasure.TypeTreasure.TreasureRadar && myTreasure.toggleToFindMe != null)
        {
            myTreasure.toggleToFindMe.myTreasures.Remove(myTreasure);
            myTreasure.toggleToFindMe.UpdateFeedbackSomethingLeft(myTreasure.toggleToFindMe.myTreasures.Where(tre => tre != null).ToList().Count > 0);
        }

        myTreasure.goDestroy = true;

        myRepere.GetComponent<EmptyRepere>().GoGoDestroy();

        AudioManager.Instance.PlaySonCatchTreasureOK();

        Destroy(gameObject);
    }
}
