// The start: builds the scene (GameScene), loads it through the engine stand-in and plays it from
// commands read one a line from standard input, until the input ends or the game quits.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using TMPro;

public static class Program
{
	public static void Main(string[] args)
	{
		// Menus are skipped only when one argument exactly equals "--skip-menus".
		GameScene.Build(args.Contains("--skip-menus"));
		Engine.LoadScene();

		string strLine;
		// A quit request is checked before each read, and the loop also ends at end of input.
		while (!Application.quitRequested && (strLine = Console.ReadLine()) != null)
		{
			string[] aWords = strLine.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			// Lines that are blank or only spaces split into nothing and are skipped without a
			// message.
			if (aWords.Length > 0 && !RunCommand(aWords, strLine))
			{
				Console.WriteLine("bad command: " + strLine.Trim());
			}
		}
	}

	/// <summary>
	/// Returns false only for an unknown or malformed command, which makes Main print "bad
	/// command". A send to a missing object prints its own message and returns true.
	/// </summary>
	static bool RunCommand(string[] aWords, string strLine)
	{
		Rewired.Player input = Rewired.ReInput.players.GetPlayer(0);
		float fX;
		float fY;
		switch (aWords[0])
		{
		case "wait":
			// Needs exactly one finite number of at least 0. Only this command runs the engine and
			// prints the screen.
			if (aWords.Length != 2 || !TryNumber(aWords[1], out fX) || fX < 0f)
			{
				return false;
			}
			Engine.Run(fX);
			PrintScreen();
			return true;
		case "move":
		case "aim":
			// Both values must lie within -1 to 1. For example, "move 0.5 -1" sets MoveHorizontal
			// to 0.5 and MoveVertical to -1, and the axes keep those values until set again.
			if (aWords.Length != 3 || !TryNumber(aWords[1], out fX) || !TryNumber(aWords[2], out fY) || Math.Abs(fX) > 1f || Math.Abs(fY) > 1f)
			{
				return false;
			}
			string strStick = aWords[0] == "move" ? "Move" : "Aim";
			input.SetAxis(strStick + "Horizontal", fX);
			input.SetAxis(strStick + "Vertical", fY);
			return true;
		case "fire":
			if (aWords.Length != 2 || (aWords[1] != "on" && aWords[1] != "off"))
			{
				return false;
			}
			input.SetButton("FireWeapon", aWords[1] == "on");
			return true;
		case "key":
			// Numeric forms such as "32" parse as well, so a leading digit is rejected to accept
			// key names only.
			if (aWords.Length != 2 || !Enum.TryParse(aWords[1], out KeyCode key) || !Enum.IsDefined(key) || char.IsDigit(aWords[1][0]))
			{
				return false;
			}
			Input.PressKey(key);
			return true;
		case "send":
			// At most four parts, so the argument keeps its inner spaces. For example, "send HUD
			// Show a b" passes "a b".
			string[] aParts = strLine.Trim().Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
			if (aParts.Length < 3)
			{
				return false;
			}
			GameObject go = GameObject.Find(aParts[1]);
			if (go == null)
			{
				Console.WriteLine("no active object named " + aParts[1]);
				return true;
			}
			go.SendMessage(aParts[2], aParts.Length > 3 ? aParts[3] : string.Empty);
			return true;
		case "scene":
			// Counts objects by name, sorted in ordinal order.
			foreach (IGrouping<string, GameObject> group in Engine.sceneObjects.GroupBy(o => o.name).OrderBy(g => g.Key, StringComparer.Ordinal))
			{
				Console.WriteLine("  " + group.Key + " x" + group.Count());
			}
			return true;
		}
		return false;
	}

	static bool TryNumber(string strWord, out float fValue)
	{
		// Invariant culture makes "0.5" parse under any locale, and NaN and infinities are
		// refused.
		return float.TryParse(strWord, NumberStyles.Float, CultureInfo.InvariantCulture, out fValue) && float.IsFinite(fValue);
	}

	/// <summary>
	/// Game time and state, the visible texts of every shown panel (texts sharing a parent on one
	/// line), then the clips started since the last print.
	/// </summary>
	static void PrintScreen()
	{
		GameManager theGame = GameManager.GetGame();
		Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "[{0:0.00}s] {1}", Time.time, theGame.GetGameState()));
		Transform trHUD = theGame.HUDFolder.transform;
		for (int i = 0; i < trHUD.childCount; i++)
		{
			Transform trPanel = trHUD.GetChild(i);
			if (!trPanel.gameObject.activeInHierarchy)
			{
				continue;
			}
			// Grouping by parent puts each row's texts on one line.
			var groups = VisibleTexts(trPanel).GroupBy(t => t.transform.parent);
			foreach (var group in groups)
			{
				// Tags such as <b> are removed and runs of whitespace become single spaces.
				Console.WriteLine("  " + trPanel.gameObject.name + ": " + string.Join(" | ", group.Select(t => Regex.Replace(Regex.Replace(t.text, "<[^>]*>", ""), @"\s+", " ").Trim())));
			}
		}
		if (AudioSource.clipsStarted.Count > 0)
		{
			Console.WriteLine("  sounds: " + string.Join(", ", AudioSource.clipsStarted));
			// Clearing here makes each print list only the clips started since the last one.
			AudioSource.clipsStarted.Clear();
		}
	}

	/// <summary>The texts of a panel that show: enabled, not fully transparent and not empty.</summary>
	public static IEnumerable<TMP_Text> VisibleTexts(Transform trPanel)
	{
		// A text counts only if it is enabled, has alpha above 0 and is not empty.
		return trPanel.GetComponentsInChildren<TMP_Text>().Where(t => t.enabled && t.color.a > 0f && !string.IsNullOrEmpty(t.text));
	}
}
