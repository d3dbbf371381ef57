using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

// Runs the game as the example starts it: its scenes, the stand-in's frame loop and an input script.
static class Game
{
	public const string ToSelector = "1.5 tap 300 360\n";
	public const string ToArena = ToSelector + "2.5 tap 640 100\n";
	public static string Data;

	// Fresh saved data (PlayerPrefs lines "KIND KEY VALUE") unless keepData; the steps run after the frame at their time.
	public static string Run(string script, string prefs = null, bool editor = false, string helpUrl = null, bool keepData = false, params (float time, Action step)[] steps)
	{
		if (!keepData)
		{
			// Each run gets a new temporary folder, so saved data never carries between tests.
			// keepData reuses the last Data and so needs an earlier run.
			Data = Path.Combine(Path.GetTempPath(), "deadwaves-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Data);
		}
		// The file's fields are tab-separated, so spaces in prefs become tabs; a key or value
		// containing a space cannot be given.
		if (prefs != null) File.WriteAllText(Path.Combine(Data, "PlayerPrefs.txt"), prefs.Replace(' ', '\t'));
		var output = new StringWriter();
		Runner.Out = output;
		// OrderBy is stable, so steps at the same time run in the order given.
		var todo = steps.OrderBy(s => s.time).ToList();
		Program.Start(script, Data, editor, helpUrl, t =>
		{
			// Runs each due step once, after the frame, with 1 ms slack for float frame times.
			while (todo.Count > 0 && todo[0].time <= t + 1e-3f) { todo[0].step(); todo.RemoveAt(0); }
		});
		return output.ToString();
	}

	public static string Prefs(string key)
	{
		// Gives null when the key is missing; a missing file throws.
		string line = File.ReadAllLines(Path.Combine(Data, "PlayerPrefs.txt")).FirstOrDefault(l => l.Split('\t')[1] == key);
		return line == null ? null : line.Split('\t')[2];
	}

	public static T Script<T>(string objectName) where T : Component { return (T)GameObject.Find(objectName).GetComponent(typeof(T)); }

	// The last screen printed before the time given.
	public static string ScreenAt(string output, float time)
	{
		string[] screens = output.Split("--- ");
		// The output is split on "--- " markers that begin with the frame time. The last one at or
		// before time is taken, and Last throws if there is none.
		return screens.Last(s => s.Length > 0 && char.IsDigit(s[0]) && float.Parse(s.Split(' ')[0], System.Globalization.CultureInfo.InvariantCulture) <= time);
	}

	/// <summary>
	/// Deals 1000 damage at the given height; the rest of the array is left at 0.
	/// </summary>
	public static void Kill(Transform zombie, float height) { zombie.gameObject.SendMessage("ApplyDamage", new float[] { 1000, height, 0, 0, 0 }); }
	public static Transform[] LiveZombies() { return GameManager.zombies.Where(z => z.gameObject.active).ToArray(); }
}
