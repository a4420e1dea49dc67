// The host's part: builds level 0, then runs typed commands from standard input, one a line, and prints what the
// screen shows. Tests drive the game through Commands.Run too.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Commands
{
	/// <summary>
	/// Register must run first, because it stores the level 0 builder that LoadLevel calls. The
	/// loop ends at the end of input or once Application.Quit has set QuitRequested.
	/// </summary>
	public static void Main()
	{
		GameStart.Register();
		Host.LoadLevel(0);
		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine()) != null) Run(line);
	}

	public static void Run(string line)
	{
		// Empty entries are dropped, so repeated spaces do no harm and a blank line gives no
		// words.
		var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// Blank lines, and lines whose first word starts with #, are skipped.
		if (w.Length == 0 || w[0].StartsWith("#")) return;
		// Only the four exception kinds in the filter are reported, and the loop then goes on.
		// They cover a missing word, a bad number, an unknown key or inactive object, and an
		// object FindAny did not find. Any other exception ends the program.
		try
		{
			switch (w[0])
			{
				// For example, wait 1 runs Math.Round(1 / 0.02) = 50 frames.
				case "wait": Host.Run(Number(w[1])); break;
				case "send":
					// An optional fourth word reaches the handler as a string, and Host converts
					// it to the handler's parameter type.
					if (!Host.Send(Active(w[1]), w[2], w.Length > 3 ? w[3] : null)) Console.WriteLine("no receiver for " + w[2]);
					break;
				case "open":
					// A main-menu button that the scene wires to switch the menu to that screen.
					var menu = GameObject.Find("MainScreen");
					if (menu != null) menu.SetActive(false);
					Host.FindAny(w[1]).SetActive(true);
					break;
				case "press": Host.Press(Key(w[1])); break;
				case "release": Host.Release(Key(w[1])); break;
				case "touch":
					UICamera.currentTouchID = 0;
					UICamera.currentTouch = new UICamera.MouseOrTouch { pos = new Vector2(Number(w[2]), Number(w[3])) };
					Host.Send(Active(w[1]), "OnPress", true);
					break;
				case "drag":
					var pos = new Vector2(Number(w[2]), Number(w[3]));
					// The delta is measured from the last touch or drag: a touch at 100 100
					// followed by a drag to 130 90 sends (30, -10).
					var delta = pos - UICamera.currentTouch.pos;
					UICamera.currentTouch.pos = pos;
					Host.Send(Active(w[1]), "OnDrag", delta);
					break;
				case "lift": Host.Send(Active(w[1]), "OnPress", false); break;
				// The rest of the line is the button label, so labels with spaces work, and the
				// match ignores case.
				case "alert": Prime31.EtceteraAndroidManager.ClickAlertButton(string.Join(" ", w.Skip(1))); break;
				case "pause": Host.Broadcast("OnApplicationPause", true); break;
				case "resume": Host.Broadcast("OnApplicationPause", false); break;
				case "show": Console.Write(Host.Show()); break;
				default: Console.WriteLine("unknown command: " + w[0]); break;
			}
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException || e is NullReferenceException)
		{
			Console.WriteLine("cannot run '" + line + "': " + e.Message);
		}
	}

	static GameObject Active(string name)
	{
		var g = GameObject.Find(name);
		if (g == null) throw new ArgumentException("no active object " + name);
		return g;
	}

	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
	static KeyCode Key(string s) { return Enum.Parse<KeyCode>(s, true); }
}
