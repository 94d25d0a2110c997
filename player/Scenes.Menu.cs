/*
 * Builds the menu panel's four tabs, three lists of model toggles and the treasures wired to those
 * toggles. BuildMenu must run before BuildTreasures, which reads the toggles back from
 * customMenu.toggleGroups by position. Both need panels, world, altMap and the materials made by
 * the core builders. Each treasure gets a toggle that finds it and a toggle it unlocks. The tables
 * scanRamps, altMapValues and oscilloAreas feed both the toggles' model values and the treasures'
 * settings, so their order ties the two together.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// MainScene's menu of found models and the treasures that unlock them: each catch unlocks a
/// toggle whose model guides to the next treasure. The treasures' settings are fixed scene data.
/// </summary>
public static partial class Scenes
{
	/// <summary>
	/// Assigned in BuildMenu and read by BuildSave and BuildTreasures.
	/// </summary>
	static CustomMenu customMenu;
	static CustomMover menuScroll;
	static GameObject menuArrowUp, menuArrowDown, oscilloDisplay;
	/// <summary>
	/// The x of each tab button, reused for that tab's new-symbol (x + 0.11) and the luciole catch
	/// points.
	/// </summary>
	static readonly float[] tabX = { -0.74f, -0.46f, -0.18f, 0.1f };
	static readonly string[] tabNames = { "Scan", "AltMap", "Oscillo", "Notes" };

	// Toggles of tabs 0..2: ramp index (scan), the settings of a TreasureA (alt map), an area index (oscillo).
	static readonly int[] scanRamps = { 5, 13, 26, 21, 7, 16, 9, 11, 24, 3, 18, 2, 22, 14 };
	/// <summary>
	/// Row i is toggle i's model and TreasureA i's settings: texture x, texture y, zoom, freq1,
	/// freq2.
	/// </summary>
	static readonly float[][] altMapValues =
	{
		new[] { 0.3f, 0.6f, 0.4f, 0.3f, 0.7f }, new[] { 0.75f, 0.2f, 0.8f, 0.6f, 0.4f }, new[] { 0.55f, 0.85f, 0.2f, 0.5f, 0.5f },
		new[] { 0.1f, 0.35f, 0.6f, 0.8f, 0.2f }
	};
	/// <summary>
	/// Indices into the 16 secret areas, so each must be below 16. They must also be distinct,
	/// since TreasureD i is stored in area oscilloAreas[i] and a repeat would overwrite an earlier
	/// one.
	/// </summary>
	static readonly int[] oscilloAreas = { 5, 10, 3, 12 };

	/// <summary>A toggle group of the menu (tab index) on the list area, rows 0.3 apart, 5 in view; the groups share the stick and arrows.</summary>
	static CustomToggleGroup MenuGroup(string name, int tab)
	{
		GameObject g = Obj(name, panels[2], 0.2f, 0.85f, -0.6f, 0.25f);
		CustomToggleGroup group = Add<CustomToggleGroup>(g);
		group.myCam = interfaceCam;
		group.layerKnobs = Knobs;
		group.myScroll = menuScroll;
		group.arrowUp = menuArrowUp;
		group.arrowDown = menuArrowDown;
		group.amountToggleArrows = 6;
		// It is placed above the tab's button (y 1.04 against 0.95) and is a child of the menu
		// panel, not of the group.
		group.mySymbolNew = Shape(name + "SymbolNew", panels[2], tabX[tab] + 0.11f, 1.04f, -0.15f, 0.05f);
		return group;
	}

	static CustomToggle MenuToggle(CustomToggleGroup group, string name, int tab, int i, CustomToggle.ModelType type, float[] values)
	{
		// Rows step 1.2 in the group's local units: row 0 at y -1.2 and row 2 at -3.6.
		CustomToggle t = Control<CustomToggle>(Box(name, group.gameObject, -3.71f, -1.2f - 1.2f * i, 2, 1, 1));
		t.myType = type;
		t.myModelValues = values;
		t.myTreasures = new List<Treasure>();
		// The message index is (tab, row): the third alt-map toggle gets (1, 2). BuildMenu's lists
		// hold 25 messages per tab, and the longest list here, scan, has 14 rows.
		t.indexMessage = new Vector2(tab, i);
		t.indexInList = i;
		// For example "Scan 3", the same text shown by its title object.
		t.myTitle = tabNames[tab] + " " + i;
		t.myTitleObject = UIText(name + "Title", t.gameObject, t.myTitle);
		t.myTitleObject.gameObject.layer = Interface;
		t.myTitleObject.transform.localPosition = new Vector3(1.6f, 0, 0);
		t.myPointActive = Shape(name + "Active", t.gameObject, -0.3f, 0, -0.1f, 0.3f);
		t.symbolNew = Shape(name + "New", t.gameObject, 0.35f, 0.35f, -0.1f, 0.25f);
		t.feedbackEmpty = Shape(name + "Empty", t.gameObject, 0.35f, -0.35f, -0.1f, 0.25f);
		return t;
	}

	static void BuildMenu()
	{
		GameObject menu = panels[2];
		customMenu = Add<CustomMenu>(Obj("CustomMenu", menu));
		// Four tabs but three lists: the Notes tab's group is left null.
		customMenu.ongletButtons = new CustomButtonClick[4];
		for (int i = 0; i < 4; i++)
			customMenu.ongletButtons[i] = PushButton("Tab" + tabNames[i], menu, tabX[i], 0.95f, tabNames[i], 0.26f, 0.15f);
		customMenu.positionLucioleCatch1 = Obj("LucioleCatch1", menu, tabX[0], 0.8f, -0.2f);
		customMenu.positionLucioleCatch2 = Obj("LucioleCatch2", menu, tabX[1], 0.8f, -0.2f);
		customMenu.positionLucioleCatch3 = Obj("LucioleCatch3", menu, tabX[2], 0.8f, -0.2f);

		// The stick and arrows must exist before the MenuGroup calls below, which copy these
		// statics into each group.
		menuScroll = Stick("StickMenu", menu, 0.45f, -0.6f);
		menuArrowUp = Shape("MenuArrowUp", menu, -0.7f, 0.74f, -0.15f, 0.08f);
		menuArrowDown = Shape("MenuArrowDown", menu, -0.7f, -0.98f, -0.15f, 0.08f);

		CustomToggleGroup scan = MenuGroup("ToggleGroupScan", 0);
		// 14 scan toggles, each modelling a single ramp index from scanRamps.
		for (int i = 0; i < scanRamps.Length; i++)
			MenuToggle(scan, "ToggleScan" + i, 0, i, CustomToggle.ModelType.ModelScan, new float[] { scanRamps[i] });
		CustomToggleGroup alt = MenuGroup("ToggleGroupAltMap", 1);
		for (int i = 0; i < altMapValues.Length; i++)
			MenuToggle(alt, "ToggleAltMap" + i, 1, i, CustomToggle.ModelType.ModelAltMap, altMapValues[i]);
		CustomToggleGroup osc = MenuGroup("ToggleGroupOscillo", 2);
		for (int i = 0; i < oscilloAreas.Length; i++)
			MenuToggle(osc, "ToggleOscillo" + i, 2, i, CustomToggle.ModelType.ModelOscillo, new float[] { oscilloAreas[i] });
		customMenu.toggleGroups = new[] { scan, alt, osc, null };

		// The models, on the right of the lists.
		world.altMapModel = BuildAltMap("AltMapModel", menu, 0.45f, 0.4f, true);
		// The model map is shrunk to 0.009 so it fits beside the lists.
		world.altMapModel.transform.localScale = Vector3.one * 0.009f;
		world.scanModel = Add<ScanModel>(Shape("ScanModel", menu, 0.45f, 0.4f, -0.1f, 0.7f));
		// Kept in a static for BuildTreasures, where SecretAreas displays through it.
		oscilloDisplay = Shape("OscilloModel", menu, 0.45f, 0.4f, -0.1f, 0.7f);

		ListMesages messages = Add<ListMesages>(Obj("ListMesages"));
		for (int l = 0; l < 4; l++)
		{
			string[] list = new string[25];
			// List l holds 25 strings named after tab l, such as "Oscillo message 3".
			for (int i = 0; i < 25; i++) list[i] = tabNames[l] + " message " + i;
			messages.listMessages.Add(list);
		}
		GameObject display = Obj("TextDisplayer", menu, 0.45f, -0.02f, -0.1f);
		Add<TextDisplayer>(display).myText = UIText("MenuMessage", display, " ");
	}

	static void BuildTreasures()
	{
		Add<TreasuresManager>(Obj("TreasuresManager"));
		// The indexes below assume element i is row i of each list, the order MenuToggle created
		// them in.
		CustomToggle[] scan = customMenu.toggleGroups[0].GetComponentsInChildren<CustomToggle>();
		CustomToggle[] alt = customMenu.toggleGroups[1].GetComponentsInChildren<CustomToggle>();
		CustomToggle[] osc = customMenu.toggleGroups[2].GetComponentsInChildren<CustomToggle>();

		// Prefabs: the hover target and the luciole (interface), the marker left on the terrain.
		GameObject target = Shape("TreasureTarget", null, 0, 0, 0, 0.5f);
		// The target and luciole go on the Interface layer; the terrain marker stays on layer 0.
		target.layer = Interface;
		GameObject luciole = Shape("Luciole", null, 0, 0, 0, 0.1f);
		luciole.layer = Interface;
		Add<LucioleTreasure>(luciole);
		GameObject repere = Shape("EmptyRepere", null, 0, 0, 0, 0.1f);
		Add<EmptyRepere>(repere);
		GameObject prefabTarget = Prefab(target), prefabLuciole = Prefab(luciole), prefabRepere = Prefab(repere);

		T MakeTreasure<T>(string name, Treasure.TypeTreasure type, float x, float y, CustomToggle findMe, CustomToggle unlock) where T : Treasure
		{
			GameObject g = Shape(name, null, 0, 0, 0, 0.3f);
			Add<BoxCollider>(g);
			T t = Add<T>(g);
			t.myTypeTreasure = type;
			t.posOnTexture = new Vector2(x, y);
			// Layer 0 is the one the main camera renders.
			t.myLayer = 1 << 0;
			t.prefabTarget = prefabTarget;
			t.prefabLuciole = prefabLuciole;
			t.prefabEmptyRepere = prefabRepere;
			t.toggleToFindMe = findMe;
			t.toggleToUnlock = unlock;
			return t;
		}

		// A: found with the alt map models (position, zoom, the square's two values).
		CustomToggle[] unlockA = { osc[1], scan[3], scan[7], scan[13] };
		// TreasureA1 takes row {0.75, 0.2, 0.8, 0.6, 0.4}: texture point (0.75, 0.2), zoom 0.8,
		// freqs 0.6 and 0.4. It is found with alt[1] and unlocks scan[3].
		for (int i = 0; i < 4; i++)
		{
			float[] v = altMapValues[i];
			TreasureA a = MakeTreasure<TreasureA>("TreasureA" + i, Treasure.TypeTreasure.TreasureAltMap, v[0], v[1], alt[i], unlockA[i]);
			a.myZoom = v[2];
			a.myFreq1 = v[3];
			a.myFreq2 = v[4];
			a.myAltMap = altMap;
		}

		// B: found with the radar (swirls orientation and force, the two heights).
		TreasureB b0 = MakeTreasure<TreasureB>("TreasureB0", Treasure.TypeTreasure.TreasureRadar, 0.2f, 0.3f, null, scan[5]);
		b0.valueSwirlsOrientation = 0.25f; b0.valueSwirlsStrength = 0.7f; b0.valueHeightA = 0.3f; b0.valueHeightB = 0.6f;
		TreasureB b1 = MakeTreasure<TreasureB>("TreasureB1", Treasure.TypeTreasure.TreasureRadar, 0.8f, 0.7f, null, scan[6]);
		b1.valueSwirlsOrientation = 0.6f; b1.valueSwirlsStrength = 0.3f; b1.valueHeightA = 0.7f; b1.valueHeightB = 0.2f;
		TreasureB b2 = MakeTreasure<TreasureB>("TreasureB2", Treasure.TypeTreasure.TreasureRadar, 0.45f, 0.1f, null, osc[3]);
		b2.valueSwirlsOrientation = 0.9f; b2.valueSwirlsStrength = 0.5f; b2.valueHeightA = 0.2f; b2.valueHeightB = 0.2f;
		TreasureB b3 = MakeTreasure<TreasureB>("TreasureB3", Treasure.TypeTreasure.TreasureRadar, 0.1f, 0.9f, null, scan[10]);
		b3.valueSwirlsOrientation = 0.4f; b3.valueSwirlsStrength = 0.9f; b3.valueHeightA = 0.8f; b3.valueHeightB = 0.8f;
		foreach (TreasureB b in new[] { b0, b1, b2, b3 })
		{
			// Each feedback shape is a root object, with the line, square and drop as its
			// children.
			b.myFeedback = Shape(b.name + "Feedback", null, 0, 0, 0, 0.4f);
			b.feedbackLine = Shape(b.name + "FeedbackLine", b.myFeedback);
			b.feedbackSquare = Shape(b.name + "FeedbackSquare", b.myFeedback);
			b.feedbackDrop = Shape(b.name + "FeedbackDrop", b.myFeedback);
		}

		// The colour panel: three nodes plugged into three inputs give the ramp (base 3).
		GameObject colors = panels[5];
		PanelColors panelColors = Add<PanelColors>(colors);
		panelColors.matFinalLandscape = matFinalLandscape;
		panelColors.inputs = new InputPanelColor[3];
		CustomMoverNode[] nodes = new CustomMoverNode[3];
		// Inputs sit at y 0.6, 0.1 and -0.4, with the nodes on the same rows at x -1.0. Node names
		// count from 1 while input names count from 0.
		for (int i = 0; i < 3; i++)
		{
			panelColors.inputs[i] = Add<InputPanelColor>(Shape("InputColor" + i, colors, -0.35f, 0.6f - 0.5f * i, -0.05f, 0.2f));
			panelColors.inputs[i].index = i;
			nodes[i] = Control<CustomMoverNode>(Box("NodeColor" + (i + 1), colors, -1.0f, 0.6f - 0.5f * i, -0.1f, 0.15f, 0.15f));
		}
		panelColors.mover1 = nodes[0];
		panelColors.mover2 = nodes[1];
		panelColors.mover3 = nodes[2];

		// C: found with the scan models (the ramp) and the scan, at the depth of their zoom.
		GameObject swirls = panels[3];
		Scan theScan = Add<Scan>(Obj("Scan"));
		theScan.myCustomButton = Switch("ScanButton", swirls, 0.7f, 0.35f);
		// scan[3] is both what TreasureA1 unlocks and what finds TreasureC1, which chains one
		// catch to the next search.
		CustomToggle[] findC = { scan[0], scan[3], scan[1], scan[2] }, unlockC = { osc[2], scan[4], scan[11], scan[12] };
		float[] depthC = { 0.1f, 0.2f, 0.15f, 0.05f };
		Vector2[] posC = { new Vector2(0.35f, 0.4f), new Vector2(0.65f, 0.75f), new Vector2(0.25f, 0.75f), new Vector2(0.9f, 0.45f) };
		for (int i = 0; i < 4; i++)
		{
			TreasureC c = MakeTreasure<TreasureC>("TreasureC" + i, Treasure.TypeTreasure.TreasureScan, posC[i].x, posC[i].y, findC[i], unlockC[i]);
			c.depthPos = depthC[i];
			c.myColorPanel = panelColors;
			// Presence lines stack down the swirls panel at y 0.4, 0.28, 0.16 and 0.04.
			c.presence = Add<PresenceLine>(Shape("PresenceLine" + i, swirls, 1.15f, 0.4f - 0.12f * i, -0.1f, 0.1f));
		}

		// D and the secret areas: knobs A, B, AB and the waves phase on an area's values.
		SecretAreas secret = Add<SecretAreas>(Obj("SecretAreas"));
		world.oscilloModel = secret;
		secret.oscilloModel = oscilloDisplay;
		secret.matTopography = matTopography;
		secret.matWaves = matWavesValues;
		secret.circleFeedback = Shape("OscilloCircle", oscilloDisplay, 0, 0, -0.1f);
		secret.middleFeedback = Shape("OscilloMiddle", oscilloDisplay, 0, 0, -0.2f);
		GameObject alt4 = panels[4];
		secret.theArrow = Obj("SecretArrow", alt4, 0, 0.1f, -0.2f);
		secret.theArrowIn = Shape("SecretArrowIn", secret.theArrow, 0, 0.3f, 0, 0.2f);
		secret.theBlueDisk = Shape("SecretBlueDisk", alt4, 0, 0.1f, -0.15f, 0.2f);
		secret.secretAreas = new SecretAreas.SecretArea[16];
		for (int i = 0; i < 16; i++)
		{
			// Areas form a 4×4 grid: column i%4 and row i/4 (integer division) map to 0.15 to
			// 0.85. Because 5 and 3 share no factor with 16, i*5%16 and i*3%16 give each area a
			// distinct depth and phase. For i = 5: x = y ≈ 0.383, z = 0.3 + 0.4·9/15 = 0.54, and
			// phi = 0.03 + 15/16 = 0.9675.
			secret.secretAreas[i] = new SecretAreas.SecretArea
			{
				myPosValues = new Vector3(0.15f + 0.7f * (i % 4) / 3, 0.15f + 0.7f * (i / 4) / 3, 0.3f + 0.4f * (i * 5 % 16) / 15),
				myPhi = 0.03f + (i * 3 % 16) / 16f,
				myArrow = Obj("SecretAreaArrow" + i, secret.gameObject),
				isAvailable = true
			};
		}
		CustomToggle[] unlockD = { alt[2], scan[8], scan[9], alt[3] };
		for (int i = 0; i < 4; i++)
		{
			TreasureD d = MakeTreasure<TreasureD>("TreasureD" + i, Treasure.TypeTreasure.TreasureOscillo, 0, 0, osc[i], unlockD[i]);
			d.indexModelOscillo = oscilloAreas[i];
			// Only areas 5, 10, 3 and 12 hold a treasure. Toggle osc[i] models the same area
			// index, so it guides to TreasureD i.
			secret.secretAreas[oscilloAreas[i]].myTreasure = d;
		}
	}
}
