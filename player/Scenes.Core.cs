/*
 * Builds MainScene's core and hands references between its parts through static fields. BuildCore
 * makes the shared materials, the main and interface cameras, the light, the terrain, the pointer,
 * the World and the seven panel roots. BuildPanels then fills the navigation, landscape, swirls
 * and alt-map panels with controls and wires them into World. BuildSave adds the audio and save
 * managers and reads interfaces, customMenu and both volume sliders, which BuildMenu and
 * BuildFinal assign. It must therefore run after them, and any control made after BuildSave is
 * missing from the array it hands over.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// MainScene's frame: cameras, the render pipeline, the World and the seven panels with the
/// controls of the World, then the managers that read everything else (built last, as their
/// Start reads what the others set up in theirs).
/// </summary>
public static partial class Scenes
{
	// References the parts of MainScene hand to each other.
	public static Camera mainCam, interfaceCam;
	public static World world;
	public static Light mainLight;
	public static GameObject[] panels;
	public static List<CustomInterface> interfaces;
	/// <summary>
	/// Each material is created once here and the same instances go to DrawQuadShade, the controls,
	/// FinalPanel and SecretAreas.
	/// </summary>
	public static Material matTopography, matGlobalRelief, matFinalLandscape, matSwirlsValues, matWavesValues,
		matFreqsValues, matMapB, matFlow, matClouds, matCamEffect;
	public static GameObject mapB;
	public static AltMap altMap;
	public static CustomSlider musicVolumeSlider, soundsVolumeSlider;

	// Holder sizes of the seven panels, in the panel's own units (see SaveLoadManager's default layout).
	static readonly Vector2[] holderSizes =
	{
		new Vector2(2, 1.1f), new Vector2(2.4f, 2), new Vector2(1.8f, 2.2f), new Vector2(3, 1.4f),
		new Vector2(2.2f, 2), new Vector2(2.6f, 2.2f), new Vector2(2, 1.2f)
	};
	/// <summary>
	/// The order fixes panel indices used throughout: 0 navigation, 1 landscape, 2 menu, 3 swirls,
	/// 4 alt map, 5 colours, 6 tool screen. holderSizes must stay parallel to it.
	/// </summary>
	static readonly string[] panelNames = { "PanelNavigation", "PanelLandscape", "PanelMenu", "PanelSwirls", "PanelAltMap", "PanelColors", "PanelOutilScreen" };

	static void BuildCore()
	{
		// A fresh list, so a rebuilt scene doesn't keep the controls of the previous build.
		interfaces = new List<CustomInterface>();
		matTopography = Mat("Topography");
		matGlobalRelief = Mat("GlobalRelief");
		matFinalLandscape = Mat("FinalLandscape");
		matSwirlsValues = Mat("SwirlsValues");
		matWavesValues = Mat("WavesValues");
		matFreqsValues = Mat("FreqsValues");
		matMapB = Mat("MapB");
		matFlow = Mat("Flow");
		matClouds = Mat("Clouds");
		matCamEffect = Mat("CameraEffect");

		GameObject camObj = Obj("MainCamera", null, 0, 7, -7);
		camObj.tag = "MainCamera";
		// The camera sits at (0, 7, -7) and looks along (0, -7, 7), which is 45° down at the
		// origin where the terrain lies.
		camObj.transform.rotation = Quaternion.LookRotation(new Vector3(0, -7, 7));
		mainCam = Add<Camera>(camObj);
		// The main camera renders layer 0 only and the interface camera renders the Interface
		// layer only. CameraFor relies on these masks to pick which camera projects an object.
		mainCam.cullingMask = 1 << 0;
		DrawQuadShade draw = Add<DrawQuadShade>(camObj);
		draw.matTopography = matTopography;
		draw.matGlobalRelief = matGlobalRelief;
		draw.matFinalLandscape = matFinalLandscape;
		draw.matSwirlsValues = matSwirlsValues;
		draw.matWavesValues = matWavesValues;
		draw.matFreqsValues = matFreqsValues;
		draw.matMapB = matMapB;
		draw.matFlow = matFlow;
		draw.matClouds = matClouds;
		CameraUIEffect effect = Add<CameraUIEffect>(camObj);
		effect.myMatEffect = matCamEffect;
		effect.doGlitch = true;

		// The panels are also placed at height 100, so this unrotated camera at z -10 sees them
		// along +z. Orthographic size 5 frames 10 units vertically.
		GameObject uiCamObj = Obj("InterfaceCamera", null, 0, 100, -10);
		interfaceCam = Add<Camera>(uiCamObj);
		interfaceCam.orthographic = true;
		interfaceCam.orthographicSize = 5;
		interfaceCam.cullingMask = 1 << Interface;
		// If masks ever overlap, depth 1 makes CameraFor prefer this camera.
		interfaceCam.depth = 1;

		mainLight = Add<Light>(Obj("Sun", null, 0, 10, 0));
		mainLight.transform.eulerAngles = new Vector3(50, 0, 0);

		Shape("Terrain", null, 0, 0, 0, 10, matFinalLandscape);

		// The BoxCollider gives the pointer a bounds centre that Player.Point can aim at.
		GameObject pointer = Shape("Pointeur", null, 0, 0, 0, 0.3f);
		Add<BoxCollider>(pointer);
		Add<TopPointeur>(pointer).styleCoordinates = new GUIStyle();

		GameObject worldObj = Obj("World");
		world = Add<World>(worldObj);
		world.mainCam = mainCam;
		world.cameraInterface = interfaceCam;
		world.pointeur = pointer;

		// The panels: a holder behind the controls takes the right-drag; later panels lie nearer the camera.
		panels = new GameObject[7];
		for (int i = 0; i < 7; i++)
		{
			// Panel i sits at z = -0.5·i: panel 0 at 0 and panel 6 at -3, the closest to the
			// camera at -10.
			GameObject p = Obj(panelNames[i], null, 0, 100, -0.5f * i);
			p.layer = Interface;
			// The holder lies at local z 0.2, behind controls at -0.1, so a click hits a control
			// before the holder.
			GameObject holder = Box(panelNames[i] + "Holder", p, 0, 0, 0.2f, holderSizes[i].x, holderSizes[i].y);
			DragAndDroper drag = Add<DragAndDroper>(p);
			drag.holder = holder;
			drag.myCam = interfaceCam;
			drag.layerKnobs = Knobs;
			panels[i] = p;
		}
	}

	// ---- controls ----

	static T Control<T>(GameObject g) where T : CustomInterface
	{
		// Every custom control is made through here, so each gets the interface camera and the
		// Knobs layer and joins interfaces, the list SaveLoadManager receives.
		T c = Add<T>(g);
		c.myCam = interfaceCam;
		c.layerKnobs = Knobs;
		interfaces.Add(c);
		return c;
	}

	/// <summary>A slider: its track ends and a handle that slides between them.</summary>
	public static CustomSlider Slider(string name, GameObject parent, float x, float y, float length, Material mat, string valueName,
		float min, float max, float start, bool vertical = true)
	{
		// The track ends sit at ±length/2 along the chosen axis. SliderZoom, at x 0.75 with length
		// 0.8 and vertical, gets Min at (0.75, -0.4) and Max at (0.75, 0.4).
		Vector3 half = vertical ? new Vector3(0, length / 2, 0) : new Vector3(length / 2, 0, 0);
		GameObject a = Obj(name + "Min", parent, x - half.x, y - half.y, 0);
		GameObject b = Obj(name + "Max", parent, x + half.x, y + half.y, 0);
		CustomSlider s = Control<CustomSlider>(Box(name, parent, x, y, -0.1f, 0.2f, 0.2f));
		s.posMin = a;
		s.posMax = b;
		s.vertical = vertical;
		s.myMat = mat;
		s.valueName = valueName;
		s.minMaxValues = new Vector2(min, max);
		s.progress = start;
		return s;
	}

	/// <summary>A rotary knob: it turns; its handle (objDrag) is what the mouse takes.</summary>
	public static CustomRotor Rotor(string name, GameObject parent, float x, float y, Material mat, string valueName, MyHelper.KnobName knob, float start = 0)
	{
		GameObject r = Shape(name, parent, x, y, -0.1f, 0.5f);
		CustomRotor rotor = Control<CustomRotor>(r);
		// The handle is a child of the rotor, 0.35 above its centre, so it turns with it.
		rotor.objDrag = Box(name + "Handle", r, 0, 0.35f, -0.1f, 0.3f, 0.3f);
		rotor.myMat = mat;
		rotor.valueName = valueName;
		rotor.myName = knob;
		// Every rotor built here has the range 0 to 1.
		rotor.minMaxValue = new Vector2(0, 1);
		rotor.progress = start;
		return rotor;
	}

	public static CustomButton Switch(string name, GameObject parent, float x, float y, bool on = false)
	{
		CustomButton b = Control<CustomButton>(Box(name, parent, x, y, -0.1f, 0.25f, 0.25f));
		b.currentState = on;
		return b;
	}

	/// <summary>A push button with its caption (a uGUI Text child, as the callers read).</summary>
	public static CustomButtonClick PushButton(string name, GameObject parent, float x, float y, string label, float w = 0.5f, float h = 0.2f)
	{
		GameObject g = Box(name, parent, x, y, -0.1f, w, h);
		// The caption goes on the Interface layer so the interface camera renders it with its
		// button.
		UIText(name + "Text", g, label).gameObject.layer = Interface;
		return Control<CustomButtonClick>(g);
	}

	/// <summary>A stick: its handle moves within its frame.</summary>
	public static CustomMover Stick(string name, GameObject parent, float x, float y)
	{
		GameObject frame = Shape(name + "Frame", parent, x, y, -0.05f, 1);
		// The handle is a child at the frame's centre, in front of it at -0.1.
		return Control<CustomMover>(Box(name, frame, 0, 0, -0.1f, 0.25f, 0.25f));
	}

	static void BuildPanels()
	{
		// Navigation: the stick, the map rotor and the zoom slider.
		GameObject nav = panels[0];
		world.myMover = Stick("StickNavigation", nav, -0.5f, 0);
		world.myRotor = Rotor("RotorMap", nav, 0.2f, 0, matFinalLandscape, "RotationMap", MyHelper.KnobName.RotationMap);
		world.mySliderZoom = Slider("SliderZoom", nav, 0.75f, 0, 0.8f, matTopography, "Zoom", 0.025f, 0.25f, 1);

		// Landscape: the two frequencies, knobs A, B, AB and the heights pad.
		GameObject land = panels[1];
		world.sliderFreq1 = Slider("SliderFreq1", land, -0.95f, 0.2f, 1.2f, matFreqsValues, "Freq1", 0, 1, 0.5f);
		world.sliderFreq2 = Slider("SliderFreq2", land, -0.65f, 0.2f, 1.2f, matFreqsValues, "Freq2", 0, 1, 0.5f);
		world.knobA = Rotor("KnobA", land, -0.2f, 0.55f, matTopography, "LerpPerlin1", MyHelper.KnobName.KnobA);
		world.knobB = Rotor("KnobB", land, 0.4f, 0.55f, matTopography, "LerpPerlin2", MyHelper.KnobName.KnobB);
		world.knobAB = Rotor("KnobAB", land, 0.95f, 0.55f, matTopography, "LerpPerlinTransition", MyHelper.KnobName.KnobAB);
		GameObject square = Shape("SquareHeights", land, 0.4f, -0.45f, -0.05f, 0.9f);
		CustomMoverSquare heights = Control<CustomMoverSquare>(Box("SquareHeightsHandle", square, 0, 0, -0.1f, 0.15f, 0.15f));
		heights.myMat = matTopography;
		heights.valueName1 = "HeightsValueA";
		heights.valueName2 = "HeightsValueB";
		world.squareHeights = heights;

		// Swirls and waves: the force, the two rotors and their auto buttons.
		GameObject swirls = panels[3];
		world.mySliderForceSwirls = Slider("SliderForceSwirls", swirls, -1.2f, 0, 1, matSwirlsValues, "NormalToSwirls", 0, 1, 0.5f);
		// The gauge is a separate shape just left of the slider, at x -1.35.
		world.mySliderForceSwirls.isJaugeSwirl = true;
		world.mySliderForceSwirls.myJauge = Shape("JaugeSwirls", swirls, -1.35f, 0, -0.05f, 0.1f);
		world.rotorSwirlsOrientation = Rotor("RotorSwirls", swirls, -0.6f, 0.1f, matSwirlsValues, "OrientationSwirls", MyHelper.KnobName.SwirlsOrientation);
		world.autoSwirls = Switch("AutoSwirls", swirls, -0.6f, -0.45f);
		world.rotorSwirlsOrientation.canAutoRotate = true;
		// The auto button is linked to the rotor; canAutoRotate is set on both swirls and waves
		// rotors.
		world.rotorSwirlsOrientation.myCustomButton = world.autoSwirls;
		world.wavesPos = Rotor("RotorWaves", swirls, 0.1f, 0.1f, matWavesValues, "BaseWaves", MyHelper.KnobName.Waves);
		world.autoWaves = Switch("AutoWaves", swirls, 0.1f, -0.45f);
		world.wavesPos.canAutoRotate = true;
		world.wavesPos.myCustomButton = world.autoWaves;

		// The alt map, its radar feedback and map B.
		GameObject alt = panels[4];
		// isModel false marks the working alt map; the menu builds a second one with isModel true.
		altMap = BuildAltMap("AltMap", alt, 0, 0.1f, false);
		altMap.sliderZoom = world.mySliderZoom;
		heights.myAltMap = altMap;
		world.feedbackRadar = Shape("FeedbackRadar", alt, -0.9f, 0.8f, -0.1f, 0.15f);
		mapB = Shape("MapB", alt, 0.8f, -0.8f, -0.05f, 0.3f, matMapB);
		heights.myMapB = mapB;
		// Camera.main finds the camera tagged MainCamera in BuildCore, so BuildCore must have run.
		Camera.main.GetComponent<DrawQuadShade>().myMapB = mapB;
	}

	/// <summary>An alt map: two cursors on circles, their lines and the background.</summary>
	public static AltMap BuildAltMap(string name, GameObject parent, float x, float y, bool isModel)
	{
		GameObject root = Obj(name, parent, x, y, -0.1f, 0.02f);
		AltMap map = Add<AltMap>(root);
		map.isModel = isModel;
		map.theBackground = Shape(name + "Background", root, 0, 0, 5);
		map.cursX = Shape(name + "CursorX", root);
		Add<LineRenderer>(map.cursX);
		map.cursY = Shape(name + "CursorY", root);
		Add<LineRenderer>(map.cursY);
		map.otherX = Add<LineRenderer>(Obj(name + "LineX", root));
		map.otherY = Add<LineRenderer>(Obj(name + "LineY", root));
		map.secondCircle = Shape(name + "SecondCircle", root);
		// PanelOpacity is added to the parent panel itself, not to the map's root.
		map.myPanelOpacity = Add<PanelOpacity>(parent);
		// The lines keep their width on screen as the panel is resized.
		foreach (LineRenderer line in root.GetComponentsInChildren<LineRenderer>(true))
			Add<AutoSizeLineRenderer>(line.gameObject).reference = parent;
		return map;
	}

	static void BuildSave()
	{
		GameObject audio = Obj("AudioManager");
		AudioManager am = Add<AudioManager>(audio);
		Add<AudioSource>(audio).loop = false;
		am.listMusics = new[] { Clip("Music1", 180), Clip("Music2", 150), Clip("Music3", 200) };
		am.audio_clicButton = Clip("ClicButton", 0.2f);
		am.audio_catchMover = Clip("CatchMover", 0.3f);
		am.audio_clickButton = Clip("ClickButton", 0.2f);
		am.audio_glitchTP = Clip("GlitchTP", 0.8f);
		am.audio_scanDetect = Clip("ScanDetect", 1);
		am.audio_catchTreasure = Clip("CatchTreasure", 1.5f);
		am.audio_catchPanel = Clip("CatchPanel", 0.3f);
		am.audio_correctCombo = Clip("CorrectCombo", 1);
		am.audio_nodeOn = Clip("NodeOn", 0.4f);
		am.audio_nodeOut = Clip("NodeOut", 0.4f);
		am.audio_FISHBONES = Clip("FISHBONES", 3);
		GameObject sound = Obj("Sound");
		Add<AudioSource>(sound).playOnAwake = false;
		Add<MySound>(sound);
		am.prefabSound = Prefab(sound);
		foreach (System.Reflection.FieldInfo f in typeof(AudioManager).GetFields())
			if (f.FieldType == typeof(AudioSource)) f.SetValue(am, Source(audio, f.Name));
		// These come from BuildFinal; if it hasn't run they are still null.
		am.musicVolumeSlider = musicVolumeSlider;
		am.soundsVolumeSlider = soundsVolumeSlider;

		GameObject save = Obj("SaveLoadManager");
		SaveLoadManager slm = Add<SaveLoadManager>(save);
		slm.doLoad = true;
		slm.panels = panels;
		// ToArray takes a copy: controls registered later are not in it.
		slm.listCustomInterfaces = interfaces.ToArray();
		slm.theCustomMenu = customMenu;
		// FindObjectOfType returns null when no BalisesSaveManager exists yet, so one must already
		// be in the scene.
		slm.theBalisesSaveManager = Object.FindObjectOfType<BalisesSaveManager>();
		CheckVersion version = Add<CheckVersion>(Obj("CheckVersion"));
		version.currentVersion = "1.0";
		version.saveLoad = slm;
	}
}
