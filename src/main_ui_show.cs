/*
 * Draws the main menu from player_data.cg and game_data.be: stage completion, level, exp, coins,
 * weapon levels and prices, mission stars and locks, team slots and setting labels. Car lists are
 * rebuilt by destroying earlier clones, configuring a template button, and cloning it once per
 * car. main_ui drives it through setup_ui, the refresh methods and the rating-panel switches.
 * Start must create the three button lists before any refresh runs.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

#pragma warning disable 109

[Serializable]
public class main_ui_show : MonoBehaviour
{
	public game_data game_data;

	public UILabel sound_on;

	public UILabel music_on;

	public UILabel shadow_on;

	public UILabel onsale_time_label;

	public UILabel onsale_button_time_label;

	public UILabel star_label;

	public UILabel lv;

	public UILabel exp;

	public UILabel coin;

	public UILabel[] weapon_lv;

	public UILabel[] stage_com;

	public UILabel stage_title;

	public UILabel[] mission_title;

	public UILabel[] mission_time;

	public GameObject[] mission_lock;

	public mission_star_c[] mission_star;

	public GameObject car_store_bar;

	public UILabel[] weapon_des;

	public GameObject[] weapon_lock;

	public GameObject[] weapon_lock2;

	public UILabel[] weapon_price;

	public car_button car_button;

	public UIGrid car_shop_uigrid;

	public GameObject rating_bar;

	public GameObject gift_bar;

	public GameObject collect_button;

	public GameObject rating_star_bar;

	public GameObject thanks_bar;

	public UnityScript.Lang.Array all_car_shop_button;

	public UnityScript.Lang.Array all_car_store_button;

	public car_button car_store_buton;

	public UIGrid car_store_uigrid;

	public UnityScript.Lang.Array all_car_show_button;

	public car_button car_show_button;

	public UIGrid car_show_uigrid;

	public GameObject[] slot_lock;

	public GameObject[] unlock_button;

	public UISprite[] slot_car_ui;

	public UIWidget[] slot_button;

	public AudioClip audioClip;

	public virtual void Start()
	{
		all_car_store_button = new UnityScript.Lang.Array();
		all_car_show_button = new UnityScript.Lang.Array();
		all_car_shop_button = new UnityScript.Lang.Array();
	}

	public virtual void setup_ui()
	{
		int num = 0;
		while (num < stage_com.Length)
		{
			stage_com[num].text = get_stage_com(num).ToString("f2") + " %";
			num++;
		}
		refresh_car_shop();
		refresh_all_car();
	}

	/// <summary>
	/// The template is configured before each Instantiate so the clone copies that car's setup. The
	/// template itself is only cloned.
	/// </summary>
	public virtual void refresh_car_shop()
	{
		int num = 0;
		while (num < all_car_shop_button.length)
		{
			UnityEngine.Object.Destroy(all_car_shop_button[num] as GameObject);
			num++;
		}
		all_car_shop_button = new UnityScript.Lang.Array();
		num = 0;
		while (num < game_data.be.car_data.Length)
		{
			car_button.setup_car_shop_button(num);
			GameObject new_button = (GameObject)UnityEngine.Object.Instantiate(car_button.gameObject, car_button.transform.position, car_button.transform.rotation);
			new_button.transform.parent = car_button.transform.parent;
			new_button.transform.localPosition = car_button.transform.localPosition;
			new_button.transform.localScale = car_button.transform.localScale;
			new_button.SetActive(true);
			all_car_shop_button.Add(new_button);
			num++;
		}
		// The grid is enabled again so it arranges the new clones.
		car_shop_uigrid.enabled = true;
	}

	/// <summary>
	/// Builds two parallel lists from car_store, selectable buttons and display icons, and ends
	/// with refresh_ui.
	/// </summary>
	public virtual void refresh_all_car()
	{
		int num = 0;
		while (num < all_car_store_button.length)
		{
			UnityEngine.Object.Destroy(all_car_store_button[num] as GameObject);
			num++;
		}
		all_car_store_button = new UnityScript.Lang.Array();
		num = 0;
		while (num < player_data.cg.car_store.length)
		{
			car_store_buton.setup_select_car_button((int)player_data.cg.car_store[num]);
			GameObject new_button = (GameObject)UnityEngine.Object.Instantiate(car_store_buton.gameObject, car_store_buton.transform.position, car_store_buton.transform.rotation);
			new_button.transform.parent = car_store_buton.transform.parent;
			new_button.transform.localPosition = car_store_buton.transform.localPosition;
			new_button.transform.localScale = car_store_buton.transform.localScale;
			new_button.SetActive(true);
			all_car_store_button.Add(new_button);
			num++;
		}
		car_store_uigrid.enabled = true;
		car_show_uigrid.enabled = true;
		num = 0;
		while (num < all_car_show_button.length)
		{
			UnityEngine.Object.Destroy(all_car_show_button[num] as GameObject);
			num++;
		}
		all_car_show_button = new UnityScript.Lang.Array();
		num = 0;
		while (num < player_data.cg.car_store.length)
		{
			car_show_button.setup_show_car_icon((int)player_data.cg.car_store[num]);
			GameObject new_button = (GameObject)UnityEngine.Object.Instantiate(car_show_button.gameObject, car_show_button.transform.position, car_show_button.transform.rotation);
			new_button.transform.parent = car_show_button.transform.parent;
			new_button.transform.localPosition = car_show_button.transform.localPosition;
			new_button.transform.localScale = car_show_button.transform.localScale;
			new_button.SetActive(true);
			all_car_show_button.Add(new_button);
			num++;
		}
		car_show_uigrid.enabled = true;
		refresh_ui();
	}

	public virtual void refresh_ui()
	{
		star_label.text = player_data.all_star + "/180";
		lv.text = "LV." + player_data.cg.lv;
		// Levels past the exp table show dashes.
		if (player_data.cg.lv < game_data.be.exp_lv.Length)
		{
			exp.text = ("EXP:" + player_data.cg.exp + "/" + game_data.be.exp_lv[player_data.cg.lv]);
		}
		else
		{
			exp.text = "----";
		}
		coin.text = player_data.cg.coin.ToString();
		int num = 0;
		while (num < weapon_lv.Length)
		{
			// Stored levels are 0-based, and the label is 1-based.
			weapon_lv[num].text = "LV." + (player_data.cg.weapon_data[num] + 1);
			num++;
		}
		stage_title.text = "STAGE - " + (player_data.cur_stage + 1);
		num = 0;
		while (num < mission_title.Length)
		{
			mission_title[num].text = (player_data.cur_stage + 1) + " - " + (num + 1);
			// Missions are stored flat, ten per stage. Stage 2 mission 3 is index 1*10+2 = 12.
			mission_time[num].text = ("BEST TIME:" + "\n" + player_data.cg.mission_data[player_data.cur_stage * 10 + num].best_time + " s");
			// All three stars are hidden first, then the first `star` entries are shown.
			for (int j = 0; j < 3; j++)
			{
				mission_star[num].star[j].SetActive(false);
			}
			for (int j = 0; j < player_data.cg.mission_data[player_data.cur_stage * 10 + num].star; j++)
			{
				mission_star[num].star[j].SetActive(true);
			}
			if (player_data.cur_stage != 0 || num != 0)
			{
				// The lock mirrors select_mission: the previous flat index must have a star. For
				// the first mission of a later stage that is the last mission of the stage before.
				if (player_data.cg.mission_data[player_data.cur_stage * 10 + num - 1].star > 0)
				{
					mission_lock[num].SetActive(false);
				}
				else
				{
					mission_lock[num].SetActive(true);
				}
			}
			else
			{
				mission_lock[num].SetActive(false);
			}
			num++;
		}
		num = 0;
		while (num < weapon_des.Length)
		{
			weapon_des[num].text = get_weapon_des(num);
			if (player_data.cg.lv >= game_data.be.weapon_data[num].unlock_lv)
			{
				weapon_lock[num].SetActive(false);
				weapon_lock2[num].SetActive(false);
				weapon_price[num].transform.parent.gameObject.SetActive(true);
			}
			else
			{
				weapon_lock[num].SetActive(true);
				weapon_lock2[num].SetActive(true);
				// The price is hidden while the weapon is locked.
				weapon_price[num].transform.parent.gameObject.SetActive(false);
			}
			weapon_price[num].text = game_data.be.weapon_data[num].upgrade_price[player_data.cg.weapon_data[num]].ToString();
			// The price is also hidden at the maximum level, where no upgrade remains.
			if (player_data.cg.weapon_data[num] >= game_data.be.weapon_data[num].upgrade_price.Length - 1)
			{
				weapon_price[num].transform.parent.gameObject.SetActive(false);
			}
			num++;
		}
		num = 0;
		while (num < slot_car_ui.Length)
		{
			// Slot 0 is always usable and only needs its sprite.
			if (num == 0)
			{
				slot_car_ui[num].spriteName = get_car_name((int)player_data.cg.car_team[num]);
			}
			else
			{
				if (player_data.cg.unlocked_slot[num] == 0)
				{
					slot_car_ui[num].gameObject.SetActive(false);
					slot_button[num].gameObject.GetComponent<Collider>().enabled = false;
					// A locked slot shows the unlock button once the level is met, and the lock
					// icon before that.
					if (player_data.cg.lv >= game_data.be.slot_unlock_lv[num])
					{
						slot_lock[num].SetActive(false);
						unlock_button[num].SetActive(true);
					}
					else
					{
						slot_lock[num].SetActive(true);
						unlock_button[num].SetActive(false);
					}
				}
				else
				{
					slot_button[num].gameObject.GetComponent<Collider>().enabled = true;
					slot_button[num].color = Color.white;
					slot_car_ui[num].gameObject.SetActive(true);
					slot_lock[num].SetActive(false);
					unlock_button[num].SetActive(false);
				}
				slot_car_ui[num].spriteName = get_car_name((int)player_data.cg.car_team[num]);
			}
			num++;
		}
		// A stored 0 means on.
		if (player_data.sound == 0)
		{
			sound_on.text = "ON";
		}
		else
		{
			sound_on.text = "OFF";
		}
		if (player_data.music == 0)
		{
			music_on.text = "ON";
		}
		else
		{
			music_on.text = "OFF";
		}
		if (player_data.shadow == 0)
		{
			shadow_on.text = "ON";
		}
		else
		{
			shadow_on.text = "OFF";
		}
	}

	/// <summary>
	/// Pads ids below 10 to two digits: 7 gives "car_07", 12 gives "car_12".
	/// </summary>
	public virtual string get_car_name(int id)
	{
		string name = null;
		if (id < 10)
		{
			name = "car_0" + id;
		}
		else
		{
			name = "car_" + id;
		}
		return name;
	}

	public virtual string get_weapon_name(int id)
	{
		return "weapon_" + id;
	}

	/// <summary>
	/// Damage grows linearly with level. With base 10, damage_upgrade 2.5 and level 2, it shows
	/// LV:3 and 15.0.
	/// </summary>
	public virtual string get_weapon_des(int id)
	{
		string result = "LV:" + (player_data.cg.weapon_data[id] + 1) + "\n";
		result += "DAMAGE:" + "\n" + (game_data.be.weapon_data[id].damage + game_data.be.weapon_data[id].damage_upgrade * player_data.cg.weapon_data[id]).ToString("f1");
		return result;
	}

	/// <summary>
	/// Each stage has ten missions with at most three stars each, hence the 30. For example, 15
	/// stars gives 50, shown by setup_ui as "50.00 %".
	/// </summary>
	public virtual float get_stage_com(int stage_in)
	{
		float com = 0;
		for (int i = 0; i < 10; i++)
		{
			com += player_data.cg.mission_data[stage_in * 10 + i].star;
		}
		com = com / 30f * 100f;
		return com;
	}

	/// <summary>
	/// The gift, star and thanks panels are switched so only one is visible at a time.
	/// </summary>
	public virtual void show_rating_bar()
	{
		rating_bar.SetActive(true);
		gift_bar.SetActive(true);
		rating_star_bar.SetActive(false);
		thanks_bar.SetActive(false);
	}

	public virtual void collected_gift()
	{
		collect_button.SetActive(false);
	}

	public virtual void go_rating_star()
	{
		gift_bar.SetActive(false);
		rating_star_bar.SetActive(true);
		thanks_bar.SetActive(false);
	}

	public virtual void go_thanks_bar()
	{
		gift_bar.SetActive(false);
		rating_star_bar.SetActive(false);
		thanks_bar.SetActive(true);
	}

	public virtual void update_onsale_time(string time_str)
	{
		onsale_time_label.text = time_str;
		onsale_button_time_label.text = time_str;
	}

	public virtual void back_car_store()
	{
		// Plays the panel's tween in reverse to close it. The volume is 1 when sound is on (0) and
		// 0 when it is off.
		car_store_bar.GetComponent<UITweener>().Play(false);
		NGUITools.PlaySound(audioClip, 1 - PlayerPrefs.GetInt("sound"), 1f);
	}

	public virtual void Main()
	{
	}
}
