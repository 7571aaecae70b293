/*
 * Runs the tutorial scene. It swaps the player's real profile for a fixed tutorial profile parsed
 * from JSON, then steps through a timed series of help panels. Afterwards it restores the real
 * profile, marks the tutorial as seen in PlayerPrefs and returns to the main scene through the
 * loading scene. The static in_help flag stays true while the tutorial profile is in use.
 */
using System;
using System.Collections;
using UnityEngine;
using Newtonsoft.Json;

[Serializable]
public class help_con : MonoBehaviour
{
	public GameObject[] help_bar;

	/// <summary>
	/// Fixed tutorial profile. It is parsed afresh each time the scene starts, so changes made
	/// during the tutorial never carry over.
	/// </summary>
	public string help_data_str;

	public player_data_c help_data;

	[NonSerialized]
	public static bool in_help;

	public int help_id;

	public player_data_c data_cache;

	/// <summary>
	/// Swaps the real profile for a fixed tutorial profile. Anything written to player_data.cg
	/// during the tutorial goes to that profile, and the real one comes back when the help scene
	/// ends, by end_help or by leaving it early (OnDestroy).
	/// </summary>
	public virtual void Start()
	{
		// Must be cached before player_data.cg is replaced, since end_help and OnDestroy restore
		// from it.
		data_cache = player_data.cg;
		help_data_str = "{\"coin\":0,\"lv\":99,\"exp\":0,\"unlocked_slot\":[1,1,0,0,0],\"weapon_data\":[0,0,0,0,0,0,0],\"car_store\":[],\"car_team\":[6,10,0,0,0],\"mission_data\":[{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0},{\"star\":0,\"best_time\":0}]}";
		help_data = JsonConvert.DeserializeObject<player_data_c>(help_data_str);
		player_data.cg = help_data;
		in_help = true;
		help_id = 0;
		StartCoroutine_Auto(open_help());
	}

	/// <summary>
	/// Hides every panel, so only the one opened next is visible.
	/// </summary>
	public virtual void close_all()
	{
		foreach (GameObject bar in help_bar)
		{
			bar.SetActive(false);
		}
	}

	/// <summary>
	/// Shows nine panels in turn for 7, 5, 3, 3, 4, 6, 6, 4 and 4 seconds, 42 s in all, then ends
	/// the tutorial. help_bar needs at least nine entries. The waits use scaled time, so they stall
	/// while Time.timeScale is 0.
	/// </summary>
	public virtual IEnumerator open_help()
	{
		help_bar[help_id].SetActive(true);
		yield return new WaitForSeconds(7);
		close_all();
		help_id++;
		help_bar[help_id].SetActive(true);
		yield return new WaitForSeconds(5);
		close_all();
		help_id++;
		help_bar[help_id].SetActive(true);
		yield return new WaitForSeconds(3);
		close_all();
		help_id++;
		help_bar[help_id].SetActive(true);
		yield return new WaitForSeconds(3);
		close_all();
		help_id++;
		help_bar[help_id].SetActive(true);
		yield return new WaitForSeconds(4);
		close_all();
		help_id++;
		help_bar[help_id].SetActive(true);
		yield return new WaitForSeconds(6);
		close_all();
		help_id++;
		help_bar[help_id].SetActive(true);
		yield return new WaitForSeconds(6);
		close_all();
		help_id++;
		help_bar[help_id].SetActive(true);
		yield return new WaitForSeconds(4);
		close_all();
		help_id++;
		help_bar[help_id].SetActive(true);
		yield return new WaitForSeconds(4);
		close_all();
		end_help();
	}

	public virtual void end_help()
	{
		player_data.cg = data_cache;
		// Setting help to 1 makes the logo scene go straight to main on later launches.
		PlayerPrefs.SetInt("help", 1);
		in_help = false;
		loading.levelname = "main";
		Application.LoadLevel("loading");
	}

	public virtual void OnDestroy()
	{
		// Also runs after end_help, where it sets the same cached profile again.
		player_data.cg = data_cache;
		in_help = false;
	}

	public virtual void Main()
	{
	}
}
