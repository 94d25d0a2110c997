/*
 * Runs a shuffled music playlist and drives many looping AudioSources whose volume and pitch
 * follow how fast controls change each frame. It reads state from World, OutilScreen, CustomMenu,
 * Scan, PanelColors, FinalMessage, FinalPage, SecretAreas, SaveLoadManager, FinalPanel and
 * MenuIntro singletons, so they must all exist whenever Update runs. Every loop goes through
 * ModifySoundLoop, which eases toward a target and scales by the sounds slider and the intro fade.
 * One-shot effects are spawned from a prefab through CreateSound, and are dropped until the intro
 * has finished. Music volume is lowered while a message or the final page shows.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour {

	/// <summary>
	/// Assigned in Awake, and other scripts reach the manager through it.
	/// </summary>
	public static AudioManager Instance;
	bool mute;

	public GameObject prefabSound;

	public AudioClip[] listMusics;

	/// <summary>
	/// Seconds since the current track started; PlayMusic resets it.
	/// </summary>
	private float ellapsedTimeMusic = 0;
	private int indexCurrentMusic = 0;

	//-------------------
	
	public AudioClip audio_clicButton;
	public AudioClip audio_catchMover;
	public AudioClip audio_clickButton;
	public AudioClip audio_glitchTP;
	public AudioClip audio_scanDetect;
	public AudioClip audio_catchTreasure;
	public AudioClip audio_catchPanel;
	public AudioClip audio_correctCombo;
	public AudioClip audio_nodeOn;
	public AudioClip audio_nodeOut;

	public AudioClip audio_FISHBONES;

	
	public AudioSource soundZoom;
	public AudioSource soundFreq1;
	public AudioSource soundFreq2;
	public AudioSource soundHeights;
	public AudioSource soundStrengthSwirls;

	public AudioSource soundRed;
	public AudioSource soundGreen;
	public AudioSource soundBlue;

	public AudioSource soundKnobA;
	public AudioSource soundKnobB;
	public AudioSource soundKnobAB;
	public AudioSource soundRotorWaves;
	public AudioSource soundRotorSwirls;
	public AudioSource soundRotorRota;

	public AudioSource soundMoverInventory;
	public AudioSource soundMoverNavigation;
	public AudioSource soundScan;

	public AudioSource soundNodeColor1;
	public AudioSource soundNodeColor2;
	public AudioSource soundNodeColor3;

	public AudioSource soundGlitchColors;

	public AudioSource soundDraddingPanel;
	public AudioSource soundResizePanel;

	public AudioSource soundMessages;
	public AudioSource soundAngleMover;

	public AudioSource soundScanFinal;

	public AudioSource soundTreasureHere;

	public AudioSource soundSecretAreaHere;

	//musics
	public AudioSource soundVolumeMusic;
	public AudioSource soundVolumeSounds;

	public CustomSlider musicVolumeSlider;
	public CustomSlider soundsVolumeSlider;

	/// <summary>
	/// Cached AudioSource for music, the same component that PlayMusic reaches through
	/// GetComponent.
	/// </summary>
	AudioSource musicPlayer;

	/// <summary>
	/// Refreshed from the sliders each frame. multVolumeSounds scales both one-shot and looping
	/// sounds.
	/// </summary>
	public float multVolumeMusic;
	public float multVolumeSounds;

	/// <summary>
	/// Music ceiling: with the slider at 1 and no message, the music plays at 0.5.
	/// </summary>
	float volumeBaseMusic = 0.5f;

	/// <summary>
	/// The larger of the final message alpha and the final page progress, used to lower the music.
	/// </summary>
	public float volumeMessage;



	void Awake()
	{
		Instance = this;
		musicPlayer = GetComponent<AudioSource>();
	}

	// Use this for initialization
	void Start () {

		// The list is shuffled once per load and playback starts at index 0, so listMusics must
		// not be empty.
		listMusics = MyHelper.ShuffleArray(listMusics);
		PlayMusic(indexCurrentMusic);

		// Initial level only; VolumeMusique overwrites it every frame from Update.
		musicPlayer.volume = musicVolumeSlider.progress * volumeBaseMusic;

	}

	void PlayMusic(int index)
	{
		GetComponent<AudioSource>().Stop();
		GetComponent<AudioSource>().clip = listMusics[index];
		ellapsedTimeMusic = 0;
		GetComponent<AudioSource>().Play();
	}
	
	// Update is called once per frame
	void Update () {
	
		multVolumeSounds = soundsVolumeSlider.progress;
		multVolumeMusic = musicVolumeSlider.progress;

		// Doubling and clamping the slider change means a deltaProgress of 0.25 gives volume 0.5,
		// and any change of 0.5 or more gives full volume.
		float soundActionMusic = Mathf.Clamp01(Mathf.Abs(musicVolumeSlider.deltaProgress * 2));
		ModifySoundLoop(soundVolumeMusic, soundActionMusic);
		float soundActionSounds = Mathf.Clamp01(Mathf.Abs(soundsVolumeSlider.deltaProgress * 2));
		ModifySoundLoop(soundVolumeSounds, soundActionSounds);

		//music
		ellapsedTimeMusic += Time.deltaTime;
		// The next track starts one second after the clip length. indexCurrentMusic wraps, so with
		// three tracks index 2 becomes 3 and then 0.
		if (ellapsedTimeMusic > GetComponent<AudioSource>().clip.length + 1)
		{
			indexCurrentMusic++;
			indexCurrentMusic = (int) MyHelper.Modulo(indexCurrentMusic, listMusics.Length);
			PlayMusic(indexCurrentMusic);
		}

		if (Input.GetKeyDown(KeyCode.M))
		{
		}

		//--zoom
		float soundActionZoom = Mathf.Clamp01(Mathf.Abs(World.Instance.mySliderZoom.deltaProgress * 2.5f));
		// Pitch falls from 1.1 at zoom 0 to 0.8 at zoom 1.
		float soundPitchZoom = MyHelper.Map(World.Instance.mySliderZoom.progress, 0, 1, 1.1f, 0.8f);
		ModifySoundLoop(soundZoom, soundActionZoom, soundPitchZoom);
		//--freq1
		float soundActionFreq1 = Mathf.Clamp01(Mathf.Abs(World.Instance.sliderFreq1.deltaProgress * 2f));
		ModifySoundLoop(soundFreq1, soundActionFreq1);
		//--freq2
		float soundActionFreq2 = Mathf.Clamp01(Mathf.Abs(World.Instance.sliderFreq2.deltaProgress * 2f));
		ModifySoundLoop(soundFreq2, soundActionFreq2);
		//--forceSwirls
		float soundActionStrengthSwirls = Mathf.Clamp01(Mathf.Abs(World.Instance.mySliderForceSwirls.deltaProgress * 2.2f));
		float soundPitchForceSwirls = MyHelper.Map(World.Instance.mySliderForceSwirls.progress, 0, 1, 0.8f, 1.2f);
		ModifySoundLoop(soundStrengthSwirls, soundActionStrengthSwirls, soundPitchForceSwirls);
		//--heights
		float soundActionHeights = Mathf.Clamp01(World.Instance.squareHeights.deltaProgress);
		// Distance of the square's value from its centre, doubled: 0 at the centre gives pitch
		// 0.8, and 0.5 away gives 1, mapped to 1.4.
		float soundPitchHeights = Vector2.Distance(World.Instance.squareHeights.valuesXY, Vector2.one * 0.5f) * 2;
		soundPitchHeights = MyHelper.Map(soundPitchHeights, 0, 1, 0.8f, 1.4f);
		ModifySoundLoop(soundHeights, soundActionHeights, soundPitchHeights);

		//-- screen rgb
		float soundActionRed = Mathf.Clamp01(Mathf.Abs(OutilScreen.Instance.red.deltaProgress * 2));
		ModifySoundLoop(soundRed, soundActionRed * 0.7f);
		float soundActionGreen = Mathf.Clamp01(Mathf.Abs(OutilScreen.Instance.green.deltaProgress * 2));
		ModifySoundLoop(soundGreen, soundActionGreen * 0.7f);
		float soundActionBlue = Mathf.Clamp01(Mathf.Abs(OutilScreen.Instance.blue.deltaProgress * 2));
		ModifySoundLoop(soundBlue, soundActionBlue * 0.7f);

		// knobs
		float soundActionKnobA = Mathf.Clamp01(Mathf.Abs(World.Instance.knobA.deltaProgress * 2.5f));
		ModifySoundLoop(soundKnobA, soundActionKnobA);
		float soundActionKnobB = Mathf.Clamp01(Mathf.Abs(World.Instance.knobB.deltaProgress * 2.5f));
		ModifySoundLoop(soundKnobB, soundActionKnobB);
		float soundActionKnobAB = Mathf.Clamp01(Mathf.Abs(World.Instance.knobAB.deltaProgress * 2.5f));
		ModifySoundLoop(soundKnobAB, soundActionKnobAB);
		float soundActionRotorWaves = Mathf.Clamp01(Mathf.Abs(World.Instance.wavesPos.deltaProgress * 2.5f));
		ModifySoundLoop(soundRotorWaves, soundActionRotorWaves);
		float soundActionRotorSwirls = Mathf.Clamp01(Mathf.Abs(World.Instance.rotorSwirlsOrientation.deltaProgress * 2.5f));
		ModifySoundLoop(soundRotorSwirls, soundActionRotorSwirls);
		float soundActionRotorRota = Mathf.Clamp01(Mathf.Abs(World.Instance.myRotor.deltaProgress * 2.5f));
		ModifySoundLoop(soundRotorRota, soundActionRotorRota);


		//-- inventory scroll
		float soundActionInventory = Mathf.Clamp01(Mathf.Abs(
			CustomMenu.Instance.currentToggleGroup.myScroll.valuesXY.y));
		// Scrolling is silenced when the value is positive while the down arrow is hidden, or
		// negative while the up arrow is hidden.
		if (CustomMenu.Instance.currentToggleGroup.myScroll.valuesXY.y > 0
			&& !CustomMenu.Instance.currentToggleGroup.arrowDown.GetComponent<Renderer>().enabled)
		{
			soundActionInventory = 0;
		}else if (CustomMenu.Instance.currentToggleGroup.myScroll.valuesXY.y < 0
			&& !CustomMenu.Instance.currentToggleGroup.arrowUp.GetComponent<Renderer>().enabled)
		{
			soundActionInventory = 0;
		}
		float soundPitchInventory = Mathf.Clamp01(Mathf.Abs(
			CustomMenu.Instance.currentToggleGroup.myScroll.valuesXY.y));
		// Pitch is twice the clamped scroll speed, so it ranges from 0 to 2.
		ModifySoundLoop(soundMoverInventory, soundActionInventory * 0.25f , soundPitchInventory * 2);
		//-- navigation scroll
		float soundActionNavigation = Vector2.Distance(Vector2.zero, World.Instance.myMover.valuesXY)	* 2.5f;
		float soundPitchNavigation = MyHelper.Map(soundActionNavigation, 0, 1, 0, 0.6f);
		ModifySoundLoop(soundMoverNavigation, soundActionNavigation * 0.1f, soundPitchNavigation);
		//-- scan
		float soundActionScan = 0;
		if (Scan.Instance.scanOn)
		{
			// The sine rises from 0 to 1 as the scan progress goes from 0 to 1. It is cut to
			// silence once above 0.9, which is after about 71% of the scan.
			soundActionScan = Mathf.Sin(Scan.Instance.progressScan * Mathf.PI * 0.5f);
			if (soundActionScan > 0.9f)
			{
				soundActionScan = 0;
			}
		}
		ModifySoundLoop(soundScan, soundActionScan * 0.4f);
		

		//nodes
		float soundActionMover1 = Mathf.Clamp01(PanelColors.Instance.mover1.deltaProgress);	
		float soundActionMover2 = Mathf.Clamp01(PanelColors.Instance.mover2.deltaProgress);
		float soundActionMover3 = Mathf.Clamp01(PanelColors.Instance.mover3.deltaProgress);
		ModifySoundLoop(soundNodeColor1, soundActionMover1 * 0.5f);
		ModifySoundLoop(soundNodeColor2, soundActionMover2 * 0.5f);
		ModifySoundLoop(soundNodeColor3, soundActionMover3 * 0.5f);
		ModifySoundLoop(soundGlitchColors, PanelColors.Instance.valueGlitch * 0.3f);

		//angle
		float soundActionAngleMover = Mathf.Clamp01(0.2f * OutilScreen.Instance.deltaPos);
		float soundPitchAngleMover = MyHelper.Map(soundActionAngleMover, 0, 1, 0.5f, 1.2f);
		ModifySoundLoop(soundAngleMover, soundActionAngleMover, soundPitchAngleMover);

		//message
		volumeMessage = Mathf.Max(FinalMessage.Instance.alphaMessage, FinalPage.Instance.progressAppear);
		ModifySoundLoop(soundMessages, volumeMessage * 0.2f);
		ModifySoundLoop(soundSecretAreaHere, Mathf.Clamp01(SecretAreas.Instance.valueProcheZone * 1) * 0.3f);
		VolumeMusique();

		//dragging panels
		float maximumDrag = 0;
		// Only the fastest-moving panel is heard. Its clamped drag sets pitch 0.4 to 0.8, and
		// volume is 2.5 times the drag.
		foreach (GameObject panel in SaveLoadManager.Instance.panels)
		{
			float dragInfosPanel = panel.GetComponent<DragAndDroper>().deltaMove;
			if (dragInfosPanel > maximumDrag)
			{
				maximumDrag = dragInfosPanel;
			}
		}
		maximumDrag = Mathf.Clamp01(maximumDrag);
		float soundPitchDragPanel = MyHelper.Map(maximumDrag, 0, 1, 0.4f, 0.8f);
		ModifySoundLoop(soundDraddingPanel, maximumDrag * 2.5f, soundPitchDragPanel);

		//resize panel
		float maximumResize = 0;
		float signSetting = 0;
		foreach (GameObject panel in SaveLoadManager.Instance.panels)
		{
			float deltaSizePanel = panel.GetComponent<DragAndDroper>().deltaSize;
			// Keeps the signed delta with the largest magnitude so the pitch shows direction. -0.5
			// gives 0.5, 0 gives 1.25 and 0.5 gives 2.
			if (Mathf.Abs(deltaSizePanel) > maximumResize)
			{
				maximumResize = Mathf.Abs(deltaSizePanel);
				signSetting = deltaSizePanel;
			}
		}
		float soundPitchResizePanel = MyHelper.Map(signSetting, -0.5f, 0.5f, 0.5f, 2);
		maximumResize = Mathf.Abs(maximumResize);
		ModifySoundLoop(soundResizePanel, maximumResize * 1f, soundPitchResizePanel);

		//scan
		ModifySoundLoop(soundScanFinal, FinalPanel.Instance.valueAlphaDots * 0.45f);

		//treasure
		float maxLocalTreasureVolume = 0;
		// The four treasure lists are merged into one Treasure list, which relies on TreasureA to
		// TreasureD all deriving from Treasure.
		List<Treasure> newList = new List<Treasure>();
		foreach (TreasureA treasureA in World.Instance.listTreasuresA)
			{ newList.Add(treasureA); }
		foreach (TreasureB treasureB in World.Instance.listTreasuresB)
			{ newList.Add(treasureB); }
		foreach (TreasureC treasureC in World.Instance.listTreasuresC)
			{ newList.Add(treasureC); }
		foreach (TreasureD treasureD in World.Instance.listTreasuresD)
			{ newList.Add(treasureD); }
		foreach (Treasure treasureX in newList)
		{
			float tempLocalTreasureVolume =treasureX.finalAlphaValue;
			// Loudness grows with alpha and scale. A fully visible treasure at scale 0.3 scores 1,
			// which becomes volume 0.25 before slider scaling.
			tempLocalTreasureVolume *= treasureX.transform.localScale.x / 0.3f;
			if (tempLocalTreasureVolume > maxLocalTreasureVolume)
			{
				maxLocalTreasureVolume = tempLocalTreasureVolume;
			}
		}
		ModifySoundLoop(soundTreasureHere, maxLocalTreasureVolume * 0.25f);
	}

	/// <summary>
	/// The message factor runs from 1 with no message to 0.3 with a full one. With the slider at 1
	/// and a full message, the music plays at 0.5 × 1 × 0.3 = 0.15.
	/// </summary>
	public void VolumeMusique()
	{
		float mult = MyHelper.Map(volumeMessage, 0, 1, 1, 0.3f);
		float finalValue = volumeBaseMusic * multVolumeMusic * mult;
		musicPlayer.volume = finalValue;
	}


	/// <summary>
	/// Requests before the intro finishes are dropped. The prefab must have a MySound component,
	/// and volume is scaled by the sounds slider.
	/// </summary>
	public void CreateSound(AudioClip clip, float pitch, float volume)
	{
		if (!MenuIntro.Instance.gameReady)
		{
			return;
		}
		GameObject temp = Instantiate(prefabSound, Vector3.zero, Quaternion.identity);
		temp.GetComponent<MySound>().InitAndPlay(clip, pitch, volume * multVolumeSounds);
	}

	public void PlayToggleGroupSound()
	{
		PlayCatchMover();
	}

	public void PlayToggleSound()
	{
		PlayCatchMover();
	}
	/// <summary>
	/// Two layered one-shots, each at a random pitch within its range, so repeated catches vary
	/// slightly.
	/// </summary>
	public void PlayCatchMover()
	{
		CreateSound(audio_catchMover, Random.Range(1.4f, 1.6f), 0.6f);
		CreateSound(audio_clickButton, Random.Range(0.6f, 0.8f), 0.01f);
	}
	public void PlayDropMover()
	{
		CreateSound(audio_catchMover, Random.Range(1f, 1.2f), 0.2f);
		CreateSound(audio_clickButton, Random.Range(0.6f, 0.8f), 0.001f);
	}
	public void PlayClickButton()
	{
		CreateSound(audio_clickButton, Random.Range(0.6f, 0.8f), 0.01f);
	}
	public void PlayGlitch()
	{
		CreateSound(audio_glitchTP, Random.Range(0.9f, 1.1f), 0.8f);
	}
	public void PlaySonScanDetect()
	{
		CreateSound(audio_scanDetect, Random.Range(0.9f, 1.0f), 0.45f);

	}
	public void PlaySonCatchTreasure()
	{
		CreateSound(audio_catchTreasure, Random.Range(0.8f, 0.9f), 1f);
	}
	public void PlaySonCatchTreasureOK()
	{
		CreateSound(audio_catchTreasure, Random.Range(1f, 1.1f), 1f);
	}
	
	public void PlayCatchPanel()
	{
		CreateSound(audio_catchPanel, Random.Range(0.4f, 0.5f), 0.1f);
		CreateSound(audio_clickButton, Random.Range(0.6f, 0.8f), 0.01f);
	}
	
	public void PlayDropPanel()
	{
		CreateSound(audio_catchPanel, Random.Range(0.2f, 0.3f), 0.1f);
		CreateSound(audio_clickButton, Random.Range(0.6f, 0.8f), 0.001f);
	}
	
	public void PlayOpenMenu()
	{
		PlayStrongClick();
	}
	public void PlayStrongClick()
	{
		CreateSound(audio_catchMover, Random.Range(1.4f, 1.6f), 0.8f);
		CreateSound(audio_clickButton, Random.Range(0.6f, 0.8f), 0.1f);
	}
	public void PlaySonHoverTreasure()
	{
		CreateSound(audio_catchTreasure, Random.Range(1.5f, 1.6f), 0.5f);
	}
	public void PlaySonCorrectCombo()
	{
		CreateSound(audio_correctCombo, Random.Range(1.2f, 1.3f), 0.3f);
	}
	public void PlaySonOnNode()
	{
		CreateSound(audio_nodeOn, Random.Range(1f, 1.1f), 0.1f);
	}
	public void PlaySonNotOnNode()
	{
		CreateSound(audio_nodeOut, Random.Range(1f, 1.1f), 0.3f);
	}
	public void PlayFISHBONES()
	{
		CreateSound(audio_FISHBONES, Random.Range(0.6f, 0.9f), 0.8f);
	}
	
	/// <summary>
	/// Passing the current pitch as the target leaves the pitch unchanged.
	/// </summary>
	public void ModifySoundLoop(AudioSource audioSource, float volume)
	{
		ModifySoundLoop(audioSource, volume, audioSource.pitch);
	}
	public void ModifySoundLoop(AudioSource audioSource, float volume, float pitch)
	{
		// 0 while the intro covers the screen (progress 1), rising to 1 as it fades, so loops stay
		// silent during the intro.
		float multIntro = 1f - MenuIntro.Instance.progress;
		// Moves 40% of the remaining gap each call. From pitch 1 toward 2 it goes 1.4, then 1.64,
		// and it snaps to the target once within 0.01.
		audioSource.pitch = Mathf.Lerp(audioSource.pitch, 
		                               pitch, 
		                               0.4f);
		if (Mathf.Abs(audioSource.pitch - pitch) < 0.01f)
		{
			audioSource.pitch = pitch;
		}
		// The target includes the slider and intro factors, so the lerp and the snap compare the
		// stored volume with the level it settles at.
		volume *= multVolumeSounds * multIntro;
		float finalValue = Mathf.Lerp(audioSource.volume, 
		                              volume, 
		                              0.4f);
		if (Mathf.Abs(finalValue - volume) < 0.01f)
		{
			finalValue = volume;
		}
		audioSource.volume = finalValue;
	}
}
