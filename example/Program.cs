// The start of Dead Waves outside Unity: reads the options and the input script, sets the stand-in's
// settings, registers the scenes in build order and runs the frame loop from scene 0 ("choose").
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	const string Usage = "usage: dotnet run --project example -- [--data DIR] [--editor] [--help-url URL] INPUT";

	public static int Main(string[] args)
	{
		string input = null, data = null, helpUrl = null;
		bool editor = false;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
			else if (args[i] == "--help-url" && i + 1 < args.Length) helpUrl = args[++i];
			else if (args[i] == "--editor") editor = true;
			else if (!args[i].StartsWith("--") && input == null) input = args[i];
			else { Console.Error.WriteLine(Usage); return 2; }
		}
		if (input == null || !File.Exists(input)) { Console.Error.WriteLine(Usage); return 2; }
		Start(File.ReadAllText(input), data, editor, helpUrl);
		return 0;
	}

	// Sets the stand-in's settings, registers the scenes and runs the input script; onFrame (for tests) is
	// called after each frame with the real time.
	public static void Start(string script, string data, bool editor, string helpUrl, Action<float> onFrame = null)
	{
		if (data != null) Application.persistentDataPath = Path.GetFullPath(data);
		Application.platform = editor ? RuntimePlatform.WindowsEditor : RuntimePlatform.Android;
		Scenes.HelpUrl = helpUrl ?? new Uri(Path.Combine(AppContext.BaseDirectory, "help") + "/").AbsoluteUri;
		Scenes.Register();
		Runner.Run(script, onFrame);
	}
}
