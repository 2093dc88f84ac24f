using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;
using Object = UnityEngine.Object;

// Starts a scene as `dotnet run --project example -- SCENE` does, from a fresh PlayerPrefs file, and drives it with the
// host's own commands.
public static class Play
{
	public static void Start(string scene, int width = 1080, int height = 1920, bool keepPrefs = false)
	{
		if (!keepPrefs) PlayerPrefs.path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".prefs.json");
		Screen.width = width;
		Screen.height = height;
		Advertisement.result = ShowResult.Finished;
		Advertisement.ready = true;
		UnityPurchasing.approveNextPurchase = false;
		Scenes.Build(scene);
	}

	// The game scene past its first-start How to Play panel.
	public static GameController StartGame()
	{
		Start("game");
		Run("click HowToPlayPanelController hide");
		return GameController.instance;
	}

	// Runs the commands and returns what they printed; a command that threw fails the test.
	public static string Run(params string[] commands)
	{
		TextWriter console = Console.Out;
		var output = new StringWriter();
		Console.SetOut(output);
		try
		{
			foreach (string c in commands) Program.Execute(c);
		}
		finally
		{
			Console.SetOut(console);
		}
		string text = output.ToString();
		Assert.DoesNotContain("Exception in", text);
		Assert.DoesNotContain("error in '", text);
		return text;
	}

	public static T Get<T>() => Object.FindObjectsOfType<T>(true).First();

	public static GameObject Find(string name) => Engine.objects.First(g => g.name == name);

	// The `show` line of one object's text.
	public static string Text(string output, string name) =>
		output.Split('\n').Last(l => l.StartsWith(name + ": ")).Substring(name.Length + 2).Trim();
}
