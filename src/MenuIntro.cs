/*
 * Fades an intro overlay. progress starts at 1, and from two seconds after the level loads it
 * falls by 1 per second, so the fade takes about one second. Each frame it becomes the alpha of
 * every child Image and Text. At 0 it sets gameReady, which the audio and exit menu check.
 */
using UnityEngine;

using UnityEngine.UI;

public class MenuIntro : MonoBehaviour
{
    public static MenuIntro Instance;

    public bool gameReady = false;

    public Text toHide;

    public float progress = 1;
    float sensProgress = 1;

    // Use this for initialization
    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // The parent canvas is enabled at start so the overlay is visible from the first frame.
        GetComponentInParent<Canvas>().enabled = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.timeSinceLevelLoad > 2 && !gameReady)
        {
            sensProgress = -1;   
        }

        if (Input.GetKeyDown(KeyCode.F9))
        {
            
        }

        //----------------------------------------------------------

        progress += Time.deltaTime * sensProgress;
        // Clamping keeps progress within 0..1, so at 0 the overlay stays fully transparent.
        progress = Mathf.Clamp01(progress);

        //----------------------------------------------------------

        foreach (Image image in GetComponentsInChildren<Image>())
        {
            image.color = new Color(image.color.r ,image.color.g , image.color.b , progress);
        }

        foreach (Text text in GetComponentsInChildren<Text>())
        {
            text.color = new Color(text.color.r, text.color.g, text.color.b, progress);
        }

        //----------------------------------------------------------

        if (progress <= 0 && !gameReady)
        {
            gameReady = true;
        }
    }
}
