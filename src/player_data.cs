/*
 * Keeps the player's save and settings in static fields that every scene shares. Each scene adds a
 * player_data component, but only the first Awake, while cg is still null, loads anything: the
 * JSON save from PlayerPrefs or a new save, the settings, the offer slots and the first start
 * time. save_data writes cg back as JSON.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;

[System.Serializable]
public class player_data : MonoBehaviour{
	[System.NonSerialized]
	public static player_data_c cg;
	[System.NonSerialized]
	public static int cur_stage;
	[System.NonSerialized]
	public static int cur_mission;
	[System.NonSerialized]
	public static int cur_slot;
	[System.NonSerialized]
	public static bool is_last_win;
	[System.NonSerialized]
	public static int sound;
	[System.NonSerialized]
	public static int music;
	[System.NonSerialized]
	public static int shadow;
	[System.NonSerialized]
	public static int[] onsale_data=new int[3];
	[System.NonSerialized]
	public static string start_time;
	[System.NonSerialized]
	public static string more_game_url="market://search?q=more_games";
	[System.NonSerialized]
	public static string game_url="market://details?id=this_game";
	
	public static int all_star{
		get{
			int star=0;
			// Sums the stars of all mission records in cg, so it needs the first Awake to have
			// filled cg.
			foreach(mission_data_c m in cg.mission_data) star=star+m.star;
			return star;
		}
	}
	
	public virtual void Awake(){
		if(cg==null){
			string data_str=PlayerPrefs.GetString("player_data");
			if(data_str!="") cg=JsonConvert.DeserializeObject<player_data_c>(data_str);
			else cg=new_data();
			
			sound=PlayerPrefs.GetInt("sound");
			music=PlayerPrefs.GetInt("music");
			shadow=PlayerPrefs.GetInt("shadow");
			
			onsale_data[0]=PlayerPrefs.GetInt("onsale_item_0",0);
			// Offer slots that were never saved default to offers 0, 5 and 10.
			onsale_data[1]=PlayerPrefs.GetInt("onsale_item_1",5);
			onsale_data[2]=PlayerPrefs.GetInt("onsale_item_2",10);
			
			// The first launch stores the current time; later launches read that first value back
			// unchanged.
			if(PlayerPrefs.GetString("start_time")=="") PlayerPrefs.SetString("start_time",DateTime.Now.ToString());
			start_time=PlayerPrefs.GetString("start_time");
		}
	}
	
	public virtual player_data_c new_data(){
		player_data_c data=new player_data_c();
		// A new save unlocks only the first of five slots and starts seven weapon levels at 0,
		// five team entries at 0 and 60 empty mission records.
		data.unlocked_slot=new int[]{1,0,0,0,0};
		data.weapon_data=new int[7];
		data.car_store=new UnityScript.Lang.Array();
		data.car_team=new UnityScript.Lang.Array();
		for(int i=0;i<5;i++) data.car_team.Add(0);
		data.mission_data=new mission_data_c[60];
		for(int i=0;i<60;i++) data.mission_data[i]=new mission_data_c();
		return data;
	}
	
	public static void save_data(){
		PlayerPrefs.SetString("player_data",JsonConvert.SerializeObject(cg));
	}
	
	public virtual void Main(){}
}
