// The example host, doing Unity's part: it registers the three scenes, loads Title, runs the game
// at 60 frames per game second and feeds it the timed input of a script file, one command a line:
//   <seconds> press|release|tap KEY    KeyCode names; Mouse0 and Mouse1 are the mouse buttons
//   <seconds> mouse X Y                the mouse position in pixels
//   <seconds> slider NAME VALUE        sets the active slider on the object of that name
//   <seconds> toggle NAME on|off       sets the active toggle on the object of that name
//   <seconds> show                     prints the screen and the looping sounds that play
//   <seconds> quit
// '#' starts a comment. What a player sees and hears is printed, stamped with the game time.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program {
	public static void Main(string[] args) {
		Host.Output = Console.Out;
		Scenes.Register();
		Host.Load("Title");
		foreach (string line in File.ReadAllLines(args[0])) {
			string[] words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length < 2) {
				continue;
			}
			Host.Run(Number(words[0]) - Time.time);
			switch (words[1]) {
			case "press": Host.Press(Key(words[2])); break;
			case "release": Host.Release(Key(words[2])); break;
			case "tap":
				Host.Press(Key(words[2]));
				Host.Step();
				Host.Release(Key(words[2]));
				break;
			case "mouse": Host.MoveMouse(Number(words[2]), Number(words[3])); break;
			case "slider": UnityEngine.Object.FindObjectsOfType<Slider>().First(s => s.name == words[2]).value = Number(words[3]); break;
			case "toggle": UnityEngine.Object.FindObjectsOfType<Toggle>().First(t => t.name == words[2]).isOn = words[3] == "on"; break;
			case "show": Host.Show(); break;
			case "quit": return;
			default: throw new FormatException("Unknown command: " + line);
			}
		}
	}

	static float Number(string text) {
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	static KeyCode Key(string name) {
		return Enum.Parse<KeyCode>(name, true);
	}
}
