/*
 * Drives the game through its input commands to check tags placed on the map, saved setting
 * presets, debug sliders and the save-and-quit path. Each test starts a ready game and acts with
 * keys, clicks, drags, typed text and waits. It then reads singletons such as BalisesManager,
 * BalisesSaveManager and World, or the stored PlayerPrefs. SaveAndQuit is the shared step that
 * writes progress, and Relaunch is then used to check what comes back. Float checks go through
 * Near, because values set by dragging a handle are not exact.
 */
using System.Linq;
using UnityEngine;
using System.Globalization;
using Xunit;

public class TagsAndPresetsTests
{
	/// <summary>
	/// Passes when the values are within an absolute tolerance and reports both on failure; e.g.
	/// expected 0.5 and actual 0.5015 pass at the default 0.002.
	/// </summary>
	static void Near(float expected, float actual, float tolerance = 0.002f) =>
		Assert.True(Mathf.Abs(expected - actual) <= tolerance, $"expected {expected}, got {actual}");

	/// <summary>
	/// The vector form uses Euclidean distance, so the tolerance bounds the whole offset rather
	/// than each axis on its own.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.002f) =>
		Assert.True(Vector3.Distance(expected, actual) <= tolerance, $"expected {expected}, got {actual}");

	/// <summary>Saves the way the game does: the escape menu's quit button, twice.</summary>
	static void SaveAndQuit(Game game)
	{
		// The frames let the escape menu open before its button is clicked; the quit flag is
		// checked only after the second click.
		game.Do("key Escape", "frames 2");
		game.Click("ButtonQuit");
		game.Click("ButtonQuit");
		Assert.True(game.player.quit);
	}

	[Fact]
	public void SpaceMakesATagWhichIsTitledListedIndicatedAndDeleted()
	{
		using Game game = Game.Ready();
		BalisesManager tags = BalisesManager.Instance;
		// Moves the view away from its start, and the assert below makes sure the show position is
		// no longer zero before tags are tested.
		game.Drag("StickNavigation", 40, 60, 30);
		game.Do("wait 1");
		Assert.NotEqual(Vector2.zero, World.Instance.showPositionInWorld);

		// A Space followed straight by Return must leave no tag behind, neither in the manager's
		// list nor as any Balise object in the scene.
		game.Do("key Space", "frames 2", "key Return", "frames 2");
		Assert.False(tags.inEditTagMode);
		Assert.Empty(tags.balises);
		Assert.DoesNotContain(Engine.Objects(), g => g.GetComponent<Balise>() != null);

		// A second Space enters edit mode, shows the TagEdit panel and creates exactly one tag at
		// the pointer's world position.
		game.Do("key Space", "frames 2");
		Assert.True(tags.inEditTagMode);
		Assert.True(Player.Object("TagEdit").activeInHierarchy);
		Balise tag = Assert.Single(tags.balises);
		Near(World.Instance.posPoint, tag.transform.position, 0.01f);
		// The expected texture position is the negated view position wrapped into [0,1); e.g. a
		// view at (0.2, -0.3) gives (0.8, 0.3).
		Vector2 centre = new Vector2(MyHelper.Modulo(-World.Instance.showPositionInWorld.x, 1), MyHelper.Modulo(-World.Instance.showPositionInWorld.y, 1));
		Near(centre.x, tag.GetPosOnTexture().x);
		Near(centre.y, tag.GetPosOnTexture().y);

		// Return in the title field moves focus to the description field instead of leaving edit
		// mode.
		game.Do("type InputTagTitle Old mill", "key Return", "frames 2");
		Assert.True(tags.inputDescription.isFocused);
		game.Do("type InputTagDescription By the river", "click ButtonExitEditTag", "frames 2");
		Assert.False(tags.inEditTagMode);
		Assert.False(Player.Object("TagEdit").activeInHierarchy);
		// Leaving edit mode keeps the same tag object, now holding both texts, and the title label
		// shows the title.
		Assert.Same(tag, Assert.Single(tags.balises));
		Assert.Equal(("Old mill", "By the river"), (tag.myTitle, tag.myDescription));
		Assert.Contains("TagTitleText: \"Old mill\"", game.Do("screen TagTitleText"));

		game.Do("click ButtonShowTagsList", "frames 2");
		Assert.True(Player.Object("TagsList").activeInHierarchy);
		Assert.Contains("\"Old mill\"", game.Do("screen ToggleTag"));
		// Toggling the list entry points the indicator at this tag, enables its mesh and places it
		// on the tag.
		game.Do("toggle ToggleTag(Clone)", "frames 2");
		Assert.Same(tag, BaliseIndicator.Instance.myBalise);
		Assert.True(BaliseIndicator.Instance.myMesh.GetComponent<Renderer>().enabled);
		Near(tag.transform.position, BaliseIndicator.Instance.transform.position);
		game.Do("click ButtonShowTagsList", "frames 2");
		Assert.False(Player.Object("TagsList").activeInHierarchy);

		// With the view unchanged, Space selects the existing tag as current instead of adding
		// another.
		game.Do("key Space", "frames 2");
		Assert.Same(tag, tags.currentBalise);
		game.Do("click ButtonDeleteTag", "frames 2");
		Assert.False(tags.inEditTagMode);
		Assert.Empty(tags.balises);
		// Unity's overloaded == reports a destroyed object as null even though the C# reference is
		// still held.
		Assert.True(tag == null);
		Assert.False(BaliseIndicator.Instance.myMesh.GetComponent<Renderer>().enabled);
	}

