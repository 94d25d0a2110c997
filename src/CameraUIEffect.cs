/*
 * Applies a random glitch to the camera image. Each frame, while doGlitch is set, Update picks
 * glitch strengths and writes them to the material's _ForceGlitch and _ForceGlitch2 floats, and
 * OnRenderImage draws the image through that material. tempGlitch chooses full-strength bursts;
 * otherwise sliderGlitch scales them. When doGlitch is cleared, the floats keep their last values.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraUIEffect : MonoBehaviour
{
    
    public Material myMatEffect;

    public static CameraUIEffect Instance;
    private Material m_Material;

    float valueGlitch, valueGlitch2;
    public bool doGlitch;
    public bool tempGlitch;
    [Range(0f, 1f)]
    public float sliderGlitch;
    
    
    void Awake()
    {
        // Instance points to whichever component ran Awake last.
        Instance = this;
        m_Material = myMatEffect;
    }
    
    // Use this for initialization
    void Start()
    {
       
    }
    

    // Update is called once per frame
    void Update()
    {
        if (doGlitch)
        {
            if (tempGlitch)
            {
                UpdateValueGlitch();
            }
            else
            {
                UpdateValueGlitchTransition();
            }
        }
      
           
    }

    void UpdateValueGlitch()
    {
        // From calm, a burst starts when Random.Range(0, 60) falls below 1, so on about one frame
        // in sixty.
        if (valueGlitch == 0)
        {
            if (Random.Range(0f, 60f) < 1f)
            {
                valueGlitch = Random.Range(-0.4f, 0.4f);
                
            }
        }
        else
        {
            // Two separate draws: the burst ends 30% of the time, re-rolls 0.7 × 0.7 = 49%, and
            // holds its value for the remaining 21%.
            if (Random.value < 0.3f)
            {
                valueGlitch = 0;
                
            }
            else if (Random.value < 0.7f)
            {
                valueGlitch = Random.Range(-0.4f, 0.4f);
                
            }
        }
        
        m_Material.SetFloat("_ForceGlitch", valueGlitch);
    }
    
    void UpdateValueGlitchTransition()
    {
        if (sliderGlitch > 0)
        {
            if (valueGlitch == 0)
            {
                // A burst starts with chance 0.55 / 6, about 9% per frame.
                if (Random.Range(0f, 6f) < 0.55f)
                {
                    valueGlitch = Random.Range(-0.4f, 0.4f);
                   
                }
            }
            else
            {
                // The burst ends 20% of the time and re-rolls 0.8 × 0.9 = 72%.
                if (Random.value < 0.2f)
                {
                    valueGlitch = 0;
                   
                }
                else if (Random.value < 0.9f)
                {
                    valueGlitch = Random.Range(-0.4f, 0.4f);
                   
                }
            }
            // Both strengths scale with the slider, so sliderGlitch 0.5 limits them to ±0.2; the
            // first keeps the calm or burst state chosen above.
            valueGlitch2 = sliderGlitch * Random.Range(-0.4f, 0.4f);
        }
        else
        {
            // Resetting here means raising the slider again starts from calm.
            valueGlitch = 0;
            valueGlitch2 = 0;
        }

        m_Material.SetFloat("_ForceGlitch", sliderGlitch * valueGlitch);
        m_Material.SetFloat("_ForceGlitch2", valueGlitch2);
    }

   
    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Graphics.Blit(source, destination, m_Material);
        
    }
}
