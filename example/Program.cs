using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's part of a run: builds the scene, runs frames and turns each command line into
/// input, then prints what the screen shows.
/// </summary>
public static class Host
{
	public const float CommandTime = 0.5f;

	static float Number (string word)
	{
		return float.Parse (word, CultureInfo.InvariantCulture);
	}

	/// <summary>Runs one command, then a short while of frames; answers the screen dump.</summary>
	public static string Do (string command)
	{
		string[] words = command.Split (new [] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		switch (words.Length == 0 ? string.Empty : words [0]) {
		case "left":
			Input.PressKey (KeyCode.LeftArrow);
			break;
		case "right":
			Input.PressKey (KeyCode.RightArrow);
			break;
		case "up":
			Input.PressKey (KeyCode.UpArrow);
			break;
		case "down":
			Input.PressKey (KeyCode.DownArrow);
			break;
		case "back":
			Input.PressKey (KeyCode.Escape);
			break;
		case "swipe":
			Input.Swipe (new Vector2 (Number (words [1]), Number (words [2])), new Vector2 (Number (words [3]), Number (words [4])));
			break;
		case "click":
			if (!Click (string.Join (" ", words.Skip (1))))
				return "nothing to click: " + string.Join (" ", words.Skip (1));
			break;
		case "wait":
			Engine.Run (Number (words [1]));
			break;
		case "quit":
			Application.Quit ();
			break;
		default:
			return "commands: left, right, up, down, back, swipe X1 Y1 X2 Y2, click NAME, wait SECONDS, quit";
		}
		Engine.Run (CommandTime);
		return Engine.Dump ();
	}

	/// <summary>Presses the first active button or toggle whose object name or label is the name.</summary>
	static bool Click (string name)
	{
		foreach (GameObject go in Engine.ActiveObjects ()) {
			Button button = go.GetComponent<Button> ();
			Toggle toggle = go.GetComponent<Toggle> ();
			Text[] labels = go.GetComponentsInChildren<Text> ();
			if (button == null && toggle == null)
				continue;
			if (!string.Equals (go.name, name, StringComparison.OrdinalIgnoreCase) && (labels.Length == 0 || !string.Equals (labels [0].text, name, StringComparison.OrdinalIgnoreCase)))
				continue;
			Input.mousePosition = go.transform.position;
			if (button != null)
				button.onClick.Invoke ();
			else
				toggle.isOn = !toggle.isOn;
			return true;
		}
		return false;
	}

	/// <summary>Builds the scene and runs its first frames; answers the screen dump.</summary>
	public static string Start ()
	{
		Scene.Build ();
		Engine.Run (CommandTime);
		return Engine.Dump ();
	}

	public static void Main ()
	{
		Console.WriteLine (Start ());
		string line;
		while (!Engine.Quit && (line = Console.ReadLine ()) != null) {
			if (line.Trim ().Length == 0)
				continue;
			Console.WriteLine ("== " + line.Trim ());
			Console.WriteLine (Host.Do (line));
		}
	}
}
