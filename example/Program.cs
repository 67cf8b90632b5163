using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: builds the game scene, then reads commands, one a line, until end of input or quit.
/// </summary>
public static class Program
{
	const string Help = "commands: key <KeyCode> | tap | click <object name> | frames <N> | show | remote <key>=<value> ... (remote settings arrive) | wait <seconds> (real time, for downloads) | help";

	public static void Main()
	{
		EngineHost.Echo = true;
		Scene.Build();
		EngineHost.Frame();
		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(' ', 2);
			string arg = words.Length > 1 ? words[1].Trim() : "";
			try
			{
				switch (words[0])
				{
					case "key": EngineHost.PressKey(Enum.Parse<KeyCode>(arg, true)); break;
					case "tap": EngineHost.Tap(); break;
					case "click": if (!EngineHost.Click(arg)) Console.WriteLine("no active button named '" + arg + "'"); break;
					case "frames": EngineHost.Frame(int.Parse(arg)); break;
					case "show": Show(); break;
					case "remote": foreach (string[] kv in arg.Split(' ').Select(w => w.Split('='))) RemoteSettings.Set(kv[0], kv[1]); RemoteSettings.ForceUpdate(); break;
					case "wait": System.Threading.Thread.Sleep((int)(float.Parse(arg) * 1000)); break;
					case "": break;
					default: Console.WriteLine(Help); break;
				}
			}
			catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is OverflowException)
			{
				Console.WriteLine(Help); // an argument that can't be read
			}
		}
		// The end of input closes the app, which saves what the game set.
		if (!EngineHost.QuitRequested) Application.Quit();
	}

	/// <summary>The active screens with their texts and buttons, then the state that the game keeps.</summary>
	static void Show()
	{
		Console.WriteLine("== state " + GameController.currentState + ", coins " + PlayerPrefs.GetInt("Coins") +
			", high score " + PlayerPrefs.GetInt("HighScore") + ", score " + (int)PlayerController.instance.score +
			", volume " + AudioController.GetGlobalVolume() + ", playing " + string.Join(", ", AudioController.Playing));
		foreach (var row in GUI.drawn) Console.WriteLine("[OnGUI] " + row.text);
		var promo = GameObject.Find("CrossPromoCanvas(Clone)");
		foreach (Transform screen in Scene.Canvas.transform.Cast<Transform>().Concat(promo ? promo.transform.Cast<Transform>() : new Transform[0]))
		{
			if (!screen.gameObject.activeInHierarchy) continue;
			var lines = Texts(screen).ToList();
			if (lines.Count > 0) Console.WriteLine("[" + screen.name + "] " + string.Join(" | ", lines));
		}
	}

	/// <summary>Texts under t; a button's label shows as [object name: label].</summary>
	static System.Collections.Generic.IEnumerable<string> Texts(Transform t)
	{
		foreach (Transform c in t)
		{
			if (!c.gameObject.activeInHierarchy) continue;
			var text = c.GetComponent<Text>();
			if (text != null && text.text != "") yield return c.parent.GetComponent<Button>() ? "[" + c.parent.name + ": " + text.text + "]" : text.text;
			foreach (string s in Texts(c)) yield return s;
		}
	}
}