	[Fact]
	public void AddStoresTheSettingsGoAppliesThemWithTheGlitchDeleteRemovesIt()
	{
		using Game game = Game.Ready();
		BalisesSaveManager presets = BalisesSaveManager.Instance;
		// Adding a preset records the current slider values; zoom is expected at 1 because the
		// view has not been zoomed yet.
		game.Click("TabNotes");
		game.Drag("SliderFreq1", 0, 40);
		float freq1 = World.Instance.sliderFreq1.progress;
		game.Do("type InputPresetName Dunes");
		game.Click("ButtonAddPreset");
		BaliseSave preset = Assert.Single(presets.listBalises).GetComponent<BaliseSave>();
		Assert.Equal("Dunes", preset.title.text);
		Near(freq1, preset.myValues.freq1);
		Near(1, preset.myValues.zoom);

		// Zoom and frequency are changed so that PresetGo has values to restore.
		game.Drag("SliderZoom", 0, -200);
		game.Drag("SliderFreq1", 0, -80);
		Assert.True(World.Instance.mySliderZoom.progress < 0.5f);
		// Going to a preset starts a glitch transition: the glitch slider rises, the effect
		// material gets a non-zero _ForceGlitch2 on the next frame and a GlitchTP sound is listed.
		// After a second the saved values are back and the glitch is cleared.
		game.Click("PresetGo");
		Assert.True(CameraUIEffect.Instance.sliderGlitch > 0);
		game.Do("frames 1");
		Assert.NotEqual(0f, CameraUIEffect.Instance.myMatEffect.GetFloat("_ForceGlitch2"));
		Assert.Contains("sound GlitchTP", game.Do("screen sound"));
		game.Do("wait 1");
		Assert.Equal(0f, CameraUIEffect.Instance.myMatEffect.GetFloat("_ForceGlitch2"));
		Near(1, World.Instance.mySliderZoom.progress);
		Near(freq1, World.Instance.sliderFreq1.progress);
		Assert.Equal(0, CameraUIEffect.Instance.sliderGlitch);

		// A preset named FISHBONES lists a sound of that name when added.
		game.Do("type InputPresetName FISHBONES");
		game.Click("ButtonAddPreset");
		Assert.Equal(2, presets.listBalises.Count);
		Assert.Contains("sound FISHBONES", game.Do("screen sound"));

		game.Do("wait 5.5");
		// PresetDelete removes the first preset, Dunes, leaving FISHBONES as the single entry.
		// After that its sound is no longer listed, and Go on it lists the sound again.
		game.Click("PresetDelete");
		Assert.Equal("FISHBONES", Assert.Single(presets.listBalises).GetComponent<BaliseSave>().title.text);
		Assert.True(preset == null);
		Assert.DoesNotContain("sound FISHBONES", game.Do("screen sound"));
		game.Click("PresetGo");
		Assert.Contains("sound FISHBONES", game.Do("screen sound"));
	}

