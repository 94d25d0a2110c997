using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine's state is static: the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game through the player, as a user would, on a prefs file of its own that starts
/// empty (or with the given lines) and is kept between launches.
/// </summary>
public sealed class Game : IDisposable
{
	readonly string prefs = Path.GetTempFileName();
	readonly StringWriter output = new StringWriter();
	public Player player;

	public Game(params string[] prefsLines)
	{
		File.WriteAllLines(prefs, prefsLines);
		player = new Player(prefs, output);
	}

	/// <summary>Starts the game and waits until the intro has faded.</summary>
	public static Game Ready(params string[] prefsLines)
	{
		Game g = new Game(prefsLines);
		g.Do("wait 3.5");
		return g;
	}

	/// <summary>Quits (prefs written back) and launches again on the same prefs file.</summary>
	public void Relaunch()
	{
		player.End();
		player = new Player(prefs, output);
		Do("wait 3.5");
	}

	/// <summary>Runs commands; returns what they printed.</summary>
	public string Do(params string[] commands)
	{
		int from = output.GetStringBuilder().Length;
		foreach (string c in commands) player.Run(c);
		return output.ToString().Substring(from);
	}

	/// <summary>A left click on an object of the game (through the camera that shows it), at a point on the screen.</summary>
	public void Click(string name)
	{
		Do("point " + name);
		Assert.InRange(Input.mousePosition.x, 0, Screen.width);
		Assert.InRange(Input.mousePosition.y, 0, Screen.height);
		Do("frames 1", "down 0", "frames 1", "up 0", "frames 1");
	}

	/// <summary>Takes an object with the left button, moves the mouse by (dx, dy) pixels, lets go.</summary>
	public void Drag(string name, float dx, float dy, int frames = 10)
	{
		Do("point " + name, "frames 1", "down 0", "frames 1");
		Vector3 m = Input.mousePosition;
		Do(FormattableString.Invariant($"mouse {m.x + dx} {m.y + dy}"), "frames " + frames, "up 0", "frames 1");
	}

	public static T Get<T>(string name) => Player.Object(name).GetComponent<T>();

	public static Material Mat(string name) => Player.Object(name).GetComponent<Renderer>().sharedMaterial;

	public void Dispose()
	{
		Assert.Empty(Engine.errors);
		File.Delete(prefs);
	}
}
