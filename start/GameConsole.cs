/*
 * Drives the game from text. Run feeds lines to Execute until the input ends or Execute returns
 * false. Execute splits each line on spaces and dispatches it. Input commands set touch or key
 * state in EngineHost, then step frames so the game sees it; wait runs frames for a number of
 * seconds. Show prints the scene, the state machines, visible texts, buttons, monsters and knights
 * in flight.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The console in place of a screen: each command feeds input or runs frames; between commands the
/// game does not advance.
/// </summary>
public class GameConsole
{
	const string HELP = "commands: wait SECONDS | click NAME [ARG] | touch X Y | drag X Y | release X Y | back | show | help | quit";

	readonly TextWriter output;

	public GameConsole(TextWriter output)
	{
		this.output = output;
		// EngineHost writes to the same writer, so its messages interleave with the command
		// output.
		EngineHost.Output = output;
	}

	public static void Run(TextReader input, TextWriter output)
	{
		GameConsole console = new GameConsole(output);
		string line;
		// The body is empty; reading and executing happen in the condition, which ends at end of
		// input or when the session is over.
		while ((line = input.ReadLine()) != null && console.Execute(line))
		{
		}
	}

	/// Runs one command; false once the session is over (quit, or the game quit itself).
	public bool Execute(string line)
	{
		// RemoveEmptyEntries ignores repeated spaces, so "touch  10 20" gives ["touch", "10",
		// "20"].
		string[] arg = line.Trim().Split(new[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
		if (arg.Length == 0)
			return true;
		// A missing argument or an unparsable number prints the help text and keeps the session
		// going; other exceptions propagate.
		try
		{
			Command(arg);
		}
		catch (System.Exception e) when (e is System.FormatException || e is System.IndexOutOfRangeException)
		{
			output.WriteLine(HELP);
		}
		// This is checked after every command, failed ones included, because any frame stepped may
		// have made the game quit.
		if (EngineHost.QuitRequested)
			output.WriteLine("[quit]");
		// "quit" does nothing in Command and ends the session here by returning false.
		return arg[0] != "quit" && !EngineHost.QuitRequested;
	}

	void Command(string[] arg)
	{
		switch (arg[0])
		{
			case "quit":
				break;
			case "wait":
				EngineHost.Run(Number(arg, 1));
				break;
			case "click":
				Click(arg[1], arg.Length > 2 ? arg[2] : null);
				break;
			case "touch":
				Touch(arg, TouchPhase.Began);
				break;
			case "drag":
				Touch(arg, TouchPhase.Moved);
				break;
			case "release":
				Touch(arg, TouchPhase.Ended);
				break;
			case "back":
				// One frame is stepped after the Escape release so the game can react to it.
				EngineHost.KeyUp(KeyCode.Escape);
				EngineHost.Step();
				break;
			case "show":
				Show();
				break;
			default:
				output.WriteLine(HELP);
				break;
		}
	}

	static float Number(string[] arg, int index)
	{
		// InvariantCulture makes "0.5" parse the same under any system locale.
		return float.Parse(arg[index], CultureInfo.InvariantCulture);
	}

	void Touch(string[] arg, TouchPhase phase)
	{
		EngineHost.SetTouch(new Vector2(Number(arg, 1), Number(arg, 2)), phase);
		EngineHost.Step();
		EngineHost.Step();
	}

	/// The first active, interactable button of that name (and that string argument, when given).
	void Click(string name, string argument)
	{
		foreach (GameObject go in EngineHost.AllLive())
		{
			Button button = go.GetComponent<Button>();
			// A missing component converts to false. The argument filter tells apart buttons that
			// share a name.
			if (go.name == name && button && button.enabled && button.interactable && (argument == null || Argument(button) == argument))
			{
				button.onClick.Invoke();
				EngineHost.Step();
				return;
			}
		}
		// When nothing matches, no frame is stepped.
		output.WriteLine("no active, interactable button " + name);
	}

	static string Argument(Button button)
	{
		// Only the first persistent onClick call is read. A button with none matches only when no
		// argument was given.
		List<PersistentCall> list = button.onClick.m_PersistentCalls;
		return list.Count > 0 ? list[0].argument : null;
	}

	void Show()
	{
		output.WriteLine("scene " + EngineHost.ActiveScene + State());
		List<string> texts = new List<string>(), buttons = new List<string>(), monsters = new List<string>(), knights = new List<string>();
		foreach (GameObject go in EngineHost.AllLive())
		{
			Text text = go.GetComponent<Text>();
			N5UnitEnemyBase mob = go.GetComponent<N5UnitEnemyBase>();
			N5UnitMyBase unit = go.GetComponent<N5UnitMyBase>();
			Button button = go.GetComponent<Button>();
			// Texts inside a monster are left out because the monster line shows its hp. A text
			// named "label" gets its parent's name so buttons' labels can be told apart.
			if (text && text.enabled && !InMonster(go.transform))
				texts.Add((go.name == "label" ? go.transform.parent.name + "/" : "") + go.name + "=\"" + text.text + "\"");
			if (button)
				buttons.Add(go.name + (button.interactable ? "" : "(off)"));
			if (mob)
				monsters.Add(mob.name.Replace("(Clone)", "") + " tile " + mob.tileX + "," + mob.tileZ + " hp " + mob.textHP.text);
			if (unit)
				knights.Add(string.Format(CultureInfo.InvariantCulture, "({0:F1},{1:F1})", go.transform.position.x, go.transform.position.z));
		}
		output.WriteLine("texts: " + string.Join(" ", texts));
		output.WriteLine("buttons: " + string.Join(" ", buttons));
		// The monster, knight and launcher lines appear only while an N5GameMaster exists.
		if (N5GameMaster.Static)
		{
			output.WriteLine("monsters: " + string.Join(" | ", monsters));
			output.WriteLine("knights in flight: " + knights.Count + " " + string.Join(" ", knights));
			Transform launcher = N5GameMaster.Static.playerScript ? N5GameMaster.Static.playerScript.transform : null;
			if (launcher && Camera.main)
			{
				Vector3 screen = Camera.main.WorldToScreenPoint(launcher.position);
				output.WriteLine(string.Format(CultureInfo.InvariantCulture, "launcher x {0:F1} screen {1:F0} {2:F0}", launcher.position.x, screen.x, screen.y));
			}
		}
	}

	static string State()
	{
		N5GameMaster gm = N5GameMaster.Static;
		if (!gm)
			return "";
		return " game " + gm.GetState() + " force " + gm.enemyForce.GetState() + (gm.playerScript ? " launcher " + gm.playerScript.GetState() : "")
			+ " gold " + N5Inven.Static.gold + " time x" + Time.timeScale;
	}

	static bool InMonster(Transform t)
	{
		// The walk goes up through the parents until the root's parent, which is null.
		for (; t; t = t.parent)
			if (t.GetComponent<N5UnitEnemyBase>())
				return true;
		return false;
	}
}