	[Fact]
	public void DebugSlidersAndTogglesWriteTheTerrainMaterials()
	{
		using Game game = Game.Ready();
		// Each debug slider and toggle is checked against the material property it writes. The
		// ColorRamp value 12.75 is expected to show up as a ramp texture offset of 0.25 on the
		// terrain material.
		SlidersManager sm = Game.Get<SlidersManager>("SlidersManager");
		game.Do("slide DebugLerpPerlin2 0.7", "slide DebugBaseWaves 0.6", "slide DebugFreq2 0.3");
		Near(0.7f, sm.matTopography.GetFloat("_LerpPerlin2"));
		Near(0.6f, sm.matWavesValue.GetFloat("_BaseWaves"));
		Near(0.3f, sm.matFreqValue.GetFloat("_Freq2"));
		game.Do("slide DebugFreq3 0.2", "slide DebugHeightsValue 0.8", "slide DebugStrengthSwirls 0.4", "slide DebugColorRamp 12.75",
			"slide DebugZoom 0.1", "toggle DebugUseTexturesHeights", "toggle DebugUseTexturesBaseWaves", "toggle DebugInvertRamp", "frames 2");
		Near(0.2f, sm.matFreqValue.GetFloat("_Freq3"));
		Near(0.8f, sm.matHeightsValue.GetFloat("_HeightsValue"));
		Near(0.4f, sm.matSwirlsValue.GetFloat("_SwirlStrength"));
		Near(0.25f, Game.Mat("Terrain").GetTextureOffset("_RampColors").y);
		Near(0.1f, World.Instance.zoomWorld);
		Assert.Equal(1, sm.matHeightsValue.GetInt("_UseTextureHeight"));
		// Turning on textured heights swaps which debug pack is shown, and turning on textured
		// base waves makes the base waves slider non-interactable.
		Assert.True(Player.Object("DebugPackLerpHeights").activeInHierarchy);
		Assert.False(Player.Object("DebugPackHeights").activeInHierarchy);
		Assert.Equal(1, sm.matWavesValue.GetInt("_UseTextureBaseWaves"));
		Assert.False(sm.sliderBaseWaves.interactable);
		Assert.Equal(1, Game.Mat("Terrain").GetInt("_InvertRamp"));
	}

	[Fact]
	public void ProgressSavedFromTheEscapeMenuComesBackOnTheNextLaunch()
	{
		// Under a culture that writes decimals with a comma, and a preset name with a comma.
		CultureInfo culture = CultureInfo.CurrentCulture;
		// The clone is needed because InvariantCulture's own NumberFormat is read-only; the
		// original culture is restored in finally so later tests run under it.
		CultureInfo.CurrentCulture = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator = ",";
		try
		{
			using Game game = Game.Ready("s\tversion\t1.0", "s\tStateTreasures0\t0,1,0,0", "s\tStateTreasures1\t1,1,1,1");
			game.Click("ToggleScan2");
			// The right button held on the panel holder and moved to (900, 500) moves the panel;
			// its new place is compared after the relaunch.
			game.Do("point PanelOutilScreenHolder", "frames 1", "down 1", "frames 1", "mouse 900 500", "frames 10", "up 1", "frames 1");
			game.Drag("SliderFreq1", 0, 50);
			game.Drag("StickNavigation", -50, 30, 30);
			game.Click("FinalLocker1");
			game.Click("ButtonTrio1");
			game.Do("wait 2.5", "mouse 640 400", "down 0", "frames 1", "up 0", "wait 2.5");
			game.Click("TabNotes");
			game.Do("type InputPresetName Cliffs, north");
			game.Click("ButtonAddPreset");
			game.Click("TabAltMap");
			Vector3 panel = Player.Object("PanelOutilScreen").transform.position;
			float freq1 = World.Instance.sliderFreq1.progress;
			Vector2 pos = World.Instance.showNormPosInWorld;
			// Values read before quitting are the reference for the relaunch, and the next assert
			// makes sure each one actually changed from its start.
			string code = BalisesSaveManager.Instance.listBalises[0].GetComponent<BaliseSave>().GetCode();
			Assert.True(panel.x < 5 && freq1 > 0.6f && pos != Vector2.zero);
			SaveAndQuit(game);

			game.Relaunch();
			// Only A1 stays found, so only TreasureA1 is missing from the scene.
			Assert.Equal(new[] { false, true, false, false }, TreasuresManager.Instance.statesTreasuresA);
			Assert.Equal(new[] { "TreasureA0", "TreasureA2", "TreasureA3" }, World.Instance.listTreasuresA.Select(t => t.name));
			// The first three state codes of toggle group 0 must come back as they were.
			Assert.Equal(new[] { "100", "100", "101" }, CustomMenu.Instance.toggleGroups[0].myToggles.Take(3).Select(t => t.GetStateCode()));
			Near(panel, Player.Object("PanelOutilScreen").transform.position, 0.02f);
			Near(freq1, World.Instance.sliderFreq1.progress);
			Near(pos.x, World.Instance.showNormPosInWorld.x);
			Near(pos.y, World.Instance.showNormPosInWorld.y);
			Assert.Equal(1, CustomMenu.Instance.currentIndexOnglet);
			Assert.True(FinalPanel.Instance.lockers[1].activator.currentState);
			// The preset's code, and its title containing a comma, must survive saving under the
			// comma decimal separator.
			BaliseSave preset = Assert.Single(BalisesSaveManager.Instance.listBalises).GetComponent<BaliseSave>();
			Assert.Equal(code, preset.GetCode());
			Assert.Equal("Cliffs, north", preset.title.text);
			Assert.Equal(1, Game.Mat("ButtonTrio1").GetInt("_DrawCircle"));
			Assert.Equal(0, Game.Mat("ButtonTrio0").GetInt("_DrawCircle"));
		}
		finally { CultureInfo.CurrentCulture = culture; }
	}

