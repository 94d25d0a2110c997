/*
 * Drives the game end to end through Game, which writes the given tab-separated "type key value"
 * prefs lines, then sends pointer, button, key and wait commands. Each test then checks the
 * objects, materials, audio sources and prefs the player leaves behind. The shared lines are
 * Version alone, AllCaught with all four treasure groups caught, and LongScanList with fourteen
 * scan entries. Shown and Message read what the user would see: a renderer's state and the message
 * panel's text. Each Game's Dispose asserts that Engine.errors is empty, so any engine error fails
 * the test that raised it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	const string Version = "s\tversion\t1.0";
	/// <summary>
	/// Five prefs lines: StateTreasures0 to StateTreasures3, each at 1,1,1,1, then the version. A
	/// caller that appends another StateTreasures line overrides one of them, because LoadFile
	/// keeps the last value it reads for a key.
	/// </summary>
	static readonly string[] AllCaught = Enumerable.Range(0, 4).Select(n => $"s\tStateTreasures{n}\t1,1,1,1").Append(Version).ToArray();
	/// <summary>
	/// Fourteen scan entries in one StateToggles0 value: 101 for the first, then 100 thirteen
	/// times.
	/// </summary>
	static readonly string LongScanList = "s\tStateToggles0\t101" + string.Concat(Enumerable.Repeat(",100", 13));

	/// <summary>
	/// Visibility as the player sees it: whether the named object's renderer is enabled, not
	/// whether the object is active.
	/// </summary>
	static bool Shown(string name) => Player.Object(name).GetComponent<Renderer>().enabled;

	static string Message => TextDisplayer.Instance.myText.text;

	/// <summary>Takes an object with the left button and holds it moved by (dx, dy) for the given time.</summary>
	static void Hold(Game game, string name, float dx, float dy, float seconds)
	{
		// The button is still down when this returns, so the caller must send "up 0" itself or
		// keep holding on purpose.
		game.Do("point " + name, "frames 1", "down 0", "frames 1");
		Vector3 m = Input.mousePosition;
		game.Do(System.FormattableString.Invariant($"mouse {m.x + dx} {m.y + dy}"), System.FormattableString.Invariant($"wait {seconds}"));
	}

	/// <summary>
	/// A full left click at a fixed screen point, not on a named object, used to dismiss what is
	/// open.
	/// </summary>
	static void ClickAway(Game game) => game.Do("mouse 640 250", "frames 1", "down 0", "frames 1", "up 0", "frames 1");

	static void Escape(Game game) => game.Do("key Escape", "frames 2");

	[Fact]
	public void TabsSwitchAndAFoundToggleShowsItsModelAndMessage()
	{
		// Found but not active: hovering and clicking it works while no entry is active.
		using Game game = Game.Ready(Version, "s\tStateToggles0\t100");
		Assert.Equal(-1, World.Instance.scanModel.indexModel);
		game.Click("ToggleScan0");
		Assert.Equal(5, World.Instance.scanModel.indexModel);
		Assert.Equal("Scan message 0", Message);
		// Switching tab hides the scan entries and sets the scan model back to -1, while the
		// AltMap tab shows its own first model and message.
		game.Click("TabAltMap");
		Assert.Equal(1, CustomMenu.Instance.currentIndexOnglet);
		Assert.False(Shown("ToggleScan0"));
		Assert.Equal(-1, World.Instance.scanModel.indexModel);
		Assert.True(Shown("AltMapModelBackground"));
		Assert.Equal(0.3f, World.Instance.altMapModel.modelPosX);
		Assert.Equal("AltMap message 0", Message);
		game.Click("TabOscillo");
		Assert.False(Shown("AltMapModelBackground"));
		Assert.Equal(5, World.Instance.oscilloModel.modelOscillo);
		Assert.Equal(1, Game.Mat("OscilloModel").GetInt("_IsOn"));
		Assert.Equal("Oscillo message 0", Message);
	}

	[Fact]
	public void NewMarksClearWhenSeenAndEmptyMarkShowsWhenNothingIsLeft()
	{
		// TreasureA0, found with ToggleAltMap0, is caught.
		using Game game = Game.Ready(Version, "s\tStateTreasures0\t1,0,0,0");
		// Entry 0 leads to the caught TreasureA0, so it shows the Empty mark. Entry 1 is unseen
		// and marked New, and so is the AltMap group symbol, but not the Notes symbol.
		game.Click("TabAltMap");
		Assert.True(Shown("ToggleAltMap0Empty"));
		Assert.True(Shown("ToggleAltMap1New"));
		Assert.True(Shown("ToggleGroupAltMapSymbolNew"));
		Assert.False(Shown("ToggleGroupNotesSymbolNew"));
		game.Click("ToggleAltMap1");
		Assert.False(Shown("ToggleAltMap1New"));
		Assert.False(Shown("ToggleAltMap1Empty"));
		Assert.False(Shown("ToggleGroupAltMapSymbolNew"));
		Assert.Equal("AltMap message 1", Message);
	}

	[Fact]
	public void MenuStickScrollsALongListStopsAtBothEndsAndShortListsDontScroll()
	{
		using Game game = Game.Ready(Version, LongScanList);
		CustomToggleGroup group = CustomMenu.Instance.toggleGroups[0];
		// The stick is held 60 pixels below where it was taken for one second. The list has moved
		// part of the way, the first entry sits at its rest place of -1.2 plus decalY, and both
		// arrows show.
		Hold(game, "StickMenu", 0, -60, 1);
		Assert.InRange(group.decalY, 1f, 10f);
		Assert.Equal(-1.2f + group.decalY, Player.Object("ToggleScan0").transform.localPosition.y, 3);
		Assert.True(Shown("MenuArrowDown"));
		Assert.True(Shown("MenuArrowUp"));
		// Three more seconds reach the end. The offset stops at 14 × 1.2 − 1.2 − 4 × 1.2 = 10.8,
		// which puts entry 13 at −1.2 × 14 + 10.8 = −6.
		game.Do("wait 3");
		Assert.Equal(14 * 1.2f - 1.2f - 4 * 1.2f, group.decalY, 3);
		Assert.Equal(-6f, Player.Object("ToggleScan13").transform.localPosition.y, 3);
		Assert.False(Shown("MenuArrowUp"));
		// With the button still held, the mouse moves to (1100, 700). Four seconds later the list
		// is back at the top and the down arrow hides; only then is the button released.
		game.Do("mouse 1100 700", "wait 4", "up 0", "frames 1");
		Assert.Equal(0, group.decalY);
		Assert.False(Shown("MenuArrowDown"));
		game.Click("TabAltMap");
		Hold(game, "StickMenu", 0, -60, 1);
		game.Do("up 0", "frames 1");
		Assert.Equal(0, CustomMenu.Instance.toggleGroups[1].decalY);
		Assert.False(Shown("MenuArrowUp"));
	}

	[Fact]
	public void FinalPanelLockersSwitchTheirEffectsAndTheFinalButtonShowsTheExplorers()
	{
		using Game game = Game.Ready(AllCaught);
		// After its 0.6 s move, locker 0 gives a view pitched 90° down with the camera at z 0.
		game.Click("FinalLocker0");
		game.Do("wait 0.6");
		Assert.True(World.Instance.specialCamAngle);
		Assert.Equal(90, Scenes.mainCam.transform.eulerAngles.x, 1);
		Assert.Equal(0, Scenes.mainCam.transform.position.z, 2);
		game.Click("FinalLocker1");
		Assert.Equal(1, Game.Mat("Terrain").GetInt("_InvertColors"));
		// The sun's yaw and the scan progress are saved, so locker 2's effect can be measured as a
		// change over the next second.
		float sun = Scenes.mainLight.transform.eulerAngles.y, scan = Shader.GetGlobalFloat("_ProgressMagicScan");
		game.Click("FinalLocker2");
		game.Do("wait 1");
		Assert.Equal(1, Game.Mat("Terrain").GetInt("_MagicScan"));
		// The yaw change is wrapped into [−180, 180) before its size is taken, so a turn across 0°
		// still counts correctly. For example, a change of −290° gives ((−290 % 360) + 540) % 360
		// − 180 = 70.
		Assert.InRange(Mathf.Abs(((Scenes.mainLight.transform.eulerAngles.y - sun) % 360 + 540) % 360 - 180), 65, 75);
		Assert.InRange(Mathf.Abs(Shader.GetGlobalFloat("_ProgressMagicScan") - scan), 0.045f, 0.055f);
		game.Click("FinalLocker3");
		Assert.Equal(1, Scenes.matTopography.GetInt("_UseStrates"));
		Assert.Equal(1.2f, Scenes.mainLight.intensity);
		game.Click("FinalActivator");
		game.Do("wait 1.1");
		Assert.True(FinalPanel.Instance.showExplorers);
		Assert.Equal(1, Game.Mat("Terrain").GetFloat("_FinalScan"));
		// Clicked again after the final scan, locker 0 brings the camera back to a height of 7.
		game.Click("FinalLocker0");
		game.Do("wait 0.6");
		Assert.Equal(7, Scenes.mainCam.transform.position.y, 2);
	}

	[Fact]
	public void FinalActivatorAndALockerStayLockedUntilAllFourOfTheirTreasuresAreCaught()
	{
		using Game game = Game.Ready(AllCaught.Append("s\tStateTreasures3\t1,1,1,0").ToArray());
		// The appended StateTreasures3 line, 1,1,1,0, wins over the one in AllCaught and leaves
		// one treasure of group 3 uncaught. The activator and locker 3 stay locked, while locker 0
		// still works.
		game.Click("FinalActivator");
		game.Do("wait 1.1");
		Assert.False(FinalPanel.Instance.showExplorers);
		game.Click("FinalLocker3");
		Assert.Equal(0, Scenes.matTopography.GetInt("_UseStrates"));
		game.Click("FinalLocker0");
		Assert.True(World.Instance.specialCamAngle);
	}

	[Fact]
	public void TrioButtonsShowTheMessagesAndAllThreeReadOpenTheFinalPage()
	{
		using Game game = Game.Ready();
		// Each message is expected to begin with one of these names, in button order.
		string[] names = { "Percival", "Raleigh", "Jack" };
		for (int i = 0; i < 3; i++)
		{
			Assert.False(FinalMessage.Instance.buttonGoFinalPage.canUse);
			game.Click("ButtonTrio" + i);
			game.Do("wait 2.1");
			// The screen printout is searched for the message text, which must open with the name,
			// and for its alpha once 2.1 s have passed.
			Assert.Contains($"text FinalMessageText: \"{names[i]}", game.Do("screen FinalMessageText"));
			Assert.Contains("alpha 1", game.Do("screen FinalMessageText"));
			// A click closes it, on the button that opened it too.
			game.Click("ButtonTrio" + i);
			game.Do("wait 2.1");
			Assert.Contains("alpha 0", game.Do("screen FinalMessageText"));
		}
		Assert.True(FinalMessage.Instance.buttonGoFinalPage.canUse);
		game.Click("ButtonGoFinalPage");
		game.Do("wait 1");
		// Half faded one second in and fully shown after 2.1 s; a click elsewhere fades it out
		// again.
		Assert.Contains("alpha 0.5", game.Do("screen FinalPageTitle"));
		game.Do("wait 1.1");
		Assert.Contains("alpha 1", game.Do("screen FinalPageTitle"));
		ClickAway(game);
		game.Do("wait 1.1");
		Assert.Contains("alpha 0", game.Do("screen FinalPageTitle"));
	}

	[Fact]
	public void EscapeMenuQuitTwiceSavesAndQuits()
	{
		using Game game = Game.Ready();
		// The AltMap tab is picked first, so the quit can be seen to save IndexSelectedOnglet as
		// 1.
		game.Click("TabAltMap");
		Escape(game);
		Assert.True(MenuExit.Instance.isDisplayed);
		game.Click("ButtonQuit");
		Assert.True(Shown("ConfirmQuit"));
		Assert.False(Engine.quitRequested);
		game.Click("ButtonQuit");
		Assert.True(Engine.quitRequested);
		Assert.True(game.player.quit);
		Assert.Equal(1, PlayerPrefs.GetInt("IndexSelectedOnglet"));
	}

	[Fact]
	public void EscapeMenuEraseTwiceWipesProgressAndRestarts()
	{
		using Game game = Game.Ready(Version, "s\tStateTreasures0\t1,0,0,0");
		Escape(game);
		game.Click("ButtonErase");
		Assert.True(Shown("ConfirmErase"));
		// The second Erase wipes progress and reloads. After 3.5 s the game is in scene 1, the
		// menu is closed and StateTreasures0 is saved as 0,0,0,0.
		game.Click("ButtonErase");
		game.Do("wait 3.5");
		Assert.Equal(1, Engine.currentScene);
		Assert.False(MenuExit.Instance.isDisplayed);
		Assert.DoesNotContain(true, TreasuresManager.Instance.statesTreasuresA);
		Assert.Equal("0,0,0,0", PlayerPrefs.GetString("StateTreasures0"));
	}

	[Fact]
	public void EscapeConfirmationsLapseAfterThreeSecondsAndArmingQuitCancelsErase()
	{
		using Game game = Game.Ready(Version, "s\tStateTreasures0\t1,0,0,0");
		Escape(game);
		game.Click("ButtonErase");
		// Arming Quit drops the armed Erase, so the next Erase click only arms it again instead of
		// erasing.
		game.Click("ButtonQuit");
		Assert.False(Shown("ConfirmErase"));
		game.Click("ButtonErase");
		Assert.True(TreasuresManager.Instance.statesTreasuresA[0]);
		Assert.True(Shown("ConfirmErase"));
		// 3.1 s is just past the three-second lapse. Each confirmation disappears, and the next
		// click only arms it again.
		game.Do("wait 3.1");
		Assert.False(Shown("ConfirmErase"));
		game.Click("ButtonErase");
		Assert.True(TreasuresManager.Instance.statesTreasuresA[0]);
		game.Click("ButtonQuit");
		game.Do("wait 3.1");
		Assert.False(Shown("ConfirmQuit"));
		game.Click("ButtonQuit");
		Assert.False(Engine.quitRequested);
		Assert.True(Shown("ConfirmQuit"));
	}

	[Fact]
	public void TenIdleMinutesWipeProgressAndRestart()
	{
		using Game game = Game.Ready(Version, "s\tStateTreasures0\t1,0,0,0");
		// The mouse is moved once and then left still. At 598 s, short of ten minutes (600 s),
		// progress is intact. Three more seconds reach 601 s, and 3.5 s are added for the
		// restart's intro.
		game.Do("mouse 20 20", "wait 598");
		Assert.True(TreasuresManager.Instance.statesTreasuresA[0]);
		game.Do("wait 3", "wait 3.5");
		Assert.False(TreasuresManager.Instance.statesTreasuresA[0]);
		Assert.Equal("0,0,0,0", PlayerPrefs.GetString("StateTreasures0"));
	}

	[Fact]
	public void PlaylistPlaysAndMovesOnToTheNextTrack()
	{
		using Game game = Game.Ready();
		AudioSource music = Game.Get<AudioSource>("AudioManager");
		AudioClip first = music.clip;
		Assert.True(music.isPlaying);
		// The first clip is still playing three seconds before its length has passed; one second
		// later the playlist has moved to another clip from listMusics.
		game.Do(System.FormattableString.Invariant($"wait {first.length - 3}"));
		Assert.Same(first, music.clip);
		game.Do("wait 1");
		Assert.NotSame(first, music.clip);
		Assert.Contains(music.clip, AudioManager.Instance.listMusics);
		Assert.True(music.isPlaying);
	}

	[Fact]
	public void OptionsShowTheVolumeSlidersWhichSetTheMusicAndSoundsVolumes()
	{
		using Game game = Game.Ready(Version, "f\tSliderSoundsVolume\t0.5");
		AudioSource music = Game.Get<AudioSource>("AudioManager");
		Assert.Equal(0.4f, music.volume, 3);
		// A held stick's loop settles at its level times the sounds volume.
		game.Do("point StickNavigation", "frames 1", "down 0", "frames 1", "mouse 772 780", "wait 1");
		// The expected loop volume is a quarter of the stick's deflection, scaled by the 0.5
		// sounds volume from the prefs. A magnitude of 1 gives 0.25 × 1 × 0.5 = 0.125.
		float level = 0.25f * World.Instance.myMover.valuesXY.magnitude;
		Assert.Equal(level * 0.5f, Game.Get<AudioSource>("soundMoverNavigation").volume, 3);
		game.Do("up 0", "wait 1");
		Escape(game);
		// The volume sliders stay inactive until Options is clicked, and Options hides Quit. The
		// next Escape leaves Options, and the one after closes the menu.
		Assert.False(Player.Object("SliderMusicVolume").activeInHierarchy);
		game.Click("ButtonOptions");
		Assert.False(Player.Object("ButtonQuit").activeInHierarchy);
		game.Drag("SliderMusicVolume", -40, 0);
		Assert.InRange(music.volume, 0.05f, 0.35f);
		// Dragged 300 pixels left, the sounds slider reaches its minimum. The multiplier becomes
		// 0, so the knob loop below stays silent.
		game.Drag("SliderSoundsVolume", -300, 0);
		Assert.Equal(0, AudioManager.Instance.multVolumeSounds);
		Escape(game);
		Assert.True(Player.Object("ButtonQuit").activeInHierarchy);
		Assert.False(Player.Object("SliderMusicVolume").activeInHierarchy);
		Escape(game);
		Hold(game, "KnobAHandle", 40, -40, 0.02f);
		Assert.Equal(0, Game.Get<AudioSource>("soundKnobA").volume);
		game.Do("up 0", "frames 1");
	}

	[Fact]
	public void ATurnedKnobRaisesItsLoopOnly()
	{
		using Game game = Game.Ready();
		AudioSource knobA = Game.Get<AudioSource>("soundKnobA");
		Hold(game, "KnobAHandle", 40, -40, 0.02f);
		Assert.InRange(knobA.volume, 0.02f, 1);
		Assert.Equal(0, Game.Get<AudioSource>("soundKnobB").volume);
		game.Do("up 0", "wait 1");
		Assert.Equal(0, knobA.volume);
	}

	[Fact]
	public void OneShotSoundsPlayOnlyAfterTheIntro()
	{
		using Game game = new Game(Version);
		// This game is built with new Game rather than Ready, so one second in the intro is still
		// running. The tab changes, but the CatchMover one-shot is not heard; at 3.5 s the next
		// tab click plays it.
		game.Do("wait 1");
		game.Click("TabAltMap");
		Assert.Equal(1, CustomMenu.Instance.currentIndexOnglet);
		Assert.DoesNotContain("sound CatchMover", game.Do("screen sound"));
		game.Do("wait 2.5");
		game.Click("TabScan");
		Assert.Contains("sound CatchMover", game.Do("screen sound"));
	}

	[Fact]
	public void ToolScreenSlidersTintIt()
	{
		using Game game = Game.Ready();
		// Red dragged 100 pixels down ends at 0 and blue ends part-way, while green, untouched,
		// stays at 1.
		game.Drag("OutilScreenRed", 0, -100);
		game.Drag("OutilScreenBlue", 0, -30);
		Color c = Game.Mat("OutilScreenDisplay").GetColor("_Color");
		Assert.Equal(0, c.r);
		Assert.Equal(1, c.g);
		Assert.InRange(c.b, 0.1f, 0.9f);
	}

	[Fact]
	public void ToolScreenDisplayIsRestoredAndSaved()
	{
		// Display 2: only the tool screen's panel can be moved.
		using Game game = Game.Ready(Version, "i\tIndexSelectedDisplay\t2");
		Assert.Equal(2, OutilScreen.Instance.currentIndexDisplay);
		Vector3 nav = Scenes.panels[0].transform.position, tool = Scenes.panels[6].transform.position;
		// Each holder is dragged with the right button (1) to the screen centre (640, 400) of 1280
		// × 800, then released.
		foreach (string holder in new[] { "PanelNavigationHolder", "PanelOutilScreenHolder" })
			game.Do("point " + holder, "frames 1", "down 1", "frames 1", "mouse 640 400", "frames 2", "up 1", "frames 1");
		Assert.Equal(nav, Scenes.panels[0].transform.position);
		Assert.NotEqual(tool, Scenes.panels[6].transform.position);
		// The saved display is overwritten with −1 before quitting, so the assertion shows that
		// the quit writes the current display, 2, back.
		PlayerPrefs.SetInt("IndexSelectedDisplay", -1);
		Escape(game);
		game.Click("ButtonQuit");
		game.Click("ButtonQuit");
		Assert.Equal(2, PlayerPrefs.GetInt("IndexSelectedDisplay"));
	}

	[Fact]
	public void WhileTheToolScreenIsPartlyInvisibleOnlyItsOwnSlidersTakeTheMouse()
	{
		// The using block makes this game's Dispose check errors and delete its prefs file before
		// the second game starts on the shared static engine.
		using (Game game = Game.Ready(Version, "f\tOpacityOutilScreen\t0.5"))
		{
			// At half opacity, a drag on another panel's slider and a click on a tab are ignored,
			// but the tool screen's red slider still moves.
			game.Drag("SliderFreq1", 0, -50);
			Assert.Equal(0.5f, World.Instance.sliderFreq1.progress);
			game.Click("TabAltMap");
			Assert.Equal(0, CustomMenu.Instance.currentIndexOnglet);
			game.Drag("OutilScreenRed", 0, -100);
			Assert.Equal(0, OutilScreen.Instance.red.progress);
		}
		// Totally invisible: its own sliders don't either.
		using Game hidden = Game.Ready(Version, "f\tOpacityOutilScreen\t0");
		hidden.Drag("OutilScreenRed", 0, -100);
		Assert.Equal(1, OutilScreen.Instance.red.progress);
	}
}
