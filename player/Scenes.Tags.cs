/*
 * Builds MainScene's tag editing, the menu's notes presets and a debug sliders panel in code,
 * wiring each manager's fields and listeners the way scene data would. BuildTags makes the tag and
 * list-item prefabs and the BalisesManager that uses them, then calls BuildPresets and
 * BuildDebugSliders. BuildPresets reads static fields such as panels, customMenu, interfaceCam and
 * the menu scroll and arrows, so these must be set before it runs. The prefabs made here are
 * templates that other code instantiates.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// MainScene's notes: the tags on the terrain (their edit fields, list and indicator), the presets
/// of the menu's notes tab, the debug sliders panel and the sharing menu's button.
/// </summary>
public static partial class Scenes
{
	static void BuildTags()
	{
		GameObject canvas = UI("TagsCanvas", null);
		Add<Canvas>(canvas);

		// The sharing menu: only its open button, hidden while a tag is edited.
		ConnectTwitter twitter = Add<ConnectTwitter>(Obj("ConnectTwitter"));
		twitter.buttonOpenMenu = UI("ButtonOpenShareMenu", canvas);
		Add<Image>(twitter.buttonOpenMenu);
		UIText("ButtonOpenShareMenuText", twitter.buttonOpenMenu, "Share");

		// The tag prefab: a marker drawn by its line; its title floats in an object of its own.
		GameObject title = Obj("TagTitle");
		Caption("TagTitleText", title, "").gameObject.tag = "titre";
		// Scaled to 0.1, so everything in the tag prefab is drawn at a tenth of its local size.
		GameObject tag = Obj("Tag", null, 0, 0, 0, 0.1f);
		Add<LineRenderer>(tag).sharedMaterial = Mat("Tag");
		Balise balise = Add<Balise>(tag);
		balise.isDebug = false;
		balise.myTitle = balise.myFinalTitle = balise.myDescription = "";
		// The title is a separate template, not a child, so the tag prefab itself carries no title
		// text.
		balise.prefabTitle = Prefab(title);
		balise.listRandomDescriptions = new[] { "Somewhere", "Over there", "A place" };
		balise.titleColor = Color.white;

		// The tags: edit fields shown while a tag is edited, the list of tags and its button.
		BalisesManager tags = Add<BalisesManager>(Obj("BalisesManager"));
		tags.prefabBalise = Prefab(tag);
		tags.baliseElements = UI("TagEdit", canvas);
		tags.inputTitle = UIInput("InputTagTitle", tags.baliseElements);
		tags.inputTitle.onValueChanged.AddListener(tags.UpdateTitle);
		tags.inputDescription = UIInput("InputTagDescription", tags.baliseElements);
		tags.inputDescription.onValueChanged.AddListener(tags.UpdateDescription);
		tags.coordinatesField = UIText("TagCoordinates", tags.baliseElements);
		// UIButton labels each button with its object name, so the visible label is overwritten
		// here, as it is for the other buttons below.
		UIButton("ButtonExitEditTag", tags.baliseElements, tags.ExitEditTagMode).GetComponentInChildren<Text>().text = "OK";
		UIButton("ButtonDeleteTag", tags.baliseElements, tags.DeleteTag).GetComponentInChildren<Text>().text = "Delete";
		tags.messageShowTagsList = UIButton("ButtonShowTagsList", canvas, tags.InvertShowTagList);
		tags.messageShowTagsList.GetComponentInChildren<Text>().text = "Show tags list";
		GameObject list = UI("TagsList", canvas);
		tags.listBalisesToggleGroup = Add<ToggleGroup>(list);
		// allowSwitchOff lets every toggle in the list be off at once, so the list can show with
		// no tag picked.
		tags.listBalisesToggleGroup.allowSwitchOff = true;
		// The cast holds because UI creates every object with a RectTransform.
		tags.contentListBalises = (RectTransform)UI("TagsListContent", list).transform;
		UIButton("ButtonHideTagsList", list, () => tags.ShowListBalises(false)).GetComponentInChildren<Text>().text = "Hide";
		// The list starts inactive, together with its content and its Hide button.
		list.SetActive(false);
		// UIToggle adds a listener only when one is given, so with null the prefab toggle starts
		// off with no handler.
		Toggle item = UIToggle("ToggleTag", null, false, null);
		Add<ToggleBalise>(item.gameObject).myToggle = item;
		tags.prefabToggleBalise = Prefab(item.gameObject);

		// The indicator: it stands on the tag toggled in the list.
		BaliseIndicator indicator = Add<BaliseIndicator>(Obj("TagIndicator"));
		indicator.myMesh = Shape("TagIndicatorMesh", indicator.gameObject, 0, 0.5f, 0, 0.2f);

		BuildPresets();
		BuildDebugSliders();
	}

	/// <summary>
	/// The presets: the notes group of the menu (tab 3) in the list area of the menu panel. Rows sit
	/// at x -3.71, y -1.2 - 1.2 i in the group's units (CustomToggleGroup, BalisesSaveManager).
	/// </summary>
	static void BuildPresets()
	{
		GameObject menu = panels[2];
		// Scaled to 0.25, so the 1.2-unit row spacing noted above comes to 0.3 in the menu panel's
		// units.
		GameObject notes = Obj("ToggleGroupNotes", menu, 0.2f, 0.85f, -0.6f, 0.25f);
		BalisesSaveManager presets = Add<BalisesSaveManager>(notes);
		CustomToggleGroup group = Add<CustomToggleGroup>(notes);
		group.myCam = interfaceCam;
		group.layerKnobs = Knobs;
		group.myBaliseSaveManager = presets;
		// The group and the save manager each hold the other, so both links are set here.
		presets.myToggleGroup = group;
		group.myScroll = menuScroll;
		group.arrowUp = menuArrowUp;
		group.arrowDown = menuArrowDown;
		// Placed at the notes tab's x plus 0.11; its renderer is switched off, so the symbol
		// starts hidden.
		group.mySymbolNew = Shape("ToggleGroupNotesSymbolNew", menu, tabX[3] + 0.11f, 1.04f, -0.15f, 0.05f);
		group.mySymbolNew.GetComponent<Renderer>().enabled = false;
		// Slot 3 is the notes tab that CustomMenu switches along with groups 0 to 2.
		customMenu.toggleGroups[3] = group;

		// The preset prefab: its name and its go and delete buttons.
		GameObject row = Obj("Preset");
		// Set before the buttons are made: Obj copies the parent's layer at creation, so the Box
		// buttons from PresetButton land on layer 8, which the Knobs mask lets raycasts hit.
		row.layer = Interface;
		BaliseSave save = Add<BaliseSave>(row);
		save.myValues = new BalisesSaveManager.BaliseValues { myName = "" };
		save.title = UIText("PresetTitle", row);
		// UIText puts the title on the uGUI layer 5, so it is moved to layer 8 like the rest of
		// the row.
		save.title.gameObject.layer = Interface;
		save.title.transform.localPosition = new Vector3(0.3f, 0, 0);
		save.buttonGo = PresetButton("PresetGo", row, 1.4f, 0.7f, "Go");
		save.buttonDelete = PresetButton("PresetDelete", row, 2.15f, 0.6f, "X");
		// Saved presets are instantiated from this row, and each copy gets its own BaliseSave.
		presets.prefabBaliseSave = Prefab(row);

		presets.addButton = PushButton("ButtonAddPreset", notes, -2.8f, -7.2f, "Add", 2, 0.5f);
		// The preset name field gets its own top-level canvas, apart from the menu panel.
		GameObject field = UI("PresetNameCanvas", null);
		Add<Canvas>(field);
		presets.inputFieldTitle = UIInput("InputPresetName", field);
		// titleNewBalise and the field's textComponent are one Text object.
		presets.titleNewBalise = presets.inputFieldTitle.textComponent;
		// An existing PanelOpacity on the menu panel is reused; one is added only if none is
		// found.
		presets.panelOpa = menu.GetComponent<PanelOpacity>() ?? Add<PanelOpacity>(menu);
		// The glitch curve rises from 0 at time 0 to 1 at 0.5, then ends at 0.5 at time 1.
		presets.curveGlitch = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0.5f));
		presets.currentValues = new BalisesSaveManager.BaliseValues { myName = "" };
		// Both value sets start with an empty name rather than null.
		presets.nextValues = new BalisesSaveManager.BaliseValues { myName = "" };
	}

	/// <summary>A button of the preset prefab: not a saved control, so not in the interfaces list.</summary>
	static CustomButtonClick PresetButton(string name, GameObject row, float x, float w, string label)
	{
		// Box adds the collider that CustomButtonClick's raycast must hit; w sets the width along
		// x, and the height is fixed at 0.8.
		GameObject g = Box(name, row, x, 0, -0.1f, w, 0.8f);
		UIText(name + "Text", g, label).gameObject.layer = Interface;
		CustomButtonClick b = Add<CustomButtonClick>(g);
		b.myCam = interfaceCam;
		// CustomButtonClick's click and hover raycasts use this camera and the Knobs mask, so both
		// must be set for the button to react.
		b.layerKnobs = Knobs;
		return b;
	}

	/// <summary>The debug sliders panel: uGUI sliders and toggles writing the terrain materials.</summary>
	static void BuildDebugSliders()
	{
		GameObject canvas = UI("DebugSlidersCanvas", null);
		Add<Canvas>(canvas);
		SlidersManager sm = Add<SlidersManager>(Obj("SlidersManager"));
		sm.matTopography = matTopography;
		sm.matFinalLandscape = matFinalLandscape;
		sm.matHeightsValue = matGlobalRelief;
		sm.matSwirlsValue = matSwirlsValues;
		sm.matWavesValue = matWavesValues;
		sm.matFreqValue = matFreqsValues;
		// oscillo is read from world here, so world.oscilloModel must already exist when this
		// runs.
		sm.oscillo = world.oscilloModel.oscilloModel;

		// Each slider starts at its minimum. UISlider sets the value before it adds the listener,
		// so building the panel calls no Modify method.
		Slider S(string name, GameObject parent, float min, float max, UnityEngine.Events.UnityAction<float> f) => UISlider("Debug" + name, parent, min, max, min, f);
		// Toggles start off and sit directly on the canvas, not in a pack; as with sliders,
		// setting the start state calls no handler.
		Toggle T(string name, UnityEngine.Events.UnityAction<bool> f) => UIToggle("Debug" + name, canvas, false, f);

		sm.sliderLerpPerlin1 = S("LerpPerlin1", canvas, 0, 1, sm.ModifyLerpPerlin1);
		sm.sliderLerpPerlin2 = S("LerpPerlin2", canvas, 0, 1, sm.ModifyLerpPerlin2);
		sm.sliderLerpPerlinTransition = S("LerpPerlinTransition", canvas, 0, 1, sm.ModifyLerpPerlinTransition);

		// Sliders that belong together are parented to a pack object, which SlidersManager keeps.
		sm.packFreqs = UI("DebugPackFreqs", canvas);
		sm.sliderFreq1 = S("Freq1", sm.packFreqs, 0, 1, sm.ModifyFreq1);
		sm.sliderFreq2 = S("Freq2", sm.packFreqs, 0, 1, sm.ModifyFreq2);
		sm.sliderFreq3 = S("Freq3", sm.packFreqs, 0, 1, sm.ModifyFreq3);
		sm.packTexturesLerpFreqs = UI("DebugPackLerpFreqs", canvas);
		sm.sliderLerpFreq1 = S("LerpFreq1", sm.packTexturesLerpFreqs, 0, 1, sm.ModifyLerpFreq1);
		sm.sliderLerpFreq2 = S("LerpFreq2", sm.packTexturesLerpFreqs, 0, 1, sm.ModifyLerpFreq2);
		sm.sliderLerpFreqTransition = S("LerpFreqTransition", sm.packTexturesLerpFreqs, 0, 1, sm.ModifyLerpFreqTransition);
		sm.toggleUseTexturesFreqs = T("UseTexturesFreqs", sm.ModifyUseFreqTextures);
		sm.toggleUseTexturesTransitionFreqs = T("UseTexturesTransitionFreqs", sm.ModifyUseFreqTransitionTextures);

		sm.packHeights = UI("DebugPackHeights", canvas);
		sm.sliderHeightValue = S("HeightsValue", sm.packHeights, 0, 1, sm.ModifyHeightsValue);
		sm.packTexturesLerpHeights = UI("DebugPackLerpHeights", canvas);
		sm.sliderLerpHeights1 = S("LerpHeights1", sm.packTexturesLerpHeights, 0, 1, sm.ModifyLerpHeights1);
		sm.sliderLerpHeights2 = S("LerpHeights2", sm.packTexturesLerpHeights, 0, 1, sm.ModifyLerpHeights2);
		sm.sliderLerpHeightsTransition = S("LerpHeightsTransition", sm.packTexturesLerpHeights, 0, 1, sm.ModifyLerpHeightsTransition);
		sm.toggleUseTexturesHeights = T("UseTexturesHeights", sm.ModifyUseHeightsTextures);
		sm.toggleUseTexturesTransitionHeights = T("UseTexturesTransitionHeights", sm.ModifyUseHeightsTransitionTextures);
		// This slider is not stored on SlidersManager; only its listener links it.
		S("VertexDisplacementStrength", canvas, 0, 2, sm.ModifyVertexDisplacementStrength);

		// Speed runs from -1 to 1, and because sliders start at their minimum, the handle starts
		// at -1.
		sm.sliderSpeedWaves = S("SpeedWaves", canvas, -1, 1, sm.ModifyWavesSpeed);
		sm.sliderNormalToWaves = S("NormalToWaves", canvas, 0, 1, sm.ModifyNormalToWaves);
		sm.sliderBaseWaves = S("BaseWaves", canvas, 0, 1, sm.ModifyBaseWaves);
		sm.packTexturesLerpWaves = UI("DebugPackLerpWaves", canvas);
		sm.sliderLerpWaves1 = S("LerpWaves1", sm.packTexturesLerpWaves, 0, 1, sm.ModifyLerpWaves1);
		sm.sliderLerpWaves2 = S("LerpWaves2", sm.packTexturesLerpWaves, 0, 1, sm.ModifyLerpWaves2);
		sm.sliderLerpWavesTransition = S("LerpWavesTransition", sm.packTexturesLerpWaves, 0, 1, sm.ModifyLerpWavesTransition);
		sm.toggleUseTexturesNormalToWaves = T("UseTexturesNormalToWaves", sm.ModifyUseWavesPresenceTextures);
		sm.toggleUseTexturesBaseWaves = T("UseTexturesBaseWaves", sm.ModifyUseWavesBaseTextures);
		sm.toggleUseTexturesTransitionWaves = T("UseTexturesTransitionWaves", sm.ModifyUseWavesTransitionTextures);

		sm.sliderSpeedSwirls = S("SpeedSwirls", canvas, -1, 1, sm.ModifySwirlsSpeed);
		sm.sliderNormalToSwirls = S("NormalToSwirls", canvas, 0, 1, sm.ModifyNormalToSwirls);
		sm.sliderBaseSwirls = S("BaseSwirls", canvas, 0, 1, sm.ModifyBaseSwirls);
		sm.sliderStrengthSwirls = S("StrengthSwirls", canvas, 0, 1, sm.ModifyStrengthSwirls);
		sm.packTexturesLerpSwirls = UI("DebugPackLerpSwirls", canvas);
		sm.sliderLerpSwirls1 = S("LerpSwirls1", sm.packTexturesLerpSwirls, 0, 1, sm.ModifyLerpSwirls1);
		sm.sliderLerpSwirls2 = S("LerpSwirls2", sm.packTexturesLerpSwirls, 0, 1, sm.ModifyLerpSwirls2);
		sm.sliderLerpSwirlsTransition = S("LerpSwirlsTransition", sm.packTexturesLerpSwirls, 0, 1, sm.ModifyLerpSwirlsTransition);
		sm.toggleUseTexturesNormalToSwirls = T("UseTexturesNormalToSwirls", sm.ModifyUseSwirlsPresenceTextures);
		sm.toggleUseTexturesBaseSwirls = T("UseTexturesBaseSwirls", sm.ModifyUseSwirlsBaseTextures);
		sm.toggleUseTexturesStrengthSwirls = T("UseTexturesStrengthSwirls", sm.ModifyUseSwirlsStrenghtTexture);
		sm.toggleUseTexturesTransitionSwirls = T("UseTexturesTransitionSwirls", sm.ModifyUseSwirlsTransitionTextures);

		// Zoom is the one slider that does not start at its minimum: it runs from 0.025 to 0.25
		// and starts at 0.25.
		sm.sliderZoom = UISlider("DebugZoom", canvas, 0.025f, 0.25f, 0.25f, sm.ModifZoom);
		// The ramp slider spans 0 to 51 and starts at 0.
		sm.sliderColorRamp = S("ColorRamp", canvas, 0, 51, sm.ModifyRampColor);
		sm.toggleUseSecretAreaRamp = T("UseSecretAreaRamp", sm.ModifyUseSecretAreaRamp);
		sm.toggleInvertRamp = T("InvertRamp", sm.ModifyInvertRamp);
		sm.toggleNegativeRamp = T("NegativeRamp", sm.ModifyNegativeRamp);
	}
}
