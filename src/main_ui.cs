/*
 * Handles the main menu's actions: buying, selling and equipping cars, upgrading weapons,
 * unlocking team slots, choosing stages and missions, toggling settings, the rating and gift
 * prompt, and timed on-sale offers. Each action checks coins and level against the tables in
 * game_data.be and changes the shared static player_data.cg state. It then saves through
 * player_data.save_data and asks main_ui_show to redraw. Settings, the rating flag and on-sale
 * state are kept in PlayerPrefs. Settings use 0 for on and 1 for off, so sound volumes are
 * computed as 1 minus the setting.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

#pragma warning disable 109

[Serializable]
public class main_ui : MonoBehaviour
{
	public game_data game_data;

	public main_ui_show main_ui_show;

	public player_data player_data;

	public AudioClip click_sound;

	public AudioClip failed_sound;

	public AudioClip buy_sound;

	public onsale_button[] onsale_button;

	public GameObject onsale_bar;

	/// <summary>
	/// Runs as a coroutine. The first wait gives main_ui_show.Start time to create the button lists
	/// that setup_ui rebuilds. check_exp_lv runs before refresh_ui so the labels show any level
	/// gained from stored exp.
	/// </summary>
	public virtual IEnumerator Start()
	{
		yield return new WaitForSeconds(0.1f);
		main_ui_show.setup_ui();
		check_exp_lv();
		main_ui_show.refresh_ui();
		update_onsale_time();
		// The on-sale bar appears only once mission index 3 has a star and the last game was not a
		// win.
		if (global::player_data.cg.mission_data[3].star > 0 && !global::player_data.is_last_win)
		{
			onsale_bar.SetActive(true);
		}
		yield return new WaitForSeconds(0.1f);
		TimeSpan time_span = DateTime.Now - DateTime.Parse("5/1/2016 19:17:41 PM");
		// The rating prompt needs a star on mission index 2, the rating flag still 0, and the
		// current time past the fixed parsed timestamp.
		if (global::player_data.cg.mission_data[2].star > 0 && PlayerPrefs.GetInt("rating") == 0 && !(time_span.TotalSeconds <= 0.0))
		{
			main_ui_show.show_rating_bar();
		}
	}

	/// <summary>
	/// weapon_data[id] is the current upgrade level and also the index into upgrade_price. With
	/// five prices, levels 0 to 3 can upgrade and level 4 is the maximum.
	/// </summary>
	public virtual void ui_upgrade_weapon(int id)
	{
		if (global::player_data.cg.weapon_data[id] < game_data.be.weapon_data[id].upgrade_price.Length - 1)
		{
			// The cost is the price at the current level, and the player's level must reach
			// unlock_lv.
			if (global::player_data.cg.coin >= game_data.be.weapon_data[id].upgrade_price[global::player_data.cg.weapon_data[id]] && global::player_data.cg.lv >= game_data.be.weapon_data[id].unlock_lv)
			{
				global::player_data.cg.coin -= game_data.be.weapon_data[id].upgrade_price[global::player_data.cg.weapon_data[id]];
				global::player_data.cg.weapon_data[id] = global::player_data.cg.weapon_data[id] + 1;
				main_ui_show.refresh_ui();
				player_data.save_data();
			}
			else
			{
				play_failed_sound();
			}
		}
		else
		{
			play_failed_sound();
		}
	}

	/// <summary>
	/// The car id is appended to car_store without checking whether it is already held.
	/// </summary>
	public virtual void buy_car(int id)
	{
		if (global::player_data.cg.coin >= game_data.be.car_data[id].car_price && global::player_data.cg.lv >= game_data.be.car_data[id].car_unlock_lv)
		{
			global::player_data.cg.coin -= game_data.be.car_data[id].car_price;
			global::player_data.cg.car_store.Add(id);
			main_ui_show.refresh_ui();
			main_ui_show.refresh_all_car();
			player_data.save_data();
		}
		else
		{
			play_failed_sound();
		}
	}

	/// <summary>
	/// Removes only the first matching entry, then adds the car's exp. The exp is added whether or
	/// not a match was found, and may cause level-ups.
	/// </summary>
	public virtual void sell_car(int id)
	{
		for (int num = 0; num < global::player_data.cg.car_store.length; num++)
		{
			if ((int)global::player_data.cg.car_store[num] == id)
			{
				global::player_data.cg.car_store.RemoveAt(num);
				break;
			}
		}
		global::player_data.cg.exp += game_data.be.car_data[id].car_exp;
		check_exp_lv();
		main_ui_show.refresh_all_car();
		main_ui_show.refresh_ui();
		player_data.save_data();
	}

	/// <summary>
	/// Converts exp into levels. exp_lv[lv] is the exp needed to leave level lv. Example with
	/// exp_lv {100,200,300}, lv 0 and exp 350: 350 becomes 250 at lv 1, then 50 at lv 2, and the
	/// loop stops because 50 &lt; 300.
	/// </summary>
	public virtual void check_exp_lv()
	{
		int lv_up = 0;
		// No exp is converted once lv is at the last table index.
		if (global::player_data.cg.lv < game_data.be.exp_lv.Length - 1)
		{
			while (global::player_data.cg.exp >= game_data.be.exp_lv[global::player_data.cg.lv])
			{
				global::player_data.cg.exp -= game_data.be.exp_lv[global::player_data.cg.lv];
				global::player_data.cg.lv++;
				lv_up++;
				// Crossing the last threshold leaves lv at Length-1 rather than past the table.
				if (global::player_data.cg.lv >= game_data.be.exp_lv.Length)
				{
					global::player_data.cg.lv = game_data.be.exp_lv.Length - 1;
					break;
				}
			}
		}
		if (lv_up != 0)
		{
			// Only redraws the shop when at least one level was gained.
			main_ui_show.refresh_car_shop();
		}
	}

	public virtual void unlock_slot(int id)
	{
		if (game_data.be.slot_unlock_lv[id] <= global::player_data.cg.lv && game_data.be.slot_price[id] <= global::player_data.cg.coin)
		{
			global::player_data.cg.unlocked_slot[id] = 1;
			global::player_data.cg.coin -= game_data.be.slot_price[id];
			main_ui_show.refresh_ui();
			player_data.save_data();
		}
		else
		{
			play_failed_sound();
		}
	}

	/// <summary>
	/// The car currently in the slot must be read before the slot is overwritten. refresh_car_store
	/// returns that car to the store and takes the chosen one out.
	/// </summary>
	public virtual void select_car(int id)
	{
		refresh_car_store(id, (int)global::player_data.cg.car_team[global::player_data.cur_slot]);
		global::player_data.cg.car_team[global::player_data.cur_slot] = id;
		player_data.save_data();
		main_ui_show.refresh_all_car();
		main_ui_show.back_car_store();
	}

	public virtual void select_slot(int id)
	{
		global::player_data.cur_slot = id;
	}

	/// <summary>
	/// Takes id_in out of the store (first match only) and always adds id_out back.
	/// </summary>
	public virtual void refresh_car_store(int id_in, int id_out)
	{
		for (int num = 0; num < global::player_data.cg.car_store.length; num++)
		{
			if ((int)global::player_data.cg.car_store[num] == id_in)
			{
				global::player_data.cg.car_store.RemoveAt(num);
				break;
			}
		}
		global::player_data.cg.car_store.Add(id_out);
		player_data.save_data();
	}

	/// <summary>
	/// Mission ids are 0 to 9 within the current stage. A mission opens when the previous mission
	/// in the flat list has a star. For stage 1 and id 0 the check reads index 9, the last mission
	/// of stage 0.
	/// </summary>
	public virtual void select_mission(int id)
	{
		player_data.save_data();
		// The first mission of stage 0 is always playable.
		if (id == 0 && global::player_data.cur_stage == 0)
		{
			global::player_data.cur_mission = id;
			// The target scene name goes in loading.levelname, and the loading scene is opened
			// first.
			loading.levelname = "game";
			Application.LoadLevel("loading");
		}
		else if (global::player_data.cg.mission_data[global::player_data.cur_stage * 10 + id - 1].star > 0)
		{
			global::player_data.cur_mission = id;
			loading.levelname = "game";
			Application.LoadLevel("loading");
		}
		else
		{
			play_failed_sound();
		}
	}

	public virtual void select_stage(int id)
	{
		global::player_data.cur_stage = id;
		main_ui_show.refresh_ui();
	}

	/// <summary>
	/// Flips the stored setting between 0 (on, per refresh_ui) and 1 (off). The id argument is not
	/// used.
	/// </summary>
	public virtual void ui_sound(int id)
	{
		if (global::player_data.sound == 0)
		{
			global::player_data.sound = (1);
		}
		else
		{
			global::player_data.sound = (0);
		}
		PlayerPrefs.SetInt("sound", global::player_data.sound);
		main_ui_show.refresh_ui();
	}

	public virtual void ui_music(int id)
	{
		if (global::player_data.music == 0)
		{
			global::player_data.music = (1);
		}
		else
		{
			global::player_data.music = (0);
		}
		PlayerPrefs.SetInt("music", global::player_data.music);
		main_ui_show.refresh_ui();
	}

	public virtual void ui_shadow(int id)
	{
		if (global::player_data.shadow == 0)
		{
			global::player_data.shadow = (1);
		}
		else
		{
			global::player_data.shadow = (0);
		}
		PlayerPrefs.SetInt("shadow", global::player_data.shadow);
		main_ui_show.refresh_ui();
	}

	public virtual void ui_moregame(int id)
	{
		Application.OpenURL(global::player_data.more_game_url);
	}

	public virtual void ui_help(int id)
	{
		loading.levelname = "help";
		Application.LoadLevel("loading");
		print("help");
	}

	/// <summary>
	/// The 800-coin gift can be taken once, while the shared rating flag is 0. Declining or rating
	/// also sets the flag, and after that the gift cannot be collected.
	/// </summary>
	public virtual void ui_collect_gift(int id)
	{
		if (PlayerPrefs.GetInt("rating") == 0)
		{
			PlayerPrefs.SetInt("rating", 1);
			global::player_data.cg.coin += 800;
			main_ui_show.refresh_ui();
			main_ui_show.collected_gift();
			player_data.save_data();
		}
	}

	public virtual void ui_rating_yes(int id)
	{
		main_ui_show.go_rating_star();
	}

	public virtual void ui_rating_no(int id)
	{
		PlayerPrefs.SetInt("rating", 1);
	}

	/// <summary>
	/// Star ids of 4 or more open game_url. Every id shows the thanks panel and sets the flag so
	/// Start stops offering the prompt.
	/// </summary>
	public virtual void ui_rating_star(int id)
	{
		if (id >= 4)
		{
			Application.OpenURL(global::player_data.game_url);
		}
		main_ui_show.go_thanks_bar();
		PlayerPrefs.SetInt("rating", 1);
	}

	/// <summary>
	/// Maps fixed ids to coin amounts. Any other id adds nothing but still redraws and saves.
	/// </summary>
	public virtual void select_iap(int id)
	{
		if (id == 199)
		{
			global::player_data.cg.coin += (2000);
		}
		else if (id == 499)
		{
			global::player_data.cg.coin += (5450);
		}
		else if (id == 999)
		{
			global::player_data.cg.coin += (11500);
		}
		else if (id == 1999)
		{
			global::player_data.cg.coin += (25500);
		}
		else if (id == 4999)
		{
			global::player_data.cg.coin += (65000);
		}
		else if (id == 9999)
		{
			global::player_data.cg.coin += (150000);
		}
		main_ui_show.refresh_ui();
		player_data.save_data();
		print("select iap:" + id);
	}

	/// <summary>
	/// player_data.onsale_data[id] holds the offer index in game_data.be.onsale_data. Its coins and
	/// every listed car are granted, and cars are added even if already owned.
	/// </summary>
	public virtual void ui_onsale(int id)
	{
		print("on sale:" + id);
		global::player_data.cg.coin += game_data.be.onsale_data[global::player_data.onsale_data[id]].coin;
		for (int num = 0; num < game_data.be.onsale_data[global::player_data.onsale_data[id]].car_id.Length; num++)
		{
			global::player_data.cg.car_store.Add(game_data.be.onsale_data[global::player_data.onsale_data[id]].car_id[num]);
		}
		main_ui_show.refresh_ui();
		main_ui_show.refresh_all_car();
		player_data.save_data();
	}

	/// <summary>
	/// Each offer lasts 48 hours from start_time. Parsing the string of DateTime.Now drops
	/// sub-second precision, so both sides match the stored string format.
	/// </summary>
	public virtual void update_onsale_time()
	{
		TimeSpan time_span = DateTime.Parse(global::player_data.start_time).AddHours(48.0) - DateTime.Parse(DateTime.Now.ToString());
		int hours = 0;
		int minutes = 0;
		int seconds = 0;
		int total_seconds = (int)time_span.TotalSeconds;
		// When time is up the offers rotate and the label shows 0:0:0 until the next call.
		if (!(time_span.TotalSeconds > 0.0))
		{
			change_onsale_item();
		}
		else
		{
			// Fields are not zero-padded: 3725 seconds shows as 1:2:5. Hours can reach 47.
			hours = total_seconds / 3600;
			minutes = (total_seconds - hours * 3600) / 60;
			seconds = total_seconds - hours * 3600 - minutes * 60;
		}
		string time_str = hours.ToString() + ":" + minutes.ToString() + ":" + seconds.ToString();
		main_ui_show.update_onsale_time(time_str);
	}

	/// <summary>
	/// Each of the three offer slots cycles through its own range: 0–4, 5–9 and 10–14. For example,
	/// slot 1 at 9 becomes 10 and wraps to 5.
	/// </summary>
	public virtual void change_onsale_item()
	{
		global::player_data.onsale_data[(0)] = global::player_data.onsale_data[(0)] + 1;
		global::player_data.onsale_data[(1)] = global::player_data.onsale_data[(1)] + 1;
		global::player_data.onsale_data[(2)] = global::player_data.onsale_data[(2)] + 1;
		if (global::player_data.onsale_data[(0)] >= 5)
		{
			global::player_data.onsale_data[(0)] = (0);
		}
		if (global::player_data.onsale_data[(1)] >= 10)
		{
			global::player_data.onsale_data[(1)] = (5);
		}
		if (global::player_data.onsale_data[(2)] >= 15)
		{
			global::player_data.onsale_data[(2)] = (10);
		}
		PlayerPrefs.SetInt("onsale_item_0", global::player_data.onsale_data[(0)]);
		PlayerPrefs.SetInt("onsale_item_1", global::player_data.onsale_data[(1)]);
		PlayerPrefs.SetInt("onsale_item_2", global::player_data.onsale_data[(2)]);
		// The timer restarts now. It is read back from PlayerPrefs so the field holds exactly the
		// stored string.
		PlayerPrefs.SetString("start_time", DateTime.Now.ToString());
		global::player_data.start_time = PlayerPrefs.GetString("start_time");
		onsale_button[0].setup_onsale_button();
		onsale_button[1].setup_onsale_button();
		onsale_button[2].setup_onsale_button();
	}

	public virtual void play_failed_sound()
	{
		// A setting of 0 (on) gives volume 1, and 1 (off) gives volume 0.
		AudioSource.PlayClipAtPoint(failed_sound, Camera.main.transform.position, 1 - PlayerPrefs.GetInt("sound"));
	}

	public virtual void quit_game(int id)
	{
		Application.Quit();
	}

	/// <summary>
	/// When called, it refreshes the offer countdown every second, starting after one second.
	/// </summary>
	public virtual void Main()
	{
		InvokeRepeating("update_onsale_time", 1f, 1f);
	}
}
