/*
 * Checks that each treasure type appears only when the controls match it and can then be caught,
 * along with secret areas and colour-node ramps. The helpers turn a target control value into
 * screen-space mouse moves through the interface camera. SlideTo and PadTo drag by the screen gap
 * between a handle's current and target positions. TurnTo swings the mouse around a knob's centre.
 * The tests seed saved values through Game.Ready, move controls, wait for fades, then read alpha
 * values, caught flags and the saved treasure states.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TreasureTests
{
	/// <summary>
	/// Seeding the current version keeps the other seeded values instead of having them reset at
	/// start.
	/// </summary>
	const string Version = "s\tversion\t1.0";
	// The colour nodes on inputs 0, 1, 2 (ramp 5, TreasureC0's); the view centre on TreasureA0 (map 0.3, 0.6) or C0 (0.35, 0.4).
	static readonly string[] Ramp5 = { Version, "f\tNodeColor1\t0", "f\tNodeColor2\t1", "f\tNodeColor3\t2" };
	const string AtA0 = "s\tInitPosWorld\t0.7,0.4", AtC0 = "s\tInitPosWorld\t0.65,0.6";

	static Vector3 OnScreen(Vector3 world) => Scenes.interfaceCam.WorldToScreenPoint(world);

	/// <summary>Drags a slider's handle to the given progress.</summary>
	static void SlideTo(Game game, string name, float p)
	{
		CustomSlider s = Game.Get<CustomSlider>(name);
		Vector3 min = s.posMin.transform.position, max = s.posMax.transform.position;
		// Drags by the screen difference between the points at the target and current progress on
		// the min-max line; e.g. going from 0.2 to 0.4 moves one fifth of the slider's screen
		// length.
		Vector3 d = OnScreen(Vector3.Lerp(min, max, p)) - OnScreen(Vector3.Lerp(min, max, s.progress));
		game.Drag(name, d.x, d.y);
	}

	/// <summary>Drags the heights pad's handle to the values (a, b).</summary>
	static void PadTo(Game game, float a, float b)
	{
		CustomMoverSquare h = World.Instance.squareHeights;
		Transform t = h.transform;
		// Maps (a, b) into the parent's local square from -0.45 to 0.45, with b running from +0.45
		// down to -0.45; e.g. (0.3, 0.7) gives local (-0.18, -0.18).
		Vector3 to = t.parent.TransformPoint(new Vector3(Mathf.Lerp(-0.45f, 0.45f, a), Mathf.Lerp(0.45f, -0.45f, b), t.localPosition.z));
		Vector3 d = OnScreen(to) - OnScreen(t.position);
		game.Drag(h.name, d.x, d.y);
	}

	/// <summary>Takes a knob's handle and turns it around the knob's centre to the given progress.</summary>
	static void TurnTo(Game game, string name, float p)
	{
		CustomRotor r = Game.Get<CustomRotor>(name);
		// Grabbing the handle sets the radius and start angle of the mouse around the knob's
		// screen centre.
		game.Do("point " + name + "Handle", "frames 1", "down 0", "frames 1");
		Vector3 c = OnScreen(r.transform.position), m = Input.mousePosition - c;
		// One progress unit is a full turn, and raising progress lowers the angle (clockwise);
		// e.g. from 0 to 0.25 subtracts π/2, taking a handle at the top to the right.
		float a = Mathf.Atan2(m.y, m.x) - (p - r.progress) * 2 * Mathf.PI;
		// Invariant formatting keeps a dot decimal in the command whatever the current culture.
		game.Do(System.FormattableString.Invariant($"mouse {c.x + m.magnitude * Mathf.Cos(a)} {c.y + m.magnitude * Mathf.Sin(a)}"), "frames 2", "up 0", "frames 1");
	}

	[Fact]
	public void TreasureAMatchedShowsAndACatchFliesToTheMenuUnlocksTheToggleAndIsKept()
	{
		using Game game = Game.Ready(Version, AtA0);
		TreasureA a = Game.Get<TreasureA>("TreasureA0");
		// Zoom 0.4 and the pad at (0.3, 0.7) match A0 at the seeded view, so after the fade it is
		// fully shown with its detect feedback on.
		SlideTo(game, "SliderZoom", 0.4f);
		PadTo(game, 0.3f, 0.7f);
		game.Do("wait 0.6");
		Assert.Equal(1, a.finalAlphaValue);
		Assert.Equal(1, a.myMat.GetFloat("_FeedbackDetect"));

		// Hovering for 20 frames shows the target marker; the click then catches the treasure and
		// saves its state at once.
		game.Do("point TreasureA0", "frames 20");
		Assert.True(a.myTarget.GetComponent<Renderer>().enabled);
		game.Do("down 0", "frames 1", "up 0", "frames 1");
		Assert.True(a.caught);
		Assert.Equal("1,0,0,0", PlayerPrefs.GetString("StateTreasures0"));
		// A luciole flies from the treasure to LucioleCatch3. It is within a tenth of its start
		// distance after 0.9 s, and the toggle it unlocks is marked found only by 1.1 s, when the
		// luciole and the treasure are gone.
		Transform luciole = Object.FindObjectOfType<LucioleTreasure>().transform, menu = Player.Object("LucioleCatch3").transform;
		float far = Vector3.Distance(luciole.position, menu.position);
		CustomToggle unlocked = Game.Get<CustomToggle>("ToggleOscillo1");
		game.Do("wait 0.9");
		Assert.InRange(Vector3.Distance(luciole.position, menu.position), 0, far * 0.1f);
		Assert.False(unlocked.alreadyFound);
		game.Do("wait 0.2");
		Assert.True(luciole == null);
		Assert.True(unlocked.alreadyFound);
		Assert.True(a == null);

		// After the relaunch the toggle stays found and the caught treasure is not placed in the
		// scene again.
		game.Relaunch();
		Assert.True(Game.Get<CustomToggle>("ToggleOscillo1").alreadyFound);
		Assert.True(TreasuresManager.Instance.statesTreasuresA[0]);
		Assert.DoesNotContain(World.Instance.listTreasuresA, t => t.name == "TreasureA0");
	}

	[Fact]
	public void TreasureBShowsWithSwirlsOrientationForceAndHeightsMatchedAndIsCaught()
	{
		using Game game = Game.Ready();
		TreasureB b = Game.Get<TreasureB>("TreasureB0");
		// Swirls orientation, swirls force and the heights pad must all match for B0; catching it
		// destroys its feedback and saves its state.
		TurnTo(game, "RotorSwirls", 0.25f);
		SlideTo(game, "SliderForceSwirls", 0.7f);
		PadTo(game, 0.3f, 0.6f);
		game.Do("wait 0.6");
		Assert.Equal(1, b.finalAlphaValue);
		Assert.Equal(1, Game.Mat("TreasureB0Feedback").GetFloat("_ValueMiddle"));
		game.Click("TreasureB0");
		Assert.True(b.caught);
		Assert.True(b.myFeedback == null);
		Assert.Equal("1,0,0,0", PlayerPrefs.GetString("StateTreasures1"));
		game.Do("wait 1.2");
		Assert.True(Game.Get<CustomToggle>("ToggleScan5").alreadyFound);
	}

	[Fact]
	public void ScanSweepsFlashesThePresenceLineOfTheRampsTreasureCWhichShowsAtItsDepthAndIsCaught()
	{
		using Game game = Game.Ready(Ramp5.Append(AtC0).ToArray());
		TreasureC c = Game.Get<TreasureC>("TreasureC0");
		Assert.Equal(5, PanelColors.Instance.indexRampColor);
		game.Click("ScanButton");
		game.Do("wait 0.5");
		Assert.InRange(Scan.Instance.progressScan, 0.2f, 0.3f);
		Assert.Contains("object PresenceLine0", game.Do("screen PresenceLine"));
		Assert.DoesNotContain("PresenceLine1", game.Do("screen PresenceLine"));
		Assert.Equal(0, c.finalAlphaValue);
		SlideTo(game, "SliderZoom", 1 / 3f);
		game.Do("wait 0.6");
		Assert.Equal(1, c.finalAlphaValue);
		game.Click("TreasureC0");
		Assert.True(c.caught);
		Assert.Equal("1,0,0,0", PlayerPrefs.GetString("StateTreasures2"));
	}

	[Fact]
	public void KnobsAndWavesOnASecretAreaShowTheArrowAndTreasureDWhichIsCaughtAndTheOscilloModelShowsTheArea()
	{
		using Game game = Game.Ready();
		// Area 5's knob values place the view on D0; the arrow shows only once the wave phase
		// matches as well.
		SecretAreas.SecretArea area = SecretAreas.Instance.secretAreas[5];
		TreasureD d = Game.Get<TreasureD>("TreasureD0");
		TurnTo(game, "KnobA", area.myPosValues.x);
		TurnTo(game, "KnobB", area.myPosValues.y);
		TurnTo(game, "KnobAB", area.myPosValues.z);
		Assert.False(SecretAreas.showArrow);
		TurnTo(game, "RotorWaves", area.myPhi);
		game.Do("wait 0.6");
		Assert.True(SecretAreas.showArrow);
		Assert.True(Player.Object("SecretArrowIn").transform.localScale.x < 0);
		Assert.True(Game.Mat("SecretBlueDisk").GetFloat("_ProgressFillOutline") > 0);
		Assert.Equal(1, d.finalAlphaValue);

		game.Click("TabOscillo");
		// The oscillo tab's model copies the area's third knob value and its phase, and its middle
		// marker scales to 0.12.
		Material model = Game.Mat("OscilloModel");
		Assert.Equal(1, model.GetInt("_IsOn"));
		Assert.Equal(area.myPosValues.z, model.GetFloat("_Freq3"));
		Assert.Equal(area.myPhi, model.GetFloat("_Phi2"));
		Assert.Equal(0.12f, Player.Object("OscilloMiddle").transform.localScale.x, 3);

		game.Click("TreasureD0");
		Assert.True(d.caught);
		Assert.Equal("1,0,0,0", PlayerPrefs.GetString("StateTreasures3"));
	}

	[Fact]
	public void ColourNodesDroppedOnInputsChooseTheRampAndAPresetPutsThemBack()
	{
		using Game game = Game.Ready();
		// Nodes 1 to 3 go onto inputs 2, 1 and 0; the ramp index stays -1 until all three are
		// placed, then becomes 21.
		int[] inputs = { 2, 1, 0 };
		for (int i = 0; i < 3; i++)
		{
			Assert.Equal(-1, PanelColors.Instance.indexRampColor);
			Vector3 gap = OnScreen(Player.Object("InputColor" + inputs[i]).transform.position) - OnScreen(Player.Object("NodeColor" + (i + 1)).transform.position);
			// Drops the node a few pixels off the input's centre rather than exactly on it.
			game.Drag("NodeColor" + (i + 1), gap.x + 6, gap.y - 6);
			game.Do("frames 1");
		}
		Assert.Equal(21, PanelColors.Instance.indexRampColor);
		// The ramp offset is 0.5 minus index/51, so index 21 gives about 0.0882.
		Assert.Equal(0.5f - 21 / 51f, Scenes.matFinalLandscape.GetTextureOffset("_RampColors").y, 4);

		game.Click("TabNotes");
		game.Do("type InputPresetName colours");
		game.Click("ButtonAddPreset");
		// Moving node 3 off its input clears the ramp; PresetGo puts it back on input 0 and
		// restores ramp 21.
		game.Drag("NodeColor3", 150, 0);
		game.Do("frames 1");
		Assert.Equal(-1, Game.Get<CustomMoverNode>("NodeColor3").myInputIndex);
		Assert.Equal(-1, PanelColors.Instance.indexRampColor);
		game.Click("PresetGo");
		game.Do("frames 1");
		Assert.Equal(0, Game.Get<CustomMoverNode>("NodeColor3").myInputIndex);
		Assert.Equal(21, PanelColors.Instance.indexRampColor);
	}

	[Fact]
	public void TreasuresShowAtTheEdgeOfTheirMatchAndNotJustPastIt()
	{
		using Game game = Game.Ready(Ramp5.Append(AtA0).ToArray());
		TreasureA a = Game.Get<TreasureA>("TreasureA0");
		TreasureB b = Game.Get<TreasureB>("TreasureB0");
		TreasureC c = Game.Get<TreasureC>("TreasureC0");
		PadTo(game, 0.3f, 0.7f);
		SlideTo(game, "SliderZoom", 0.455f);
		game.Do("wait 0.6");
		Assert.Equal(1, a.finalAlphaValue);
		SlideTo(game, "SliderZoom", 0.47f);
		game.Do("wait 0.6");
		Assert.Equal(0, a.finalAlphaValue);

		SlideTo(game, "SliderZoom", 1 / 3f + 0.015f);
		game.Do("wait 0.6");
		Assert.Equal(1, c.finalAlphaValue);
		SlideTo(game, "SliderZoom", 1 / 3f + 0.025f);
		Assert.Equal(0, c.finalAlphaValue);

		TurnTo(game, "RotorSwirls", 0.25f);
		PadTo(game, 0.3f, 0.6f);
		SlideTo(game, "SliderForceSwirls", 0.72f);
		game.Do("wait 0.6");
		Assert.Equal(1, b.finalAlphaValue);
		SlideTo(game, "SliderForceSwirls", 0.73f);
		game.Do("wait 0.6");
		Assert.Equal(0, b.finalAlphaValue);
	}

	[Fact]
	public void ASecretAreaIsFoundNearItsValuesPartlyJustPastAndNotFar()
	{
		// Knobs A, B and the waves on area 5's values (0.3833, 0.3833, phase 0.9675).
		using Game game = Game.Ready(Version, "f\tKnobA\t0.38333", "f\tKnobB\t0.38333", "f\tRotorWaves\t0.9675");
		SecretAreas.SecretArea area = SecretAreas.Instance.secretAreas[5];
		// The third knob is moved off area 5's value. At 0.025 away the area still counts as fully
		// near and its treasure appears. At 0.06 the nearness is partial with no treasure or
		// arrow, and at 0.2 it is zero.
		TurnTo(game, "KnobAB", area.myPosValues.z + 0.025f);
		Assert.Equal(1, area.finalNearValue);
		Assert.True(area.myTreasure.appear);
		TurnTo(game, "KnobAB", area.myPosValues.z + 0.06f);
		Assert.InRange(area.finalNearValue, 0.01f, 0.99f);
		Assert.False(area.myTreasure.appear);
		Assert.False(SecretAreas.showArrow);
		TurnTo(game, "KnobAB", area.myPosValues.z + 0.2f);
		Assert.Equal(0, area.finalNearValue);
	}

	[Fact]
	public void ATreasureIsCaughtOnlyOnceFullyShown()
	{
		using Game game = Game.Ready(Ramp5.Append(AtC0).ToArray());
		TreasureC c = Game.Get<TreasureC>("TreasureC0");
		// The first click lands during the fade-in, with alpha between 0.1 and 0.9, and does not
		// catch; after the fade a click does.
		SlideTo(game, "SliderZoom", 1 / 3f);
		game.Click("TreasureC0");
		Assert.InRange(c.finalAlphaValue, 0.1f, 0.9f);
		Assert.False(c.caught);
		game.Do("wait 0.5");
		game.Click("TreasureC0");
		Assert.True(c.caught);
	}
}
