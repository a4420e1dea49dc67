using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game afresh on level 0 with no save, in a folder of its own, as the example does.
public abstract class GameTest
{
	protected static readonly string SaveFile;

	static GameTest()
	{
		Application.persistentDataPath = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "wolf-tests-" + Environment.ProcessId)).FullName;
		SaveFile = Path.Combine(Application.persistentDataPath, "savegoat.ass");
		GameStart.Register();
	}

	protected GameTest()
	{
		Application.systemLanguage = SystemLanguage.English;
		I18n.LoadText();
		File.Delete(SaveFile);
		Restart();
	}

	// The next start of the game: Account reads the save file again, and level 0 is built anew.
	protected static void Restart()
	{
		typeof(Account).GetMethod("Load", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
		Time.timeScale = 1;
		Host.QuitRequested = false;
		Host.LoadLevel(0);
		Host.Run(0.1f);
	}

	// What the action printed.
	protected static string Printed(Action action)
	{
		var old = Console.Out;
		var output = new StringWriter();
		Console.SetOut(output);
		try { action(); }
		finally { Console.SetOut(old); }
		return output.ToString();
	}

	// Runs example commands and returns what they printed.
	protected static string Run(params string[] lines)
	{
		return Printed(() => { foreach (var line in lines) Commands.Run(line); });
	}

	protected static GameObject Obj(string name) { return Host.FindAny(name); }
	protected static T Get<T>(string name) { return Host.FindAny(name).GetComponent<T>(); }
}
