using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The two scenes, built in code from the game's classes as Unity would read them from the scene
/// files: 0 "Intro" and 1 "MainScene". What Unity keeps in the inspector (value names, ranges,
/// secret values, texts) stands here; art is blank (plain materials, blank clips).
/// </summary>
public static partial class Scenes
{
	/// <summary>Layer of the panels, the menu and their controls: the interface camera shows it.</summary>
	public const int Interface = 8;
	public const int UILayer = 5;
	public static readonly LayerMask Knobs = 1 << Interface;

	public static void BuildIntro()
	{
		Add<Intro>(Obj("Intro"));
	}

	public static void BuildMain()
	{
		BuildCore();
		BuildPanels();
		BuildMenu();
		BuildTreasures();
		BuildFinal();
		BuildTags();
		BuildSave();
	}

	// ---- building blocks ----

	public static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, float scale = 1)
	{
		GameObject g = new GameObject(name);
		if (parent != null)
		{
			g.layer = parent.layer;
			g.transform.SetParent(parent.transform, false);
		}
		g.transform.localPosition = new Vector3(x, y, z);
		g.transform.localScale = Vector3.one * scale;
		return g;
	}

	/// <summary>A blank quad: renderer with its own material, and a box collider of its size.</summary>
	public static GameObject Box(string name, GameObject parent, float x, float y, float z, float w, float h, Material mat = null)
	{
		GameObject g = Obj(name, parent, x, y, z);
		g.transform.localScale = new Vector3(w, h, 0.1f);
		Add<MeshRenderer>(g).sharedMaterial = mat ?? Mat(name);
		Add<BoxCollider>(g);
		return g;
	}

	/// <summary>A blank quad that nothing clicks: renderer only.</summary>
	public static GameObject Shape(string name, GameObject parent, float x = 0, float y = 0, float z = 0, float scale = 1, Material mat = null)
	{
		GameObject g = Obj(name, parent, x, y, z, scale);
		Add<MeshRenderer>(g).sharedMaterial = mat ?? Mat(name);
		return g;
	}

	public static TextMesh Caption(string name, GameObject parent, string text, float x = 0, float y = 0, float z = 0)
	{
		GameObject g = Shape(name, parent, x, y, z);
		TextMesh t = Add<TextMesh>(g);
		t.text = text;
		return t;
	}

	public static Material Mat(string name) => new Material(Shader.Find(name)) { name = name };

	public static T Add<T>(GameObject g) where T : Component => g.AddComponent<T>();

	public static AudioClip Clip(string name, float seconds = 2) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);

	public static AudioSource Source(GameObject parent, string clip, bool loop = true)
	{
		AudioSource s = Add<AudioSource>(Obj(clip, parent));
		s.clip = Clip(clip);
		s.loop = loop;
		return s;
	}

	/// <summary>A template that the frame loop doesn't run, for Instantiate.</summary>
	public static GameObject Prefab(GameObject g) => Engine.MakePrefab(g);

	// ---- uGUI ----

	public static GameObject UI(string name, GameObject parent)
	{
		GameObject g = new GameObject(name, typeof(RectTransform)) { layer = UILayer };
		if (parent != null) g.transform.SetParent(parent.transform, false);
		return g;
	}

	public static Text UIText(string name, GameObject parent, string text = "")
	{
		Text t = Add<Text>(UI(name, parent));
		t.text = text;
		return t;
	}

	public static Button UIButton(string name, GameObject parent, UnityEngine.Events.UnityAction onClick)
	{
		GameObject g = UI(name, parent);
		Add<Image>(g);
		UIText(name + "Text", g, name);
		Button b = Add<Button>(g);
		b.onClick.AddListener(onClick);
		return b;
	}

	public static InputField UIInput(string name, GameObject parent)
	{
		GameObject g = UI(name, parent);
		Add<Image>(g);
		InputField f = Add<InputField>(g);
		f.textComponent = UIText(name + "Text", g);
		return f;
	}

	public static Slider UISlider(string name, GameObject parent, float min, float max, float value, UnityEngine.Events.UnityAction<float> onChange)
	{
		GameObject g = UI(name, parent);
		Add<Image>(UI("Background", g));
		GameObject fill = UI("Fill", g);
		Add<Image>(fill);
		Slider s = Add<Slider>(g);
		s.fillRect = (RectTransform)fill.transform;
		s.minValue = min;
		s.maxValue = max;
		s.value = value;
		if (onChange != null) s.onValueChanged.AddListener(onChange);
		return s;
	}

	public static Toggle UIToggle(string name, GameObject parent, bool on, UnityEngine.Events.UnityAction<bool> onChange)
	{
		GameObject g = UI(name, parent);
		Add<Image>(g);
		UIText(name + "Text", g, name);
		Toggle t = Add<Toggle>(g);
		t.isOn = on;
		if (onChange != null) t.onValueChanged.AddListener(onChange);
		return t;
	}
}
