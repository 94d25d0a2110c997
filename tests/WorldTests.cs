/*
 * Checks how the landscape controls drive the World state and the shared materials, how panels are
 * moved and their layout saved, how the camera's render textures are chained, and that the
 * map-to-world conversions invert each other. The helpers build culture-invariant mouse commands,
 * give a knob a quarter turn from its handle, and measure distances on the wrapping unit map. Each
 * test starts a ready game, acts through input commands, then compares World fields with material
 * properties or with the PlayerPrefs written on quit.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class WorldTests
{
	static World W => World.Instance;

	/// <summary>
	/// Invariant formatting keeps a dot decimal in the command whatever the current culture.
	/// </summary>
	static string Mouse(float x, float y) => FormattableString.Invariant($"mouse {x} {y}");

	// Turns a knob a quarter clockwise: its handle, on top at rest, is taken to the right of the centre.
	static void QuarterTurn(Game game, string knob)
	{
		game.Do("point " + knob);
		Vector3 c = Input.mousePosition;
		game.Do("point " + knob + "Handle");
		// The radius is the screen distance from the knob's centre to its handle, so the handle is
		// dropped at that same radius right of the centre.
		float r = (Input.mousePosition - c).magnitude;
		game.Do("frames 1", "down 0", "frames 1", Mouse(c.x + r, c.y), "frames 3", "up 0", "frames 1");
	}

	// Distance between two map positions, across the wrap.
	static float MapGap(float a, float b) => Mathf.Abs(MyHelper.Modulo(a - b + 0.5f, 1) - 0.5f);

	[Fact]
	public void StickMovesTheViewAltMapAndPointerLabelFollowRotorTurnsZoomSliderZoomsStickSpringsBack()
	{
		using Game game = Game.Ready();
		CustomMover stick = Game.Get<CustomMover>("StickNavigation");
		game.Do("point StickNavigation", "frames 1", "down 0", "frames 1");
		// Holding the stick up for a second drives its y value past 0.9 and moves the view; after
		// release it springs back to zero.
		game.Do(Mouse(Input.mousePosition.x, Input.mousePosition.y + 70), "wait 1");
		Assert.True(stick.valuesXY.y > 0.9f);
		game.Do("up 0", "wait 1.5");
		Assert.Equal(Vector2.zero, stick.valuesXY);
		// The map centre is the negated show position wrapped; moving only up leaves x near 0 and
		// y between 0.15 and 0.45.
		Vector2 centre = MyHelper.Modulo(-W.showPositionInWorld, 1);
		Assert.InRange(centre.y, 0.15f, 0.45f);
		Assert.True(MapGap(centre.x, 0) < 0.01f);

		Vector3 cx = Player.Object("AltMapCursorX").transform.localPosition, cy = Player.Object("AltMapCursorY").transform.localPosition;
		// Each alt-map cursor's angle around its origin, taken as a fraction of a turn, equals one
		// coordinate of the centre.
		Assert.True(MapGap(Mathf.Atan2(cx.y, cx.x) / (2 * Mathf.PI), centre.x) < 0.002f);
		Assert.True(MapGap(Mathf.Atan2(cy.y, cy.x) / (2 * Mathf.PI), centre.y) < 0.002f);

		// The pointer label shows the centre as two numbers in thousandths inside brackets, e.g.
		// [250 ; 300] for (0.25, 0.3).
		Match label = Regex.Match(game.Do("point Pointeur", "frames 2", "screen label"), @"label ""\[(.+) ; (.+)\]""");
		Assert.True(label.Success);
		centre = MyHelper.Modulo(-W.showPositionInWorld, 1);
		Assert.True(MapGap(float.Parse(label.Groups[1].Value) / 1000, centre.x) < 0.0005f);
		Assert.True(MapGap(float.Parse(label.Groups[2].Value) / 1000, centre.y) < 0.0005f);

		QuarterTurn(game, "RotorMap");
		// A quarter turn is π/2 radians in World and 0.25 of a turn in the terrain material.
		Assert.Equal(Mathf.PI / 2, W.currentRotateProgress, 2);
		Assert.Equal(0.25f, Game.Mat("Terrain").GetFloat("_RotationMap"), 2);

		game.Drag("SliderZoom", 0, -65);
		// Zoom follows the slider's current value, and the topography material gets both the zoom
		// and the show position.
		Assert.Equal(W.mySliderZoom.currentValue, W.zoomWorld);
		Assert.InRange(W.zoomWorld, 0.12f, 0.16f);
		Assert.Equal(W.zoomWorld, Scenes.matTopography.GetFloat("_Zoom"));
		Assert.Equal((Vector4)W.showPositionInWorld, Scenes.matTopography.GetVector("_ShowPositionInWorld"));
	}

	[Fact]
	public void SlidersPadKnobsRotorsAndAutoButtonsWriteTheLandscapeMaterials()
	{
		using Game game = Game.Ready();
		Material topo = Scenes.matTopography, freqs = Scenes.matFreqsValues, swirls = Scenes.matSwirlsValues, waves = Scenes.matWavesValues;

		game.Drag("SliderFreq1", 0, 40);
		game.Drag("SliderFreq2", 0, -40);
		game.Drag("SliderForceSwirls", 0, 30);
		Assert.True(W.sliderFreq1.currentValue > 0.6f && W.sliderFreq2.currentValue < 0.4f && W.mySliderForceSwirls.currentValue > 0.6f);
		Assert.Equal(W.mySliderForceSwirls.currentValue, swirls.GetFloat("_NormalToSwirls"));

		CustomMoverSquare pad = W.squareHeights;
		Vector2 before = pad.valuesXY;
		game.Drag("SquareHeightsHandle", 20, 20);
		// A drag by (20, 20) raises x and lowers y, matching the inverted b axis used by PadTo.
		Assert.True(pad.valuesXY.x > before.x && pad.valuesXY.y < before.y);
		Assert.Equal(pad.valuesXY.x, topo.GetFloat("_HeightsValueA"));
		Assert.Equal(pad.valuesXY.y, topo.GetFloat("_HeightsValueB"));
		Assert.Equal(pad.valuesXY.y, Game.Mat("MapB").GetFloat("_HeightsValueB"));

		// A quarter turn on each of the five knobs writes 0.25 into the material property it
		// drives.
		foreach (string knob in new[] { "KnobA", "KnobB", "KnobAB", "RotorWaves", "RotorSwirls" }) QuarterTurn(game, knob);
		Assert.Equal(0.25f, topo.GetFloat("_LerpPerlin1"), 2);
		Assert.Equal(0.25f, topo.GetFloat("_LerpPerlin2"), 2);
		Assert.Equal(0.25f, topo.GetFloat("_LerpPerlinTransition"), 2);
		Assert.Equal(0.25f, waves.GetFloat("_BaseWaves"), 2);
		Assert.Equal(0.25f, swirls.GetFloat("_OrientationSwirls"), 2);

		// The auto buttons then animate waves and swirls. After 0.2 s both are 0.15 to 0.35 of a
		// turn from 0.25 along the wrap, and waves still equals the wavesPos knob.
		game.Click("AutoWaves");
		game.Click("AutoSwirls");
		game.Do("wait 0.2");
		Assert.Equal(1, Game.Mat("AutoWaves").GetInt("_DrawCircle"));
		Assert.InRange(MapGap(waves.GetFloat("_BaseWaves"), 0.25f), 0.15f, 0.35f);
		Assert.InRange(MapGap(swirls.GetFloat("_OrientationSwirls"), 0.25f), 0.15f, 0.35f);
		Assert.Equal(W.wavesPos.progress, waves.GetFloat("_BaseWaves"));
		Assert.Equal(W.sliderFreq1.currentValue, freqs.GetFloat("_Freq1"));
		Assert.Equal(W.sliderFreq2.currentValue, freqs.GetFloat("_Freq2"));
	}

	[Fact]
	public void RightDragMovesAPanelWheelResizesItLayoutIsSavedAndF3StoresItAsDefault()
	{
		// The heights pad from saved values: placed at random, its handle may cover the holder's centre.
		using Game game = Game.Ready("s\tversion\t1.0", "f\tSquareHeightsHandleX\t0.4", "f\tSquareHeightsHandleY\t0.4");
		Transform panel = Player.Object("PanelLandscape").transform;
		Vector3 pos = panel.position;
		float scale = panel.localScale.x;
		string defaults = PlayerPrefs.GetString("PrefPosPanels");

		// The right button held on the holder, a move of (160, -80) pixels and one scroll step
		// move the panel by (2, -1) world units and grow it by 0.4 in scale.
		game.Do("point PanelLandscapeHolder", "frames 1", "down 1", "frames 1");
		game.Do(Mouse(Input.mousePosition.x + 160, Input.mousePosition.y - 80), "scroll 1", "frames 2");
		Assert.True(W.stuffSelected);
		game.Do("up 1", "frames 1");
		Assert.False(W.stuffSelected);
		Assert.Equal(pos + new Vector3(2, -1, 0), panel.position);
		Assert.Equal(scale + 0.4f, panel.localScale.x, 4);
		game.Drag("SliderFreq1", 0, 40);
		Assert.True(W.sliderFreq1.progress > 0.6f);

		// F3 stores the current layout as PrefPosPanels. Quitting writes the same layout to
		// PosPanels, and the relaunch restores it.
		game.Do("key F3", "frames 1");
		Assert.NotEqual(defaults, PlayerPrefs.GetString("PrefPosPanels"));
		game.Do("key Escape", "frames 1");
		game.Click("ButtonQuit");
		game.Click("ButtonQuit");
		Assert.Equal(PlayerPrefs.GetString("PrefPosPanels"), PlayerPrefs.GetString("PosPanels"));

		game.Relaunch();
		panel = Player.Object("PanelLandscape").transform;
		Assert.True(Vector3.Distance(pos + new Vector3(2, -1, 0), panel.position) < 0.01f);
		Assert.Equal(scale + 0.4f, panel.localScale.x, 3);
	}

	[Fact]
	public void FramesChainTheMaterialsReadTheReliefBackAndTreasuresSitOnTheTerrain()
	{
		using Game game = Game.Ready();
		DrawQuadShade draw = Game.Get<DrawQuadShade>("MainCamera");
		// Each intermediate render target of the camera's DrawQuadShade is bound as an input of a
		// later material. Swirls, waves and frequencies feed topography, topography feeds the
		// global relief, and the relief, flow and clouds feed the final landscape.
		Assert.Same(draw.rt4, Scenes.matTopography.GetTexture("_SwirlsValues"));
		Assert.Same(draw.rt5, Scenes.matTopography.GetTexture("_WavesValues"));
		Assert.Same(draw.rt6, Scenes.matTopography.GetTexture("_FrequencesValues"));
		Assert.Same(draw.rt, Scenes.matGlobalRelief.GetTexture("_Topography"));
		Assert.Same(draw.rt7, Scenes.matFinalLandscape.GetTexture("_Flow"));
		Assert.Same(draw.rt8, Scenes.matFinalLandscape.GetTexture("_Clouds"));
		Assert.Same(draw.rt3b, Scenes.matFinalLandscape.GetTexture("_GlobalRelief"));
		Assert.Same(draw.rt4, Game.Mat("MapB").GetTexture("_SwirlsValues"));
		// The relief drawn (cleared white) is read back: the pointer stands at full height.
		Assert.Equal(World.maxHeight, W.posPoint.y, 3);
		// The trash textures keep copies of it; a new glitch texture destroys the one before.
		Assert.NotSame(draw.textureGlobalRelief, draw.textureGlobalReliefTrashA);
		Assert.Equal(draw.textureGlobalRelief.GetPixel(0, 0), draw.textureGlobalReliefTrashB.GetPixel(0, 0));
		Texture glitch = Scenes.matGlobalRelief.GetTexture("_GlitchTexture");
		Assert.NotNull(glitch);
		// Steps up to 600 frames until the glitch texture is replaced. The cast to object compares
		// references without Unity's null override, and the old texture then reads as destroyed.
		for (int i = 0; i < 600 && (object)Scenes.matGlobalRelief.GetTexture("_GlitchTexture") == glitch; i++) game.Do("frames 1");
		Assert.True(glitch == null);

		TreasureA treasure = Game.Get<TreasureA>("TreasureA0");
		Vector3 start = treasure.transform.position;
		QuarterTurn(game, "RotorMap");
		game.Drag("SliderZoom", 0, -40);
		// After rotating and zooming, the treasure must have moved more than a unit and sit 0.1
		// above the terrain point of its map position.
		Vector3 onTerrain = MyHelper.GetPositionOnWorld(treasure.posOnTexture) + Vector3.up * 0.1f;
		Assert.True(Vector3.Distance(start, onTerrain) > 1);
		Assert.True(Vector3.Distance(onTerrain, treasure.transform.position) < 0.001f);
	}

	[Fact]
	public void MapConversionsAreInverseOnXZWithWrapRotationAndZoomAndModuloWrapsNegatives()
	{
		using Game game = Game.Ready();
		// Modulo wraps negatives into [0,1): -0.25 and -1.25 both give 0.75.
		Assert.Equal(0.75f, MyHelper.Modulo(-0.25f, 1), 5);
		Assert.Equal(0.75f, MyHelper.Modulo(-1.25f, 1), 5);
		Assert.Equal(0.5f, MyHelper.Modulo(2.5f, 1), 5);
		Vector2 wrapped = MyHelper.Modulo(new Vector2(-0.1f, 1.2f), 1);
		Assert.Equal(0.9f, wrapped.x, 5);
		Assert.Equal(0.2f, wrapped.y, 5);

		game.Do("point StickNavigation", "frames 1", "down 0", "frames 1");
		game.Do(Mouse(Input.mousePosition.x + 50, Input.mousePosition.y - 50), "wait 1.5", "up 0", "wait 1");
		game.Drag("RotorMapHandle", 25, -10);
		game.Drag("SliderZoom", 0, -50);
		Assert.True(W.currentRotateProgress > 0.3f && W.zoomWorld < 0.2f);
		Vector2 centre = MyHelper.Modulo(-W.showPositionInWorld, 1);
		Assert.True(MapGap(centre.x, 0) > 0.05f && MapGap(centre.y, 0) > 0.05f);

		// The view centre maps to the world origin on x and z.
		Vector3 atCentre = MyHelper.GetPositionOnWorld(centre);
		Assert.Equal(0f, atCentre.x, 4);
		Assert.Equal(0f, atCentre.z, 4);
		foreach (Vector2 d in new[] { new Vector2(0.1f, 0), new Vector2(-0.2f, 0.15f), new Vector2(0.45f, -0.45f) })
		{
			Vector2 p = MyHelper.Modulo(centre + d, 1);
			Vector3 onWorld = MyHelper.GetPositionOnWorld(p);
			// World distance from the origin is the map offset divided by zoom; e.g. 0.1 at zoom
			// 0.2 gives 0.5. Adding a whole unit to both map coordinates lands on the same world
			// point, and converting back with negation recovers the map position.
			Assert.Equal(d.magnitude / W.zoomWorld, new Vector2(onWorld.x, onWorld.z).magnitude, 3);
			Assert.True(Vector3.Distance(onWorld, MyHelper.GetPositionOnWorld(p + Vector2.one)) < 0.001f);
			Vector2 back = MyHelper.Modulo(-MyHelper.GetPosOnTextureFrom3DPoint(onWorld), 1);
			Assert.True(MapGap(back.x, p.x) < 0.0001f && MapGap(back.y, p.y) < 0.0001f);
		}
		// A world point away from the origin goes to the map and back to the same x and z.
		Vector3 point = new Vector3(-1.5f, 0, 2.5f);
		Vector3 again = MyHelper.GetPositionOnWorld(MyHelper.Modulo(-MyHelper.GetPosOnTextureFrom3DPoint(point), 1));
		Assert.Equal(point.x, again.x, 3);
		Assert.Equal(point.z, again.z, 3);
	}
}
