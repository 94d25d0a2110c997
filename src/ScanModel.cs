using UnityEngine;

/// <summary>
/// Menu model of the scan tab: shows the colour ramp of index indexModel, as the final landscape
/// would with the colour panel on it, and nothing at -1.
/// </summary>
public class ScanModel : MonoBehaviour
{
    public int indexModel = -1;

    void Update()
    {
        foreach (Renderer renderer in GetComponentsInChildren<Renderer>())
        {
            renderer.enabled = indexModel != -1;
        }

        if (indexModel != -1)
        {
            // Same offset as SlidersManager.ModifyRampColor for a ramp value of indexModel.
            GetComponent<Renderer>().material.SetTextureOffset("_RampColors", new Vector2(0, 1 - indexModel / 51f - 0.5f));
        }
    }
}
