/*
 * Runs one battle mission. After a short delay it spawns the player's car team from saved
 * progress, derives the enemy count and the enemy and weapon tiers from the current stage and
 * mission, and sends enemies in three waves. A repeating check spawns the next wave once
 * game_score catches up with enemy_id, switches to another live car when max_life changes, and
 * ends the match as a loss when max_life reaches zero. A win awards coins, experience and up to
 * three stars into player_data and saves them. Either result swaps the music.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class game_manager : MonoBehaviour
{
	public GameObject player_ui;
	public GameObject ui_trigger;
	public AudioSource music_audio;
	public AudioClip win_music;
	public AudioClip lose_music;
	public GameObject item;
	public GameObject[] all_prefab;
	public game_data game_data;
	public GameObject[] enemy_all;
	public GameObject[] player_all;
	public Vector3 player_pos;
	public int player_car_id;
	public cam_con cam_con;
	public game_ui game_ui;
	/// <summary>
	/// Compared with enemy_id to trigger the next wave or the win; reset to 0 in Start.
	/// </summary>
	[System.NonSerialized]
	static public int game_score;
	public int max_game_score;
	public int enemy_id;
	public int wave;
	public int enemy_type;
	public int weapon_type;
	public state_con[] state_con_all;
	public float[] damage_all;
	public float[] damage_org_all;
	public bool game_finished;
	/// <summary>
	/// Set in Start to the number of unlocked slots; check_player watches it for changes and ends
	/// the match as a loss at zero or below.
	/// </summary>
	[System.NonSerialized]
	static public int max_life;
	public int old_life;
	public float game_time;
	public float item_time;
	[System.NonSerialized]
	static public int final_coin;
	[System.NonSerialized]
	static public int final_exp;
	/// <summary>
	/// Star flags filled on a win: index 0 for winning, 1 for keeping at least half of the team's
	/// hp, 2 for finishing within the time limit.
	/// </summary>
	[System.NonSerialized]
	static public bool[] quest;
	
	public virtual IEnumerator Start()
	{
		yield return new WaitForSeconds(0.1F);
		player_car_id = 0;
		player_pos = get_born_pos();
		max_life = 0;
		
		// Only slots with a value above zero count, so slots {1,1,0,0,0} give 2 lives.
		for ( int i = 0; i < player_data.cg.unlocked_slot.Length; i++ )
		{
			if ( player_data.cg.unlocked_slot[i] > 0 )
			{
				max_life++;
			}
		}
		
		// Must run before born_player, which hands damage_all to every car's weapon.
		get_all_damage();
		born_player();
		game_score = 0;
		// For example, stage 1 mission 3 gives 4 + 3/1.5 + 2 = 8 enemies for the whole mission.
		max_game_score = (int)(player_data.cur_stage * 4 + (player_data.cur_mission/1.5F) + 2);
		// Same mission: (10+3)/60.001 + 0.12 ≈ 0.337, and times 11.001 that is ≈ 3.70, so
		// enemy_type is 3, the upper bound for random enemy car ids.
		enemy_type = (int)(((player_data.cur_stage * 10 + player_data.cur_mission)/(60.001F) + 0.12F) * 11.001F);	
		// With 8 weapon entries, stage 1 mission 3 gives 0.317*8 + 1 ≈ 3.53, so weapon_type is 3,
		// the exclusive upper bound for enemy weapon ids.
		weapon_type = (int)(((player_data.cur_stage * 10 + player_data.cur_mission)/(60.001F) + 0.1F) * game_data.be.weapon_data.Length + 1);
		enemy_type = Mathf.Clamp(enemy_type,0,11);
		weapon_type = Mathf.Clamp(weapon_type,0,7);
		
		if ( weapon_type > game_data.be.weapon_data.Length )
		{
			weapon_type = game_data.be.weapon_data.Length;
		}
		
		wave = 0;
		
		// In help mode no enemies spawn here, and check_enemy skips spawning as well.
		if ( !help_con.in_help )
		{
			born_enemy();
		}
		
		yield return new WaitForSeconds(0.5F);
		player_ui.SetActive(true);
		gameObject.SendMessage("show_ad",SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void get_all_damage()
	{
		damage_all = new float[game_data.be.weapon_data.Length];
		damage_org_all = new float[game_data.be.weapon_data.Length];
		for ( int i = 0; i < game_data.be.weapon_data.Length; i++ )
		{
			damage_org_all[i] = game_data.be.weapon_data[i].damage;
			// Upgraded damage is the base plus upgrade level times the per-level step, e.g. 10 +
			// 3*2 = 16. damage_org_all keeps the base value, which enemies scale by their own
			// multiplier.
			damage_all[i] = game_data.be.weapon_data[i].damage + player_data.cg.weapon_data[i]*game_data.be.weapon_data[i].damage_upgrade;
		}
	}
	
	public virtual void born_player()
	{
		// Five slots are allocated whatever the team size. Each spawned car is configured from
		// car_data and then deactivated.
		player_all = new GameObject[5];
		state_con_all = new state_con[5];
		GameObject go = null;
		weapon_con[] wc = new weapon_con[5];
		
		for ( int i = 0; i < (player_data.cg.car_team).length; i++ )
		{
			go = (GameObject.Instantiate(all_prefab[(int)player_data.cg.car_team[i]],player_pos,all_prefab[(int)player_data.cg.car_team[i]].transform.rotation) as GameObject);
			player_all[i] = go;
			state_con_all[i] = go.GetComponent<state_con>();
			state_con_all[i].hp = game_data.be.car_data[(int)player_data.cg.car_team[i]].car_hp;
			state_con_all[i].max_hp = game_data.be.car_data[(int)player_data.cg.car_team[i]].car_hp;
			
			car_con cc = go.GetComponent<car_con>();
			cc.speed = game_data.be.car_data[(int)player_data.cg.car_team[i]].car_speed;
			
			wc[i] = go.GetComponent<car_con>().weapon_con;
			wc[i].clear_ammo();
			wc[i].change_weapon(game_data.be.car_data[(int)player_data.cg.car_team[i]].car_weapon);
			// The ammo from car_data goes to the weapon that change_weapon just selected.
			wc[i].weapon[wc[i].weapon_id].ammo_all = game_data.be.car_data[(int)player_data.cg.car_team[i]].car_ammo;		
			wc[i].setup_damage(damage_all,1);
			go.SetActive(false);
		}
		
		// Only the car at player_car_id, 0 after Start, is activated and followed by the camera.
		cam_con.target = player_all[player_car_id];
		cam_con.car_con = player_all[player_car_id].GetComponent<car_con>();
		player_all[player_car_id].SetActive(true);
		game_ui.cur_player_car = player_car_id;
		game_ui.all_player_car = player_all;
		game_ui.all_player_state = state_con_all;		
		game_ui.all_weapon_con = wc;
	}
	
	public virtual void born_enemy()
	{   
		int enemy_need = 0;
		
		// The waves split max_game_score. With 8, wave 0 gets (int)1.6 = 1, wave 1 gets (int)2.8 =
		// 2, and wave 2 gets the rest, 8 - 3 = 5. The first two waves get at least 1.
		if ( wave == 0 )
		{
			enemy_need = (int)(0.2F*max_game_score);
			if ( enemy_need < 1 )
			{
				enemy_need = 1;
			}
		}else if ( wave == 1 )
		{
			enemy_need = (int)(0.35F*max_game_score);
			if ( enemy_need < 1 )
			{
				enemy_need = 1;
			}
		}else if ( wave == 2 )
		{
			enemy_need = max_game_score-enemy_id;
		}
		
		GameObject go = null;
		int i = 0;
		
		while ( i < enemy_need )
		{	
			ai_con ai = null;
			car_con cc = null;
			int weapon_id = 0;
			int car_id = 0;
			float life_p = 0;
			float dmg_p = 0;
			float spd_p = 0;
			
			// In missions 4 and 9, the last enemy (enemy_id equal to max_game_score-1) uses car
			// prefab stage+10 and weapon stage+2 capped at the last weapon. It is scaled to 1.15
			// and gets larger multipliers.
			if ( (player_data.cur_mission == 4 || player_data.cur_mission == 9) && enemy_id == max_game_score-1 )
			{
				car_id = player_data.cur_stage+10;
				go = (GameObject.Instantiate(all_prefab[car_id],get_enemy_born_pos(),all_prefab[car_id].transform.rotation) as GameObject);
				ai = go.GetComponent<ai_con>();
				ai.enabled = true;
				cc = go.GetComponent<car_con>();
				weapon_id = player_data.cur_stage+2;
				if ( weapon_id > game_data.be.weapon_data.Length-1 )
				{
					weapon_id = game_data.be.weapon_data.Length-1;
				}
				cc.weapon_con.ai_change_weapon(weapon_id);
				go.transform.localScale = new Vector3(1.15F,1.15F,1.15F);
				go.SetActive(true);
				
				life_p = 0.4F + player_data.cur_stage*0.4F;
				if ( weapon_id != 5 )
				{
					dmg_p = 1.9F + player_data.cur_stage*0.8F;
				}else{
					dmg_p = 1.1F + player_data.cur_stage*0.15F;
				}
				spd_p = 0.7F + player_data.cur_stage*0.05F;
			}else{
				// The float overload of Random.Range is used and the result is truncated. Stage 1
				// with enemy_type 3 gives car ids 1 or 2, and 3 only at the exact upper bound.
				car_id = (int)UnityEngine.Random.Range(player_data.cur_stage*1.4F,enemy_type);
			
				go = (GameObject.Instantiate(all_prefab[car_id],get_enemy_born_pos(),all_prefab[car_id].transform.rotation) as GameObject);

				ai = go.GetComponent<ai_con>();
				ai.enabled = true;
				cc = go.GetComponent<car_con>();	
				// Weapon 0 is given only at stage 0.
				if ( player_data.cur_stage == 0 )
				{
					weapon_id = UnityEngine.Random.Range(0,weapon_type);
				}else{
					weapon_id = UnityEngine.Random.Range(1,weapon_type);
				}
				
				cc.weapon_con.ai_change_weapon(weapon_id);
				go.SetActive(true);
				
				// The multipliers grow with stage. Stage 2 gives 0.55 hp, 2.3 damage (0.76 with
				// weapon 5) and 0.62 speed, each times the car's base value.
				life_p = 0.25F + player_data.cur_stage*0.15F;
				if ( weapon_id != 5 )
				{
					dmg_p = 0.9F + player_data.cur_stage*0.7F;
				}else{
					dmg_p = 0.6F + player_data.cur_stage*0.08F;
				}
				spd_p = 0.5F + player_data.cur_stage*0.06F;
			}
			
			// enemy_id counts every enemy spawned in the mission; check_enemy compares it with
			// game_score.
			enemy_id = enemy_id + 1;
			
			state_con sc = go.GetComponent<state_con>();
			sc.hp = game_data.be.car_data[car_id].car_hp*life_p;
			sc.max_hp = game_data.be.car_data[car_id].car_hp*life_p;
			cc.speed = game_data.be.car_data[car_id].car_speed*spd_p;
			// Enemies scale the base damage, not the player's upgraded damage.
			cc.weapon_con.setup_damage(damage_org_all,dmg_p);
			
			i = i + 1;
		}
		
		// After the third wave, wave is 3, so check_enemy ends the match instead of spawning.
		wave = wave + 1;
	}
	
	public virtual void check_state()
	{
		check_enemy();
		check_player();
	}
	
	public virtual void check_enemy()
	{
		// Fires once game_score has reached the number of enemies spawned so far.
		if ( game_score >= enemy_id && !help_con.in_help )
		{
			if ( wave <= 2 )
			{
				born_enemy();
			}else if ( !game_finished )
			{
				game_finish(true);
			}			
		}
	}
	
	public virtual void check_player()
	{
		// Any change to max_life moves control to the first live car.
		if ( max_life != old_life )
		{
			change_car(get_live_car());
			old_life = max_life;
		}
		
		if ( max_life <= 0 && !game_finished )
		{
			game_finish(false);
		}
	}
	
	/// <summary>
	/// Returns the first slot whose car is not tagged "dead" and whose slot is unlocked. If no slot
	/// qualifies, it falls back to 0.
	/// </summary>
	public virtual int get_live_car()
	{
		int i = 0;
		
		for ( int j = 0; j < player_all.Length; j++ )
		{
			if ( player_all[j].transform.tag != "dead" && player_data.cg.unlocked_slot[j] != 0 )
			{
				i = j;
				break;
			}
		}
		
		return i;
	}
	
	public void Update()
	{
		if ( !game_finished )
		{
			// The timers stop once the match ends, so game_time holds the finish time that
			// game_finish reads.
			game_time = game_time + Time.deltaTime;
			item_time = item_time + Time.deltaTime;
			// Every 12 s a pickup spawns near the current car.
			if ( item_time > 12F )
			{
				born_item();
				item_time = 0;
			}
		}
	}
	
	public virtual void game_finish(bool iswin)
	{
		game_finished = true;
		player_ui.SetActive(false);
		if ( iswin )
		{
			print("you win!");
			// Missions are indexed stage*10+mission. Stage 1 mission 3 is entry 13 and pays
			// 42+18+36 = 96 coins and 11+3+4 = 18 exp.
			int cur_mis = (player_data.cur_stage*10) + (player_data.cur_mission);
			final_coin = player_data.cur_stage*42 + player_data.cur_mission*6 + 36;
			final_exp = player_data.cur_stage*11 + player_data.cur_mission*1 + 4;
			
			// A best_time of 0 means there is no record yet. The time is stored truncated to whole
			// seconds.
			if ( player_data.cg.mission_data[cur_mis].best_time > game_time || player_data.cg.mission_data[cur_mis].best_time == 0 )
			{
				player_data.cg.mission_data[cur_mis].best_time = (int)game_time;
			}
			
			quest = new bool[3];
			int star_get = 0;
			
			quest[0] = true;
			star_get = star_get + 1;
			
			// The time limit is 50 s plus 15 s per stage, e.g. 65 s at stage 1.
			if ( game_time <= 50 + player_data.cur_stage*15 )
			{
				quest[2] = true;
				star_get = star_get + 1;
			}
			
			float life_left = 0;
			float life_all = 0;
			// Only unlocked slots count toward the hp ratio.
			for ( int i = 0; i < state_con_all.Length; i++ )
			{
				if ( player_data.cg.unlocked_slot[i] != 0 )
				{
					life_left = life_left + state_con_all[i].hp;
					life_all = life_all + state_con_all[i].max_hp;
				}
			}	
			
			if ( life_left/life_all >= 0.5F )
			{
				quest[1] = true;
				star_get = star_get + 1;
			}
			
			// Stars and the three-star bonus apply only when the result beats the stored stars.
			// First reaching three stars at stage 1 mission 3 adds 116+27+115 = 258 coins.
			if ( player_data.cg.mission_data[cur_mis].star < star_get )
			{
				player_data.cg.mission_data[cur_mis].star = star_get;
				if ( star_get == 3 )
				{
					final_coin = final_coin + player_data.cur_stage*116 + player_data.cur_mission*9 + 115;
				}
			}
			
			game_ui.game_win();
			// game_win is shown before the rewards are added and saved.
			player_data.cg.coin = player_data.cg.coin + final_coin;
			player_data.cg.exp = player_data.cg.exp + final_exp;
			player_data.save_data();
			StartCoroutine(change_music(true));
			player_data.is_last_win = true;
		}else{
			print("you lose!");
			game_ui.game_lose();
			StartCoroutine(change_music(false));
			player_data.is_last_win = false;
		}
		gameObject.SendMessage("destroy_ad",SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual Vector3 get_born_pos()
	{ 
		Vector3 v3 = Vector3.zero;
		RaycastHit hit = new RaycastHit();
		bool none_valid_position = true;
		while ( none_valid_position )
		{
			// Picks random x and z in 400..1600 and casts 160 units down from height 120. It
			// repeats until the ground hit lies between 19.5 and 21, then returns the point at
			// height 25.
			v3 = new Vector3(UnityEngine.Random.value*1200+400,120,UnityEngine.Random.value*1200+400);
			
			if ( Physics.Raycast(v3, -Vector3.up, out hit,160) ) {
				if ( hit.point.y < 21 )
				{
					if ( hit.point.y > 19.5F )
					{
						none_valid_position = false;
					}
				}
            }
		}
		v3.y = 25;
		return v3;
	}
	
	public virtual Vector3 get_enemy_born_pos()
	{ 
		Vector3 v3 = Vector3.zero;
		RaycastHit hit = new RaycastHit();
		bool none_valid_position = true;
		while ( none_valid_position )
		{
			float x=0;
			float z=0;
			// Random.Range(-1,2) on ints yields -1, 0 or 1. Zero is rejected, so each axis gets a
			// side.
			while ( x == 0 )
			{
				x = UnityEngine.Random.Range(-1,2);
			}
			while ( z == 0 )
			{
				z = UnityEngine.Random.Range(-1,2);
			}
			// Pushing the value away from zero by up to 1 gives an offset of 40 to 80 units per
			// axis. For example, -1 with a random value of 0.5 gives -1.5*40 = -60.
			if ( x > 0 )
			{
				x = x + UnityEngine.Random.value;
			}else{
				x = x - UnityEngine.Random.value;
			}
			if ( z > 0 )
			{
				z = z + UnityEngine.Random.value;
			}else{
				z = z - UnityEngine.Random.value;
			}
			v3 = player_all[player_car_id].transform.position + new Vector3(x*40,100,z*40);
			// Uses the same ground-height test as get_born_pos, casting 150 units down from 100
			// above the current car.
			if ( Physics.Raycast(v3, -Vector3.up, out hit,150) ) {
				if ( hit.point.y < 21 )
				{
					if ( hit.point.y > 19.5F )
					{
						none_valid_position = false;
					}
				}
            }
		}
		v3.y = 25;
		// The clamp to 150..1850 comes after the ground test, so a clamped point is not retested.
		if ( v3.x > 1850 )
		{
			v3.x = 1850;
		}
		if ( v3.x < 150 )
		{
			v3.x = 150;
		}
		if ( v3.z > 1850 )
		{
			v3.z = 1850;
		}
		if ( v3.z < 150 )
		{
			v3.z = 150;
		}
		return v3;
	}
	
	
	public virtual void change_car(int id)
	{
		int old_car_id = player_car_id;
		
		// The old car is hidden only when both cars are alive.
		if ( player_all[old_car_id].transform.tag != "dead" && player_all[id].transform.tag != "dead" )
		{
			player_all[old_car_id].SetActive(false);
		}
		
		if ( player_all[id].transform.tag != "dead" )
		{
			player_car_id = id;
			
			// A live old car hands over its position. Otherwise the new car gets a fresh random
			// spawn point.
			if ( player_all[old_car_id].transform.tag != "dead" )
			{
				player_all[player_car_id].transform.position = player_all[old_car_id].transform.position;
			}else{
				player_all[player_car_id].transform.position = get_born_pos();
			}
			
			cam_con.target = player_all[player_car_id];
			cam_con.car_con = player_all[player_car_id].GetComponent<car_con>();
			
			player_all[player_car_id].SetActive(true);
			
			game_ui.cur_player_car = player_car_id;
		}
	}
	
	public virtual void born_item()
	{   
		GameObject go = (GameObject.Instantiate(item,get_enemy_born_pos()-(Vector3.up*2),item.transform.rotation) as GameObject);
		
		go.SetActive(true);
	}
	
	public virtual IEnumerator change_music(bool win)
	{
		// A music setting of 0 fades the volume from 0.8 to 0 in 0.1 s steps. The final volume is
		// 1 minus the setting, so 0 plays at full volume and 1 mutes.
		if ( PlayerPrefs.GetInt("music") == 0 )
		{
			music_audio.volume = 0.8F;
			yield return new WaitForSeconds(0.1F);
			music_audio.volume = 0.6F;
			yield return new WaitForSeconds(0.1F);
			music_audio.volume = 0.4F;
			yield return new WaitForSeconds(0.1F);
			music_audio.volume = 0.2F;
			yield return new WaitForSeconds(0.1F);
			music_audio.volume = 0F;
		}
		
		music_audio.loop = false;
		if ( win )
		{
			music_audio.clip = win_music;
		}else{
			music_audio.clip = lose_music;
		}
		
		
		music_audio.volume = (1-PlayerPrefs.GetInt("music"));
		
		music_audio.Play();
	}
	
	public void Main()
	{
		// Starts check_state after 1 s and repeats it every 0.5 s.
		InvokeRepeating("check_state", 1.0F, 0.5F);
	}
}
