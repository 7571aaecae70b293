/*
 * The player's save as one object, written to PlayerPrefs as JSON by player_data.save_data and
 * read back in player_data.Awake.
 */
using UnityEngine;

[System.Serializable]
public class player_data_c{
	public int coin;
	public int lv;
	public int exp;
	public int[] unlocked_slot;
	public int[] weapon_data;
	public UnityScript.Lang.Array car_store;
	public UnityScript.Lang.Array car_team;
	public mission_data_c[] mission_data;
}
