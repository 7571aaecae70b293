// The start: it plays the Unity player's part. It loads "logo", then reads a player's commands,
// one a line, until the input ends or the game quits. PlayerPrefs are kept in the working folder.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		PlayerPrefs.file = "PlayerPrefs.json";
		start();
		string line;
		while (!Player.quit && (line = Console.ReadLine()) != null) command(line);
	}

	/// <summary>Loads the first scene, as the Unity player does.</summary>
	public static void start()
	{
		scenes.register();
		Application.LoadLevel("logo");
		Player.run_frame(0);
	}

	/// <summary>wait SECONDS, click PATH, press PATH, release PATH, drive VERTICAL HORIZONTAL,
	/// tap X Y, screen [PATH], quit.</summary>
	public static void command(string line)
	{
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return;
		switch (w[0])
		{
			case "wait":
				for (int n = (int)Math.Round(number(w[1]) * 30); n > 0 && !Player.quit; n--) Player.run_frame(1 / 30f);
				break;
			case "click": notify(w[1], "OnClick", null); break;
			case "press": notify(w[1], "OnPress", true); break;
			case "release": notify(w[1], "OnPress", false); break;
			case "drive": Player.drive(number(w[1]), number(w[2])); break;
			case "tap": Player.tap(number(w[1]), number(w[2])); Player.run_frame(0); break;
			case "screen": screen(w.Length > 1 ? w[1] : null); break;
			case "quit": Player.quit = true; break;
			default: Console.WriteLine("unknown command: " + line); break;
		}
	}

	static float number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>As NGUI: only an active object whose collider, if it has one, is enabled, while a
	/// UICamera takes touches. The touch's frame then runs.</summary>
	static void notify(string path, string message, object value)
	{
		GameObject go = GameObject.Find(path);
		Collider c = go ? go.GetComponent<Collider>() : null;
		if (!go || c && !c.enabled || !UICamera.Notify(go, message, value)) Console.WriteLine("can't reach " + path);
		Player.run_frame(0);
	}

	/// <summary>Prints the scene's name and the active labels and sprites that are within the UI's view.</summary>
	static void screen(string path)
	{
		Console.WriteLine("scene: " + Player.scene);
		GameObject at = path == null ? null : GameObject.Find(path);
		if (path != null && !at) Console.WriteLine("no " + path);
		else foreach (Transform t in at ? new[] { at.transform } : UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).ToArray()) show(t);
	}

	static void show(Transform t)
	{
		if (!t.gameObject.activeSelf) return;
		Vector3 p = t.position - t.root.position;
		if (Math.Abs(p.y) <= 400 && Math.Abs(p.x) <= 400f * Screen.width / Screen.height)
		{
			UILabel l = t.GetComponent<UILabel>();
			UISprite s = t.GetComponent<UISprite>();
			if (l && l.text != "") Console.WriteLine(path_of(t) + ": " + l.text.Replace("\n", " "));
			if (s && s.spriteName != "") Console.WriteLine(path_of(t) + " [" + s.spriteName + "]");
		}
		foreach (Transform c in t) show(c);
	}

	static string path_of(Transform t) { return t.parent == null ? t.name : path_of(t.parent) + "/" + t.name; }
}
