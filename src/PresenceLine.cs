using UnityEngine;

/// <summary>
/// The line the scan flashes at a treasure C it crosses; it fades out over durationShow seconds.
/// </summary>
public class PresenceLine : MonoBehaviour {

    public float durationShow = 1f;

    float valueShow = 0;

    void Update()
    {
        valueShow -= Time.deltaTime / durationShow;
        valueShow = Mathf.Clamp01(valueShow);

        GetComponent<Renderer>().material.SetFloat("_Opacity", valueShow);
        GetComponent<Renderer>().enabled = valueShow > 0;
    }

    public void GoShow()
    {
        valueShow = 1;
    }
}
