// Plain stand-in for Unity's runtime services: Time, Input (fed by the host), Screen, Cursor, Debug,
// Application, SceneManager and PlayerPrefs (kept in memory; the host loads and saves the file).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static int frameCount { get; private set; }
		internal static float levelStart;
		public static float timeSinceLevelLoad => time - levelStart;
		/// <summary>
		/// Every frame here lasts exactly 1/60 s and time moves only when the host steps it; in
		/// Unity, deltaTime is the measured length of the last frame.
		/// </summary>
		const float frameStep = 1f / 60f;
		internal static void Advance() { deltaTime = frameStep; time += frameStep; frameCount++; }
		internal static void Reset() { deltaTime = 0; time = 0; frameCount = 0; levelStart = 0; }
	}

	public enum KeyCode
	{
		Return, Escape, Space, M, F3, F9
	}

	/// <summary>Input as the host feeds it: the mouse, buttons and keys pressed this frame, the wheel.</summary>
	public static class Input
	{
		public static Vector3 mousePosition { get; set; }
		static readonly bool[] down = new bool[3], up = new bool[3];
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		static float scroll;

		public static bool GetMouseButtonDown(int b) => down[b];
		public static bool GetMouseButtonUp(int b) => up[b];
		public static bool GetKeyDown(KeyCode k) => keysDown.Contains(k);
		/// <summary>
		/// Only the scroll wheel is fed. Any other axis, such as Mouse X, which Unity reports from
		/// mouse motion, reads 0 here.
		/// </summary>
		public static float GetAxis(string name) => name == "Mouse ScrollWheel" ? scroll : 0;

		public static void PressButton(int b) { down[b] = true; }
		public static void ReleaseButton(int b) { up[b] = true; }
		public static void PressKey(KeyCode k) { keysDown.Add(k); }
		public static void Scroll(float d) { scroll = d; }
		internal static void EndFrame()
		{
			Array.Clear(down, 0, 3); Array.Clear(up, 0, 3);
			keysDown.Clear(); scroll = 0;
		}
		internal static void Reset() { EndFrame(); mousePosition = Vector3.zero; }
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 800;
	}

	public static class Cursor
	{
		public static bool visible = true;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Application
	{
		/// <summary>
		/// This only sets a flag for the host, where Unity's Quit closes the player.
		/// </summary>
		public static void Quit() { Engine.quitRequested = true; }
		[Obsolete] public static void LoadLevel(int index) { Engine.RequestLoad(index); }
	}

	/// <summary>Kept in memory; the host reads and writes the file between launches, as Unity keeps them.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static void SetFloat(string key, float v) { values[key] = v; }
		public static void SetInt(string key, int v) { values[key] = v; }
		public static void SetString(string key, string v) { values[key] = v; }
		public static float GetFloat(string key) => GetFloat(key, 0);
		public static float GetFloat(string key, float def) => values.TryGetValue(key, out object v) && v is float f ? f : def;
		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int def) => values.TryGetValue(key, out object v) && v is int i ? i : def;
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string def) => values.TryGetValue(key, out object v) && v is string s ? s : def;

		/// <summary>
		/// Keys, Show and the file methods have no Unity counterpart; Unity's PlayerPrefs gives no
		/// way to list keys.
		/// </summary>
		public static IEnumerable<string> Keys => values.Keys.OrderBy(k => k, StringComparer.Ordinal);
		public static string Show(string key) => values.TryGetValue(key, out object v) ? Convert.ToString(v, CultureInfo.InvariantCulture) : null;

		/// <summary>Host: reads the file of a previous launch (one "type key value" a line).</summary>
		public static void LoadFile(string path)
		{
			values.Clear();
			if (!File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path))
			{
				string[] p = line.Split('\t');
				if (p.Length != 3) continue;
				string key = Unescape(p[1]), val = Unescape(p[2]);
				values[key] = p[0] == "f" ? float.Parse(val, CultureInfo.InvariantCulture)
					: p[0] == "i" ? (object)int.Parse(val, CultureInfo.InvariantCulture) : val;
			}
		}

		/// <summary>Host: writes them back at quit.</summary>
		public static void SaveFile(string path)
		{
			File.WriteAllLines(path, values.OrderBy(kv => kv.Key, StringComparer.Ordinal).Select(kv =>
				(kv.Value is float ? "f" : kv.Value is int ? "i" : "s") + "\t" + Escape(kv.Key) + "\t" +
				Escape(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
		}

		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		static string Unescape(string s)
		{
			var sb = new System.Text.StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char c = s[++i];
					sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
				}
				else sb.Append(s[i]);
			}
			return sb.ToString();
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string name) { Engine.RequestLoad(name); }
	}
}

namespace UnityEngine.EventSystems
{
	// The scripts only name the namespace.
	public class EventSystem : Behaviour { }
}
