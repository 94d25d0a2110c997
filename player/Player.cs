/*
 * Drives the game without a window from text commands. The constructor resets the engine,
 * registers the two scene builders, loads prefs from a file and loads the first scene. Run splits
 * each line into a command word, one argument and the rest, and Command sends it to frame
 * stepping, simulated input, edits of named UI controls or printouts. Frames advances the engine
 * one frame at a time until quit is set, either by the "quit" command or by the engine's quit
 * request. Names resolve through Object and Find, whose ArgumentException Run prints instead of
 * stopping; End writes the prefs back after the last command.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part: registers the two scenes, runs the frames at 60 per second, feeds input from
/// commands and prints what the screen would show. PlayerPrefs come from a file and go back to it.
/// </summary>
public class Player
{
	readonly string prefsFile;
	readonly TextWriter output;
	/// <summary>
	/// Set by the "quit" command or copied from Engine.quitRequested, and never cleared; Frames and
	/// Program's read loop both stop once it is true.
	/// </summary>
	public bool quit;

	public Player(string prefsFile, TextWriter output)
	{
		this.prefsFile = prefsFile;
		this.output = output;
		// The engine is reset and its scene list emptied before registering, so a second Player
		// doesn't inherit the first one's scenes.
		Engine.Reset();
		Engine.ClearScenes();
		Engine.RegisterScene("Intro", Scenes.BuildIntro);
		Engine.RegisterScene("MainScene", Scenes.BuildMain);
		// Prefs are loaded before the first scene loads, so scene code already sees the saved
		// values.
		PlayerPrefs.LoadFile(prefsFile);
		Engine.LoadScene(0);
	}

	/// <summary>Writes the prefs back, as Unity keeps them between launches.</summary>
	public void End()
	{
		PlayerPrefs.SaveFile(prefsFile);
	}

	public void Frames(int n)
	{
		// quit is checked before each frame: "frames 100" with a quit request raised on frame 10
		// runs 10 frames and then stops.
		for (int i = 0; i < n && !quit; i++)
		{
			Engine.Frame();
			if (Engine.quitRequested) quit = true;
		}
	}

	public void Run(string line)
	{
		// With a count of 3 the last piece keeps its inner spaces: "type NameField hello world"
		// gives rest "hello world". Blank lines and lines starting with # do nothing.
		string[] p = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		if (p.Length == 0 || p[0].StartsWith("#")) return;
		// A missing argument reaches Command as null; float.Parse and int.Parse then throw
		// ArgumentNullException, and Enum.Parse throws ArgumentException on an unknown key name,
		// so these are printed here too.
		try { Command(p[0], p.Length > 1 ? p[1] : null, p.Length > 2 ? p[2] : null); }
		catch (ArgumentException e) { output.WriteLine(e.Message); }
	}

	void Command(string command, string arg, string rest)
	{
		switch (command)
		{
			// Seconds become frames at 60 per second: "wait 0.5" runs RoundToInt(30) = 30 frames.
			case "wait": Frames(Mathf.RoundToInt(F(arg) * 60)); break;
			case "frames": Frames(int.Parse(arg)); break;
			case "mouse": Input.mousePosition = new Vector3(F(arg), F(rest), 0); break;
			case "point": Point(arg); break;
			case "down": Input.PressButton(int.Parse(arg)); break;
			case "up": Input.ReleaseButton(int.Parse(arg)); break;
			case "scroll": Input.Scroll(F(arg)); break;
			case "key": Input.PressKey(Enum.Parse<KeyCode>(arg)); break;
			// With no text after the name, the field is set to "".
			case "type": Find<InputField>(arg).text = rest ?? ""; break;
			case "click": Find<Button>(arg).onClick.Invoke(); break;
			case "toggle": Find<Toggle>(arg).isOn = !Find<Toggle>(arg).isOn; break;
			case "slide": Find<Slider>(arg).value = F(rest); break;
			case "screen": PrintScreen(arg); break;
			case "show": Show(arg); break;
			case "prefs":
				// With no argument every key is listed; with one, only that exact key.
				foreach (string k in PlayerPrefs.Keys.Where(k => arg == null || k == arg))
					output.WriteLine($"{k} = {PlayerPrefs.Show(k)}");
				break;
			case "quit": quit = true; break;
			default: output.WriteLine("unknown command: " + command); break;
		}
	}

	/// <summary>
	/// Floats show at most four decimals in invariant culture: 0.5f prints "0.5" and 1f prints "1".
	/// </summary>
	static string Value(object v) => v is float f ? f.ToString("0.####", CultureInfo.InvariantCulture) : Convert.ToString(v, CultureInfo.InvariantCulture);

	/// <summary>
	/// Invariant culture, so "0.5" parses the same under any system locale.
	/// </summary>
	static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	/// <summary>
	/// If several objects share a name, active ones come first. OrderBy is stable, so among equals
	/// the engine's own order decides.
	/// </summary>
	public static GameObject Object(string name) =>
		Engine.Objects().Where(g => g.name == name).OrderBy(g => g.activeInHierarchy ? 0 : 1).FirstOrDefault()
		?? throw new ArgumentException("no object named " + name);

	static T Find<T>(string name) where T : Component =>
		Object(name).GetComponent<T>() ?? throw new ArgumentException(name + " is no " + typeof(T).Name);

	/// <summary>The camera that shows an object: the one whose culling mask holds its layer.</summary>
	public static Camera CameraFor(GameObject g) =>
		Engine.Objects().Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<Camera>())
			.Where(c => c.enabled && (c.cullingMask & (1 << g.layer)) != 0).OrderByDescending(c => c.depth).First();

	/// <summary>The mouse onto an object: the centre of its collider (else its position) on screen.</summary>
	public static void Point(string name)
	{
		GameObject g = Object(name);
		Collider c = g.GetComponent<Collider>();
		// The collider's centre is used when there is one. The camera is the highest-depth enabled
		// camera that renders the object's layer.
		Vector3 s = CameraFor(g).WorldToScreenPoint(c != null ? c.bounds.center : g.transform.position);
		Input.mousePosition = new Vector3(s.x, s.y, 0);
	}

	void PrintScreen(string word)
	{
		// Case-insensitive substring match, and a null word matches everything. Each kind is
		// matched with a prefix, such as "label " or "sound ", so "screen sound" lists only
		// sounds.
		bool Match(string s) => word == null || s.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0;
		var live = Engine.Objects().Where(g => g.activeInHierarchy).ToList();
		foreach (Text t in live.SelectMany(g => g.GetComponents<Text>()).Where(t => t.enabled && t.text != ""))
			if (Match(t.name + " " + t.text)) output.WriteLine($"text {t.name}: \"{t.text}\" alpha {Alpha(t):0.##}");
		foreach (TextMesh t in live.SelectMany(g => g.GetComponents<TextMesh>()).Where(t => t.text != ""))
		{
			Renderer r = t.GetComponent<Renderer>();
			// A TextMesh counts as shown when it has no Renderer or its Renderer is enabled.
			if ((r == null || r.enabled) && Match(t.name + " " + t.text)) output.WriteLine($"text {t.name}: \"{t.text}\" alpha {t.color.a:0.##}");
		}
		foreach (var l in GUI.labels) if (Match("label " + l.text)) output.WriteLine($"label \"{l.text}\" at ({l.rect.x:0}, {l.rect.y:0})");
		// Renderers are matched by object name only and printed with both world and screen
		// position.
		foreach (Renderer r in live.SelectMany(g => g.GetComponents<Renderer>()).Where(r => r.enabled))
			if (Match(r.name))
			{
				Vector3 s = CameraFor(r.gameObject).WorldToScreenPoint(r.transform.position);
				output.WriteLine($"object {r.name} at {r.transform.position} screen ({s.x:0}, {s.y:0})");
			}
		// Sources at volume 0.001 or below are left out, so faded-out sounds don't show.
		foreach (AudioSource a in live.SelectMany(g => g.GetComponents<AudioSource>()).Where(a => a.enabled && a.isPlaying && a.volume > 0.001f))
			if (Match("sound " + a.clip.name)) output.WriteLine($"sound {a.clip.name} volume {a.volume:0.##} pitch {a.pitch:0.##}");
	}

	// A text's material may fade it too (_MyAlpha), as the game's text shader does.
	static float Alpha(Text t) => t.color.a * (t.material.HasProperty("_MyAlpha") ? t.material.GetFloat("_MyAlpha") : 1);

	void Show(string name)
	{
		GameObject g = Object(name);
		Transform t = g.transform;
		output.WriteLine($"{g.name}: active {g.activeInHierarchy} position {t.position} local {t.localPosition} euler {t.eulerAngles} scale {t.localScale}");
		output.WriteLine("  components: " + string.Join(", ", g.GetComponents<Component>().Select(c => c.GetType().Name)));
		Renderer r = g.GetComponent<Renderer>();
		if (r != null)
			output.WriteLine($"  renderer {(r.enabled ? "on" : "off")}: " + (r.sharedMaterial == null ? "" : string.Join(" ", r.sharedMaterial.Describe())));
		foreach (MonoBehaviour m in g.GetComponents<MonoBehaviour>())
		{
			// GetFields returns public fields only. Static ones and types other than primitives,
			// enums, strings and 2D or 3D vectors are skipped, leaving what Value can print on one
			// line.
			output.WriteLine($"  {m.GetType().Name}: " + string.Join(" ", m.GetType().GetFields()
				.Where(f => !f.IsStatic && (f.FieldType.IsPrimitive || f.FieldType.IsEnum || f.FieldType == typeof(string) || f.FieldType == typeof(Vector2) || f.FieldType == typeof(Vector3)))
				.Select(f => $"{f.Name}={Value(f.GetValue(m))}")));
			// The materials the script writes (a control's myMat): their values too.
			foreach (Material mat in m.GetType().GetFields().Where(f => f.FieldType == typeof(Material)).Select(f => (Material)f.GetValue(m)).Where(x => x != null))
				output.WriteLine($"  material {mat.name}: " + string.Join(" ", mat.Describe()));
		}
		// Unlike screen, this alpha is the colour's alone, without the material's _MyAlpha factor.
		foreach (Text x in g.GetComponents<Text>()) output.WriteLine($"  text \"{x.text}\" alpha {x.color.a:0.##}");
		foreach (TextMesh x in g.GetComponents<TextMesh>()) output.WriteLine($"  text \"{x.text}\" alpha {x.color.a:0.##}");
	}
}
