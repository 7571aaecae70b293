using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the game as the example does, on a profile of the test's own.</summary>
public static class game
{
	public static StringWriter output;

	static game() { scenes.register(); }

	/// <summary>A phone on which the game never ran; statics are as a new process has them.</summary>
	public static void fresh(int help = 1)
	{
		PlayerPrefs.file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.tests.json");
		PlayerPrefs.DeleteAll();
		if (help != 0) PlayerPrefs.SetInt("help", help);
		restart();
	}

	/// <summary>The program starts again on the same phone.</summary>
	public static void restart()
	{
		player_data.cg = null;
		player_data.cur_stage = player_data.cur_mission = player_data.cur_slot = 0;
		player_data.is_last_win = false;
		help_con.in_help = false;
		lduniad.ad_info_cache = null;
		lduniad.cur_ad_id = 0;
		lduniad.ad_time = Time.time; // 0 at a new process's start, as Time.time is
		Time.timeScale = 1;
		Player.quit = false;
		Player.drive(0, 0);
		Player.errors.Clear();
		output = new StringWriter();
		Console.SetOut(output);
	}

	public static void load(string scene, float seconds = 0.5f)
	{
		Application.LoadLevel(scene);
		Player.run_frame(0);
		run("wait " + seconds);
	}

	public static void run(params string[] commands)
	{
		foreach (string c in commands) Program.command(c);
		Assert.Empty(Player.errors);
	}

	/// <summary>What the screen command prints, a line each.</summary>
	public static string[] screen(string path)
	{
		StringWriter before = output;
		output = new StringWriter();
		Console.SetOut(output);
		run("screen " + path);
		string[] lines = output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).Skip(1).Select(l => l.Trim()).ToArray();
		output = before;
		Console.SetOut(output);
		return lines;
	}

	/// <summary>The menu opens on a profile that an earlier run saved.</summary>
	public static void menu(Action<player_data_c> edit)
	{
		fresh();
		load("main");
		edit(player_data.cg);
		player_data.save_data();
		restart();
		load("main");
	}

	/// <summary>A mission opened from the menu, on a new profile that edit may change.</summary>
	public static game_manager battle(int stage, int mission, Action<player_data_c> edit = null)
	{
		fresh();
		load("main");
		edit?.Invoke(player_data.cg);
		player_data.cur_stage = stage;
		player_data.cur_mission = mission;
		load("game", 0.7f);
		return UnityEngine.Object.FindObjectOfType<game_manager>();
	}

	public static GameObject[] enemies() { return GameObject.FindGameObjectsWithTag("enemy"); }

	/// <summary>The enemies stay where they are and hold their fire.</summary>
	public static void calm() { foreach (GameObject e in enemies()) e.GetComponent<ai_con>().enabled = false; }

	public static void kill(GameObject car) { car.SendMessage("get_damage", 1000000); }

	public static int count(string name) { return UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.name == name); }

	public static T find<T>(string path) { return GameObject.Find(path).GetComponent<T>(); }

	public static string text(string path) { return find<UILabel>(path).text; }

	public static bool shown(string path) { return GameObject.Find(path); }
}
