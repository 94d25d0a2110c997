/*
 * Keeps a set of UI sliders and toggles in step with several shader materials and with fields on
 * World. On Start, InitSlidersPosition copies each material property into its control, then calls
 * the texture-toggle handlers so panel visibility and slider dimming match the material's flags.
 * After that, each public Modify method handles one control: it writes the new value back into a
 * material property, and for some controls also into World or the oscillo object's material.
 * Integer material properties are used as flags, written as 1 for on and 0 for off and read as on
 * only when equal to 1.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class SlidersManager : MonoBehaviour
{
	//Topography
	public Material matTopography;
	//Heights & Waves & Swirls
	public Material matFinalLandscape;
	//Height value
	public Material matHeightsValue;
	//Swirls value
	public Material matSwirlsValue;
	//Waves value
	public Material matWavesValue;
	//Freq
	public Material matFreqValue;

	/// <summary>
	/// Wraps a Slider so valueSlider reads its live value on every access; mySlider must be
	/// assigned before the property is read.
	/// </summary>
	[System.Serializable]
	public class ValueSlider
	{
		public Slider mySlider;

		public float valueSlider {
			get {
				return mySlider.value;
			}
		}
	}

	public ValueSlider freq1, freq2, freq3,
	speedProgressVertical, speedProgressLateral,
	zoom, rampColor,
	lerpPerlin1, lerpPerlin2, lerpPerlinTransition;

	public GameObject packFreqs, packTexturesLerpFreqs,
	packHeights, packTexturesLerpHeights,
	packTexturesLerpWaves,
	packTexturesLerpSwirls;


	public Slider sliderLerpPerlin1, sliderLerpPerlin2, sliderLerpPerlinTransition,
	
	sliderLerpFreq1, sliderLerpFreq2, sliderLerpFreqTransition,
	sliderFreq1, sliderFreq2, sliderFreq3,
	sliderLerpHeights1, sliderLerpHeights2, sliderLerpHeightsTransition,
	sliderHeightValue;

	public Slider sliderLerpWaves1, sliderLerpWaves2, sliderLerpWavesTransition;
	public Slider sliderLerpSwirls1, sliderLerpSwirls2, sliderLerpSwirlsTransition;		

	public Toggle toggleUseTexturesFreqs, toggleUseTexturesTransitionFreqs,
	toggleUseTexturesHeights, toggleUseTexturesTransitionHeights,
	toggleUseTexturesNormalToWaves, toggleUseTexturesBaseWaves, toggleUseTexturesTransitionWaves,
	toggleUseTexturesNormalToSwirls, toggleUseTexturesBaseSwirls, toggleUseTexturesStrengthSwirls, toggleUseTexturesTransitionSwirls,
	toggleUseSecretAreaRamp, toggleInvertRamp, toggleNegativeRamp;

	public Slider sliderSpeedWaves, sliderNormalToWaves, sliderBaseWaves;
	public Slider sliderSpeedSwirls, sliderNormalToSwirls, sliderBaseSwirls, sliderStrengthSwirls;

	public Slider sliderZoom, sliderColorRamp;

	public GameObject oscillo;

	// Use this for initialization
	void Start ()
	{
		InitSlidersPosition ();
	}
	
	/// <summary>
	/// Reads from the materials into the controls, so the materials act as the saved state.
	/// Assigning Slider.value clamps to the slider's range and raises onValueChanged when the value
	/// changes, so any handler bound to that event also runs here.
	/// </summary>
	void InitSlidersPosition ()
	{
		//Topography
		sliderLerpPerlin1.value = World.lerpPerlin1 = matTopography.GetFloat ("_LerpPerlin1");
		sliderLerpPerlin2.value = World.lerpPerlin2 = matTopography.GetFloat ("_LerpPerlin2");
		sliderLerpPerlinTransition.value = World.lerpPerlinTransition = matTopography.GetFloat ("_LerpPerlinTransition");

		//Freqs
		sliderLerpFreq1.value = matFreqValue.GetFloat ("_LerpFreq1");
		sliderLerpFreq2.value = matFreqValue.GetFloat ("_LerpFreq2");
		sliderLerpFreqTransition.value = matFreqValue.GetFloat ("_LerpFreqTransition");

		sliderFreq1.value = matFreqValue.GetFloat ("_Freq1");
		sliderFreq2.value = matFreqValue.GetFloat ("_Freq2");
		sliderFreq3.value = matFreqValue.GetFloat ("_Freq3");

		toggleUseTexturesFreqs.isOn = matFreqValue.GetInt ("_UseTextures") == 1;
		toggleUseTexturesTransitionFreqs.isOn = matFreqValue.GetInt ("_UseTransitionTextures") == 1;

		packFreqs.SetActive (matFreqValue.GetInt ("_UseTextures") == 0);
		packTexturesLerpFreqs.SetActive (matFreqValue.GetInt ("_UseTextures") == 1);

		// The handlers are called directly because assigning isOn raises onValueChanged only when
		// the state actually changes. Calling them also shows or hides the transition toggle,
		// which the SetActive lines above do not touch.
		ModifyUseFreqTextures (toggleUseTexturesFreqs.isOn);
		ModifyUseFreqTransitionTextures (toggleUseTexturesTransitionFreqs.isOn);

		//Height Value
		sliderLerpHeights1.value = matHeightsValue.GetFloat ("_LerpHeights1");
		sliderLerpHeights2.value = matHeightsValue.GetFloat ("_LerpHeights2");
		sliderLerpHeightsTransition.value = matHeightsValue.GetFloat ("_LerpHeightsTransition");

		sliderHeightValue.value = matHeightsValue.GetFloat ("_HeightsValue");

		toggleUseTexturesHeights.isOn = matHeightsValue.GetInt ("_UseTextureHeight") == 1;
		toggleUseTexturesTransitionHeights.isOn = matHeightsValue.GetInt ("_UseTransitionTextures") == 1;

		packHeights.SetActive (matHeightsValue.GetInt ("_UseTextureHeight") == 0);
		packTexturesLerpHeights.SetActive (matHeightsValue.GetInt ("_UseTextureHeight") == 1);

		ModifyUseHeightsTextures (toggleUseTexturesHeights.isOn);
		ModifyUseHeightsTransitionTextures (toggleUseTexturesTransitionHeights.isOn);

		//Waves
		sliderLerpWaves1.value = matWavesValue.GetFloat ("_LerpWaves1");
		sliderLerpWaves2.value = matWavesValue.GetFloat ("_LerpWaves2");
		sliderLerpWavesTransition.value = matWavesValue.GetFloat ("_LerpWavesTransition");

		sliderNormalToWaves.value = matWavesValue.GetFloat ("_NormalToWaves");
		sliderBaseWaves.value = matWavesValue.GetFloat ("_BaseWaves");
		// Wave speed is not stored in a material; both the slider and
		// World.Instance.speedProgressVertical start at 0. World.Instance must already exist when
		// Start runs.
		sliderSpeedWaves.value = World.Instance.speedProgressVertical = 0;


		toggleUseTexturesNormalToWaves.isOn = matWavesValue.GetInt ("_UseTextureNormalToWaves") == 1;
		toggleUseTexturesBaseWaves.isOn = matWavesValue.GetInt ("_UseTextureBaseWaves") == 1;
		toggleUseTexturesTransitionWaves.isOn = matWavesValue.GetInt ("_UseTransitionTextures") == 1;

		// The Modify calls below apply this pack state again, each time from the current material
		// flags.
		SetPackInteractable (packTexturesLerpWaves, ShowLerpWaves ());

		ModifyUseWavesBaseTextures (toggleUseTexturesBaseWaves.isOn);
		ModifyUseWavesPresenceTextures (toggleUseTexturesNormalToWaves.isOn);
		ModifyUseWavesTransitionTextures (toggleUseTexturesTransitionWaves.isOn);

		//Swirls
		sliderLerpSwirls1.value = matSwirlsValue.GetFloat ("_LerpSwirls1");
		sliderLerpSwirls2.value = matSwirlsValue.GetFloat ("_LerpSwirls2");
		sliderLerpSwirlsTransition.value = matSwirlsValue.GetFloat ("_LerpSwirlsTransition");

		sliderNormalToSwirls.value = matSwirlsValue.GetFloat ("_NormalToSwirls");
		sliderBaseSwirls.value = matSwirlsValue.GetFloat ("_BaseSwirls");
		sliderStrengthSwirls.value = matSwirlsValue.GetFloat ("_SwirlStrength");
		sliderSpeedSwirls.value = World.Instance.speedProgressLateral = 0;


		toggleUseTexturesNormalToSwirls.isOn = matSwirlsValue.GetInt ("_UseTexNormalToSwirls") == 1;
		toggleUseTexturesBaseSwirls.isOn = matSwirlsValue.GetInt ("_UseTexBaseSwirls") == 1;
		toggleUseTexturesStrengthSwirls.isOn = matSwirlsValue.GetInt ("_UseTexSwirlsStrength") == 1;
		toggleUseTexturesTransitionSwirls.isOn = matSwirlsValue.GetInt ("_UseTransitionTextures") == 1;

		SetPackInteractable (packTexturesLerpSwirls, ShowLerpSwirls ());

		ModifyUseSwirlsBaseTextures (toggleUseTexturesBaseSwirls.isOn);
		ModifyUseSwirlsPresenceTextures (toggleUseTexturesNormalToSwirls.isOn);
		ModifyUseSwirlsStrenghtTexture (toggleUseTexturesStrengthSwirls.isOn);
		ModifyUseSwirlsTransitionTextures (toggleUseTexturesTransitionSwirls.isOn);

		//Ramp
		sliderColorRamp.value = MyHelper.Map (matFinalLandscape.GetTextureOffset ("_RampColors").y, 0.5f, -0.5f, 0, 51);
		// Writes the offset back from the slider, so the material agrees with the slider even
		// after clamping.
		ModifyRampColor (sliderColorRamp.value);
		// Zoom is not read from any material or from World; it always starts at 0.25.
		sliderZoom.value = 0.25f;

		// Only mirrors the material; these three flags need no panel changes, so no handlers are
		// called.
		toggleUseSecretAreaRamp.isOn = matFinalLandscape.GetInt ("_useSecretAreaRamp") == 1;
		toggleInvertRamp.isOn = matFinalLandscape.GetInt ("_InvertRamp") == 1;
		toggleNegativeRamp.isOn = matFinalLandscape.GetInt ("_NegativeRamp") == 1;
	}

	// Update is called once per frame
	void Update ()
	{
	
	}

	//Ramp
	public void ModifyInvertRamp (bool value)
	{
		matFinalLandscape.SetInt ("_InvertRamp", value ? 1 : 0);
	}

	public void ModifyNegativeRamp (bool value)
	{
		matFinalLandscape.SetInt ("_NegativeRamp", value ? 1 : 0);
	}

	public void ModifyUseSecretAreaRamp (bool value)
	{
		matFinalLandscape.SetInt ("_useSecretAreaRamp", value ? 1 : 0);
	}

	//Perlins
	public void ModifyLerpPerlin1 (float value)
	{
		// Besides the topography material, the value goes to a static on World and to the oscillo
		// material. Renderer.material returns that renderer's own material instance, so only this
		// object's look changes.
		matTopography.SetFloat ("_LerpPerlin1", value);
		World.lerpPerlin1 = value;
		// The oscillo property names differ from the topography names: lerp 1, lerp 2 and the
		// transition map to _Freq1, _Freq2 and _Freq3.
		oscillo.GetComponent<Renderer>().material.SetFloat("_Freq1", value);

	}
	
	public void ModifyLerpPerlin2 (float value)
	{
		matTopography.SetFloat ("_LerpPerlin2", value);
		World.lerpPerlin2 = value;
		oscillo.GetComponent<Renderer>().material.SetFloat("_Freq2", value);
	}

	public void ModifyLerpPerlinTransition (float value)
	{
		matTopography.SetFloat ("_LerpPerlinTransition", value);
		World.lerpPerlinTransition = value;
		oscillo.GetComponent<Renderer>().material.SetFloat("_Freq3", value);
	}

	//Ramp
	public void ModifyRampColor (float value)
	{
		// Offset y = 0.5 - value / 51. For example, 0 gives 0.5, 25.5 gives 0 and 51 gives -0.5,
		// which slides the ramp texture through one full unit vertically.
		matFinalLandscape.SetTextureOffset ("_RampColors", new Vector2 (0, 1 - value / 51f - 0.5f));
	}


	//Freqs
	public void ModifyLerpFreq1 (float value)
	{
		matFreqValue.SetFloat ("_LerpFreq1", value);
	}
	
	public void ModifyLerpFreq2 (float value)
	{
		matFreqValue.SetFloat ("_LerpFreq2", value);
	}
	
	public void ModifyLerpFreqTransition (float value)
	{
		matFreqValue.SetFloat ("_LerpFreqTransition", value);
	}
	
	public void ModifyFreq1 (float value)
	{
		matFreqValue.SetFloat ("_Freq1", value);
		// Only Freq1 also drives the oscillo material, as _Phi2.
		oscillo.GetComponent<Renderer>().material.SetFloat("_Phi2", value);
	}
	
	public void ModifyFreq2 (float value)
	{
		matFreqValue.SetFloat ("_Freq2", value);
	}

	public void ModifyFreq3 (float value)
	{
		matFreqValue.SetFloat ("_Freq3", value);
	}

	/// <summary>
	/// Shows either the manual frequency panel or the texture-lerp panel, never both. The
	/// transition toggle is shown only in texture mode, and hiding it leaves _UseTransitionTextures
	/// unchanged in the material.
	/// </summary>
	public void ModifyUseFreqTextures (bool value)
	{
		matFreqValue.SetInt ("_UseTextures", value ? 1 : 0);

		packFreqs.SetActive (!value);
		packTexturesLerpFreqs.SetActive (value);
		toggleUseTexturesTransitionFreqs.gameObject.SetActive (value);
	}

	public void ModifyUseFreqTransitionTextures (bool value)
	{
		matFreqValue.SetInt ("_UseTransitionTextures", value ? 1 : 0);
	}

	//Heights Value
	public void ModifyLerpHeights1 (float value)
	{
		matHeightsValue.SetFloat ("_LerpHeights1", value);
	}
	
	public void ModifyLerpHeights2 (float value)
	{
		matHeightsValue.SetFloat ("_LerpHeights2", value);
	}
	
	public void ModifyLerpHeightsTransition (float value)
	{
		matHeightsValue.SetFloat ("_LerpHeightsTransition", value);
	}
	
	public void ModifyHeightsValue (float value)
	{
		matHeightsValue.SetFloat ("_HeightsValue", value);
	}

	/// <summary>
	/// Same panel swap as the frequency version, driven by _UseTextureHeight.
	/// </summary>
	public void ModifyUseHeightsTextures (bool value)
	{
		matHeightsValue.SetInt ("_UseTextureHeight", value ? 1 : 0);
		
		packHeights.SetActive (!value);
		packTexturesLerpHeights.SetActive (value);
		toggleUseTexturesTransitionHeights.gameObject.SetActive (value);
	}
	
	public void ModifyUseHeightsTransitionTextures (bool value)
	{
		matHeightsValue.SetInt ("_UseTransitionTextures", value ? 1 : 0);
	}

	//Waves
	public void ModifyUseWavesTransitionTextures (bool value)
	{
		matWavesValue.SetInt ("_UseTransitionTextures", value ? 1 : 0);
	}

	/// <summary>
	/// While a texture drives wave presence, the manual slider is dimmed. The flag must be written
	/// first, because ShowLerpWaves reads it back from the material.
	/// </summary>
	public void ModifyUseWavesPresenceTextures (bool value)
	{
		matWavesValue.SetInt ("_UseTextureNormalToWaves", value ? 1 : 0);
		SetInteractable (sliderNormalToWaves, !value);
		SetPackInteractable (packTexturesLerpWaves, ShowLerpWaves ());
		toggleUseTexturesTransitionWaves.gameObject.SetActive (ShowLerpWaves ());
	}

	/// <summary>
	/// Mirrors ModifyUseWavesPresenceTextures for the base-wave texture flag and slider.
	/// </summary>
	public void ModifyUseWavesBaseTextures (bool value)
	{
		matWavesValue.SetInt ("_UseTextureBaseWaves", value ? 1 : 0);
		SetInteractable (sliderBaseWaves, !value);
		SetPackInteractable (packTexturesLerpWaves, ShowLerpWaves ());
		toggleUseTexturesTransitionWaves.gameObject.SetActive (ShowLerpWaves ());
	}

	/// <summary>
	/// True when either wave texture flag equals 1. The lerp sliders and the transition toggle are
	/// then enabled, because a texture is being blended.
	/// </summary>
	bool ShowLerpWaves ()
	{
		if (matWavesValue.GetInt ("_UseTextureNormalToWaves") == 1 || matWavesValue.GetInt ("_UseTextureBaseWaves") == 1) {
			return true;
		}
		
		return false;
	}

	public void ModifyNormalToWaves (float value)
	{
		matWavesValue.SetFloat ("_NormalToWaves", value);
	}

	public void ModifyBaseWaves (float value)
	{
		matWavesValue.SetFloat ("_BaseWaves", value);
	}

	/// <summary>
	/// Feeds both the heights material and World.maxHeight. InitSlidersPosition does not initialise
	/// this control.
	/// </summary>
	public void ModifyVertexDisplacementStrength (float value)
	{
		matHeightsValue.SetFloat ("_VertexDisplacementStrength", value);
		World.maxHeight = value;
	}
	
	public void ModifyLerpWaves1 (float value)
	{
		matWavesValue.SetFloat ("_LerpWaves1", value);
	}
	
	public void ModifyLerpWaves2 (float value)
	{
		matWavesValue.SetFloat ("_LerpWaves2", value);
	}
	
	public void ModifyLerpWavesTransition (float value)
	{
		matWavesValue.SetFloat ("_LerpWavesTransition", value);
	}

	/// <summary>
	/// Only World is changed here; no material holds wave speed.
	/// </summary>
	public void ModifyWavesSpeed (float value)
	{
		World.Instance.speedProgressVertical = value;
	}

	//Swirls
	public void ModifyUseSwirlsTransitionTextures (bool value)
	{
		matSwirlsValue.SetInt ("_UseTransitionTextures", value ? 1 : 0);
	}
	
	/// <summary>
	/// Dims the manual swirl-presence slider while its texture is on, after writing the flag that
	/// ShowLerpSwirls reads.
	/// </summary>
	public void ModifyUseSwirlsPresenceTextures (bool value)
	{
		matSwirlsValue.SetInt ("_UseTexNormalToSwirls", value ? 1 : 0);
		SetInteractable (sliderNormalToSwirls, !value);
		SetPackInteractable (packTexturesLerpSwirls, ShowLerpSwirls ());
		toggleUseTexturesTransitionSwirls.gameObject.SetActive (ShowLerpSwirls ());

	}
	
	public void ModifyUseSwirlsBaseTextures (bool value)
	{
		matSwirlsValue.SetInt ("_UseTexBaseSwirls", value ? 1 : 0);
		SetInteractable (sliderBaseSwirls, !value);
		SetPackInteractable (packTexturesLerpSwirls, ShowLerpSwirls ());
		toggleUseTexturesTransitionSwirls.gameObject.SetActive (ShowLerpSwirls ());
	}
	
	/// <summary>
	/// Same pattern for swirl strength; any one of the three swirl texture flags keeps the lerp
	/// pack enabled.
	/// </summary>
	public void ModifyUseSwirlsStrenghtTexture (bool value)
	{
		matSwirlsValue.SetInt ("_UseTexSwirlsStrength", value ? 1 : 0);
		SetInteractable (sliderStrengthSwirls, !value);
		SetPackInteractable (packTexturesLerpSwirls, ShowLerpSwirls ());
		toggleUseTexturesTransitionSwirls.gameObject.SetActive (ShowLerpSwirls ());
	}

	/// <summary>
	/// True when any of the three swirl texture flags equals 1.
	/// </summary>
	bool ShowLerpSwirls ()
	{
		if (matSwirlsValue.GetInt ("_UseTexNormalToSwirls") == 1 || matSwirlsValue.GetInt ("_UseTexBaseSwirls") == 1 || matSwirlsValue.GetInt ("_UseTexSwirlsStrength") == 1) {
			return true;
		}

		return false;
	}
	
	public void ModifyNormalToSwirls (float value)
	{
		matSwirlsValue.SetFloat ("_NormalToSwirls", value);
	}
	
	public void ModifyBaseSwirls (float value)
	{
		matSwirlsValue.SetFloat ("_BaseSwirls", value);
	}
	
	public void ModifyStrengthSwirls (float value)
	{
		matSwirlsValue.SetFloat ("_SwirlStrength", value);
	}

	public void ModifyLerpSwirls1 (float value)
	{
		matSwirlsValue.SetFloat ("_LerpSwirls1", value);
	}
	
	public void ModifyLerpSwirls2 (float value)
	{
		matSwirlsValue.SetFloat ("_LerpSwirls2", value);
	}
	
	public void ModifyLerpSwirlsTransition (float value)
	{
		matSwirlsValue.SetFloat ("_LerpSwirlsTransition", value);
	}
	
	/// <summary>
	/// Like wave speed, swirl speed lives only on World.Instance.
	/// </summary>
	public void ModifySwirlsSpeed (float value)
	{
		World.Instance.speedProgressLateral = value;
	}

	//World Transform
	public void ModifZoom (float value)
	{
		// The zoom value goes straight to World.Instance.zoomWorld.
		World.Instance.zoomWorld = value;
	}

	/// <summary>
	/// Greys a slider out or restores it. When disabled, both the fill image and the background are
	/// tinted grey, 168/255 or about 0.66 per channel; when enabled, both become white. The
	/// slider's fillRect must have an Image.
	/// </summary>
	public void SetInteractable (Slider slider, bool canInteract)
	{
		slider.interactable = canInteract;
		slider.fillRect.GetComponent<Image> ().color = canInteract ? Color.white : new Color ((168.0f / 255.0f), (168.0f / 255.0f), (168.0f / 255.0f));
		
		
		// GetComponentsInChildren also covers the slider's own object. Only the first
		// RectTransform named Background is tinted, and the step is skipped if none exists.
		if (slider.GetComponentsInChildren<RectTransform> ().Where (go => go.name == "Background").ToArray ().Length > 0) {
			slider.GetComponentsInChildren<RectTransform> ().Where (go => go.name == "Background").ToArray () [0].GetComponent<Image> ().color = canInteract ? Color.white : new Color ((168.0f / 255.0f), (168.0f / 255.0f), (168.0f / 255.0f));
		}
	}

	/// <summary>
	/// Applies the same tint and interactable state to every Slider found under the pack.
	/// GetComponentsInChildren skips inactive objects by default, so sliders under hidden children
	/// keep their old state.
	/// </summary>
	public void SetPackInteractable (GameObject pack, bool canInteract)
	{
		Slider[] sliders = pack.GetComponentsInChildren<Slider> ();
		
		foreach (Slider slider in sliders) {
			slider.interactable = canInteract;
			slider.fillRect.GetComponent<Image> ().color = canInteract ? Color.white : new Color ((168.0f / 255.0f), (168.0f / 255.0f), (168.0f / 255.0f));
			// Unlike SetInteractable, there is no check here: each slider in the pack must have a
			// descendant named Background carrying an Image.
			slider.GetComponentsInChildren<RectTransform> ().Where (go => go.name == "Background").ToArray () [0].GetComponent<Image> ().color = canInteract ? Color.white : new Color ((168.0f / 255.0f), (168.0f / 255.0f), (168.0f / 255.0f));
		}
	}
}
