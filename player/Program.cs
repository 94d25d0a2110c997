using System;
using System.IO;

/// <summary>
/// The start: plays the game from a script of commands (a file, else standard input), one a line.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		string prefs = "playerprefs.txt", script = null;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--prefs" && i + 1 < args.Length) prefs = args[++i];
			else script = args[i];
		}
		Player player = new Player(prefs, Console.Out);
		TextReader input = script == null ? Console.In : new StreamReader(script);
		string line;
		while (!player.quit && (line = input.ReadLine()) != null)
			player.Run(line);
		player.End();
		return 0;
	}
}
