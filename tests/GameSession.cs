using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the program as start/ builds it: a fresh engine, a save folder of its own, a seeded
/// Random, and the console that a user types into.
/// </summary>
public class GameSession : IDisposable
{
	public readonly string saveFolder;
	readonly StringWriter output = new StringWriter();
	GameConsole console;
	int readFrom;

	public GameSession(string firstScene = "S0_Lobby", string saveFolder = null)
	{
		this.saveFolder = saveFolder ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", this.saveFolder);
		EngineHost.Reset();
		EngineHost.ExceptionCount = 0;
		UnityEngine.Random.InitState(7);
		N5UIDialogPlay.oncePlayed = false;
		console = new GameConsole(output);
		GameSetup.Boot(firstScene);
	}

	/// Runs the commands and returns what was printed meanwhile.
	public string Do(params string[] commands)
	{
		foreach (string command in commands)
		{
			console.Execute(command);
		}
		string all = output.ToString();
		string text = all.Substring(readFrom);
		readFrom = all.Length;
		return text;
	}

	/// From the lobby into the play scene's start screen, promotions closed.
	public string ToPlayIdle()
	{
		return Do("wait 1.5", "click ON_CLICK_PROMOTION_CLOSE", "click ON_CLICK_PLAY", "wait 3.5", "click ON_CLICK_PROMOTION_CLOSE");
	}

	/// From the start screen into a run, the five tips closed on the first run.
	public string StartRun()
	{
		string text = Do("click ON_CLICK_START", "wait 4");
		for (int i = 0; i < 5 && !N5Application.Static.IsDoneTip(); i++)
		{
			text += Do("click ON_CLICK_TIP_CLOSE", "wait 0.6");
		}
		return text;
	}

	/// Aims from the launcher at a point of the field and lets the knights fly until they are back.
	public string FireAt(Vector3 target, float seconds = 8f)
	{
		Vector3 from = Camera.main.WorldToScreenPoint(N5GameMaster.Static.playerScript.transform.position + Vector3.forward * 4f);
		Vector3 to = Camera.main.WorldToScreenPoint(target);
		return Do(Point("touch", from), Point("drag", to), Point("release", to), "wait " + seconds.ToString(CultureInfo.InvariantCulture));
	}

	public static string Point(string command, Vector3 screen)
	{
		return string.Format(CultureInfo.InvariantCulture, "{0} {1:F0} {2:F0}", command, screen.x, screen.y);
	}

	public void Dispose()
	{
		Assert.Equal(0, EngineHost.ExceptionCount);
		EngineHost.Reset();
		if (Directory.Exists(saveFolder))
		{
			Directory.Delete(saveFolder, true);
		}
	}
}