	/// <summary>
	/// A preset code of 27 comma-separated fields; the test treats index 19 as the title and every
	/// other field as a float.
	/// </summary>
	const string Reef = "0.11,0.22,0.33,0.44,0.55,0.66,0.77,0.88,0.12,0.23,0.34,0.45,0.56,0.67,2,1,0,0,0,Reef,-1,1,1,0,-1,1,1";

	[Fact]
	public void PresetCodeRoundTripsEveryFieldThroughLoadGoAddAndSave()
	{
		using Game game = Game.Ready("s\tversion\t1.0", "s\tcodeBalises\t" + Reef);
		var list = BalisesSaveManager.Instance.listBalises;
		Assert.Equal(Reef, Assert.Single(list).GetComponent<BaliseSave>().GetCode());
		game.Click("TabNotes");
		game.Click("PresetGo");
		game.Do("wait 1", "type InputPresetName Copy");
		game.Click("ButtonAddPreset");
		string copy = list[1].GetComponent<BaliseSave>().GetCode();
		// Every field except the title is compared as a number within 0.001 rather than as text,
		// because Go followed by Add passes the values through the controls.
		string[] a = Reef.Split(','), b = copy.Split(',');
		Assert.Equal(27, b.Length);
		for (int i = 0; i < 27; i++)
			if (i != 19) Near(float.Parse(a[i], CultureInfo.InvariantCulture), float.Parse(b[i], CultureInfo.InvariantCulture), 0.001f);
		Assert.Equal("Copy", b[19]);
		SaveAndQuit(game);
		// The saved codes are joined with a semicolon in list order.
		Assert.Equal(Reef + ";" + copy, PlayerPrefs.GetString("codeBalises"));
	}

	[Fact]
	public void SavedTreasureListsAreFittedToTheSceneAndToggleCodesRoundTripWithoutLosingFoundToggles()
	{
		using Game game = Game.Ready("s\tversion\t1.0", "s\tStateTreasures0\t1", "s\tStateTreasures1\t0,0,0,1,1,1",
			"s\tStateTreasures2\tx,1", "s\tStateToggles2\t101,000");
		// Each list is fitted to four entries: the short one is padded with false, the long one
		// cut, and the unreadable entry reads as false.
		Assert.Equal(new[] { true, false, false, false }, TreasuresManager.Instance.statesTreasuresA);
		Assert.Equal(new[] { false, false, false, true }, TreasuresManager.Instance.statesTreasuresB);
		Assert.Equal(new[] { false, true, false, false }, TreasuresManager.Instance.statesTreasuresC);
		// With B3 found, only B0 to B2 remain in the scene.
		Assert.Equal(new[] { "TreasureB0", "TreasureB1", "TreasureB2" }, World.Instance.listTreasuresB.Select(t => t.name));
		var osc = CustomMenu.Instance.toggleGroups[2].myToggles;
		// The second toggle's saved 000 comes back as 100 and is marked found, so a saved code
		// does not undo a found toggle; the first keeps its saved 101.
		Assert.Equal(new[] { "101", "100", "010", "010" }, osc.Select(t => t.GetStateCode()));
		Assert.True(osc[1].alreadyFound && osc[0].isActive);
		SaveAndQuit(game);
		// Saving writes the fitted four-entry lists and all four toggle codes.
		Assert.Equal("1,0,0,0", PlayerPrefs.GetString("StateTreasures0"));
		Assert.Equal("0,0,0,1", PlayerPrefs.GetString("StateTreasures1"));
		Assert.Equal("0,1,0,0", PlayerPrefs.GetString("StateTreasures2"));
		Assert.Equal("101,100,010,010", PlayerPrefs.GetString("StateToggles2"));
	}
}
