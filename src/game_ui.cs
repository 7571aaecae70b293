/*
 * Drives the in-game HUD. It clones template objects into pools of thirty health bars, enemy
 * markers, item markers and floating damage labels. Each frame it places them by projecting world
 * positions into a UI space 800 units tall, centred on the screen. update_car_state refreshes the
 * cached car, enemy and item lists that LateUpdate reads, and Update mirrors the player cars'
 * health and the current weapon's ammo. Button handlers pause and resume through Time.timeScale,
 * switch cars, reload, toggle audio and leave through the loading scene, while game_win and
 * game_lose show the end panels.
 */
using System;
using System.Collections;
using UnityEngine;
using Array = UnityScript.Lang.Array;

[Serializable]
public class game_ui : MonoBehaviour
{
	public GameObject mark_enemy;

	public GameObject mark_item;

	/// <summary>
	/// Marker clones for enemies, filled in Start; slot j is paired with all_enemy[j] in
	/// LateUpdate.
	/// </summary>
	public Array mark_enemy_all;

	public Array mark_item_all;

	public GameObject[] quest_star;

	public UILabel time_quest_label;

	public UILabel coin_uilabel;

	public UILabel exp_uilabel;

	public UILabel score_uilabel;

	public GameObject hp_bar_org;

	public GameObject damage_org;

	public GameObject boss_mark;

	/// <summary>
	/// Every state_con found in the scene, refreshed by update_car_state; slot i drives health bar
	/// i.
	/// </summary>
	public state_con[] all_car_state;

	/// <summary>
	/// UIProgressBar of each health bar clone, in the same order as all_car_state.
	/// </summary>
	public Array all_hp_bar_array;

	/// <summary>
	/// UILabel inside each damage clone, reused in turn through damage_id.
	/// </summary>
	public Array all_damage_array;

	/// <summary>
	/// Index of the next damage label to reuse; wraps to 0 after the last pool entry.
	/// </summary>
	public int damage_id;

	public game_manager game_manager;

	public GameObject pause_bar;

	public UISprite[] player_car_icon;

	public UIProgressBar[] player_hp_bar;

	public GameObject[] player_car_button;

	public GameObject[] player_lock_icon;

	public GameObject[] all_player_car;

	public state_con[] all_player_state;

	public weapon_con[] all_weapon_con;

	/// <summary>
	/// Index into all_player_state and all_weapon_con of the car whose weapon and ammo the HUD
	/// shows.
	/// </summary>
	public int cur_player_car;

	public GameObject win_bar;

	public GameObject lose_bar;

	public UISprite weapon_icon;

	public UIProgressBar ammo_bar;

	public UILabel ammo_uilabel;

	public GameObject[] all_enemy;

	public GameObject[] all_item;

	/// <summary>
	/// Each template is cloned thirty times under the template's own parent, copying its local
	/// scale and position. The pool sizes cap how many cars, enemies and items get a bar or marker.
	/// </summary>
	public virtual IEnumerator Start()
	{
		all_hp_bar_array = new Array();
		mark_enemy_all = new Array();
		mark_item_all = new Array();
		for (int i = 0; i < 30; i++)
		{
			GameObject new_hp = (GameObject)Instantiate(hp_bar_org, hp_bar_org.transform.position, hp_bar_org.transform.rotation);
			new_hp.transform.parent = hp_bar_org.transform.parent;
			new_hp.transform.localScale = hp_bar_org.transform.localScale;
			new_hp.transform.localPosition = hp_bar_org.transform.localPosition;
			new_hp.SetActive(true);
			all_hp_bar_array.Add(new_hp.GetComponent<UIProgressBar>());
			GameObject new_mark_enemy = (GameObject)Instantiate(mark_enemy, mark_enemy.transform.position, mark_enemy.transform.rotation);
			new_mark_enemy.transform.parent = mark_enemy.transform.parent;
			new_mark_enemy.transform.localScale = mark_enemy.transform.localScale;
			new_mark_enemy.transform.localPosition = mark_enemy.transform.localPosition;
			new_mark_enemy.SetActive(true);
			mark_enemy_all.Add(new_mark_enemy);
			GameObject new_mark_item = (GameObject)Instantiate(mark_item, mark_item.transform.position, mark_item.transform.rotation);
			new_mark_item.transform.parent = mark_item.transform.parent;
			new_mark_item.transform.localScale = mark_item.transform.localScale;
			new_mark_item.transform.localPosition = mark_item.transform.localPosition;
			new_mark_item.SetActive(true);
			mark_item_all.Add(new_mark_item);
		}
		// Fills the car, enemy and item lists before LateUpdate first reads them.
		update_car_state();
		all_damage_array = new Array();
		for (int j = 0; j < 30; j++)
		{
			GameObject new_damage = (GameObject)Instantiate(damage_org, damage_org.transform.position, damage_org.transform.rotation);
			new_damage.transform.parent = damage_org.transform.parent;
			new_damage.transform.localScale = damage_org.transform.localScale;
			new_damage.transform.localPosition = damage_org.transform.localPosition;
			new_damage.SetActive(true);
			all_damage_array.Add(new_damage.GetComponentInChildren<UILabel>());
		}
		yield return new WaitForSeconds(0.2f);
		setup_car_button();
	}

	public virtual void update_car_state()
	{
		// Order follows what FindObjectsOfType returns, so bar i can follow a different car after
		// a refresh.
		all_car_state = FindObjectsOfType<state_con>();
		score_uilabel.text = game_manager.game_score.ToString() + " / " + game_manager.max_game_score;
		get_all_mark_tag();
	}

	/// <summary>
	/// Maps the hit point to HUD coordinates: screen centre becomes 0, y spans -400 to 400, and x
	/// spans 400 times the aspect ratio either way, with that factor computed in integers. On
	/// 1920x1080 the factor is 711, so a point at (1440, 810) lands at (355.5, 200) before up to 10
	/// units of random lift. The label shows one decimal, its parent is moved, and every tween on
	/// the label restarts.
	/// </summary>
	public virtual void show_damage(Vector3 pos, float dmg)
	{
		Vector3 dmg_pos = Camera.main.WorldToScreenPoint(pos);
		dmg_pos.x = dmg_pos.x - Screen.width / 2;
		dmg_pos.x = dmg_pos.x / (Screen.width / 2);
		dmg_pos.x = dmg_pos.x * (400 * Screen.width / Screen.height);
		dmg_pos.y = dmg_pos.y - Screen.height / 2;
		dmg_pos.y = dmg_pos.y / (Screen.height / 2);
		dmg_pos.y = dmg_pos.y * 400;
		dmg_pos.y += UnityEngine.Random.value * 10;
		dmg_pos.z = 0;
		(all_damage_array[damage_id] as UILabel).text = dmg.ToString("f1");
		(all_damage_array[damage_id] as UILabel).transform.parent.localPosition = dmg_pos;
		UITweener[] tween_all = (all_damage_array[damage_id] as UILabel).transform.GetComponents<UITweener>();
		foreach (UITweener tween in tween_all)
		{
			tween.ResetToBeginning();
			tween.Play(true);
		}
		// With 30 labels, the 31st call overwrites the first label.
		damage_id++;
		if (damage_id >= all_damage_array.length)
			damage_id = 0;
	}

	public virtual void change_car(int id)
	{
		game_manager.change_car(id);
	}

	public virtual void pause_game(int id)
	{
		Time.timeScale = 0;
		pause_bar.SetActive(true);
	}

	public virtual void reload(int id)
	{
		// The reload coroutine runs on this component, using the current car's weapon controller
		// and its active weapon id.
		StartCoroutine_Auto(all_player_state[cur_player_car].car_con.weapon_con.do_reload(all_player_state[cur_player_car].car_con.weapon_con.weapon_id));
	}

	/// <summary>
	/// Time scale returns to 1 first because WaitForSeconds counts scaled time and would never
	/// finish while paused. The ad messages need no receiver.
	/// </summary>
	public virtual IEnumerator go_shop(int id)
	{
		Time.timeScale = 1;
		gameObject.SendMessage("destroy_ad", SendMessageOptions.DontRequireReceiver);
		yield return new WaitForSeconds(0.1f);
		gameObject.SendMessage("show_inter_ad", SendMessageOptions.DontRequireReceiver);
		yield return new WaitForSeconds(0.2f);
		loading.levelname = "main";
		Application.LoadLevel("loading");
	}

	/// <summary>
	/// Time.timeScale is global and survives a scene load, so it is reset before the game scene
	/// reloads through the loading scene.
	/// </summary>
	public virtual void restart(int id)
	{
		gameObject.SendMessage("destroy_ad", SendMessageOptions.DontRequireReceiver);
		Time.timeScale = 1;
		loading.levelname = "game";
		Application.LoadLevel("loading");
	}

	public virtual void resume(int id)
	{
		Time.timeScale = 1;
		pause_bar.SetActive(false);
	}

	/// <summary>
	/// Sound and music are flipped separately, so if they differ (1 and 0) they swap rather than
	/// both turning on. Both values are saved to PlayerPrefs.
	/// </summary>
	public virtual void turn_audio(int id)
	{
		player_data.sound = player_data.sound == 0 ? 1 : 0;
		player_data.music = player_data.music == 0 ? 1 : 0;
		PlayerPrefs.SetInt("sound", player_data.sound);
		PlayerPrefs.SetInt("music", player_data.music);
	}

	/// <summary>
	/// For each slot, shows the team car's icon, and when unlocked_slot is 0 shows the lock icon in
	/// place of the button. The lock, button, car_team and unlocked_slot arrays need at least as
	/// many entries as player_car_icon.
	/// </summary>
	public virtual void setup_car_button()
	{
		int i = 0;
		while (i < player_car_icon.Length)
		{
			player_car_icon[i].spriteName = get_car_name((int)player_data.cg.car_team[i]);
			if (player_data.cg.unlocked_slot[i] == 0)
			{
				player_lock_icon[i].SetActive(true);
				player_car_button[i].SetActive(false);
			}
			else
			{
				player_lock_icon[i].SetActive(false);
				player_car_button[i].SetActive(true);
			}
			i++;
		}
	}

	/// <summary>
	/// Pads ids below 10 to two digits: 7 gives car_07 and 12 gives car_12.
	/// </summary>
	public virtual string get_car_name(int id)
	{
		string name = null;
		if (id < 10)
		{
			name = "car_0" + id.ToString();
		}
		else
		{
			name = "car_" + id.ToString();
		}
		return name;
	}

	public virtual void game_win()
	{
		win_bar.SetActive(true);
		quest_star[0].SetActive(game_manager.quest[0]);
		quest_star[1].SetActive(game_manager.quest[1]);
		quest_star[2].SetActive(game_manager.quest[2]);
		// The time target grows 15 s per stage from 50 s, so stage 2 reads FINISHED IN 80s.
		time_quest_label.text = "FINISHED IN " + (50 + player_data.cur_stage * 15).ToString() + "s";
		coin_uilabel.text = "+ " + game_manager.final_coin.ToString("f0");
		exp_uilabel.text = "+ " + game_manager.final_exp.ToString("f0") + " EXP";
	}

	public virtual void game_lose()
	{
		lose_bar.SetActive(true);
	}

	public virtual void change_weapon_icon()
	{
		weapon_icon.spriteName = "weapon_" + all_weapon_con[cur_player_car].weapon_id.ToString();
	}

	public virtual void Update()
	{
		int i = 0;
		while (i < all_player_state.Length)
		{
			// Bar i reads player state i, so player_hp_bar needs at least as many entries as
			// all_player_state.
			player_hp_bar[i].value = all_player_state[i].hp / all_player_state[i].max_hp;
			if (i == cur_player_car)
			{
				change_weapon_icon();
				// The 0.01 keeps the divisor above zero for a zero clip size and makes a full clip
				// read just under 1, for example 30 / 30.01.
				ammo_bar.value = all_weapon_con[i].weapon[all_weapon_con[i].weapon_id].clip_last / (all_weapon_con[i].weapon[all_weapon_con[i].weapon_id].clip_count + 0.01f);
				// Weapon id 0 shows an infinite reserve in place of ammo_all.
				if (all_weapon_con[i].weapon_id != 0)
					ammo_uilabel.text = all_weapon_con[i].weapon[all_weapon_con[i].weapon_id].clip_last.ToString() + "/" + all_weapon_con[i].weapon[all_weapon_con[i].weapon_id].ammo_all;
				else
					ammo_uilabel.text = all_weapon_con[i].weapon[all_weapon_con[i].weapon_id].clip_last.ToString() + "/∞";
			}
			i++;
		}
	}

	public virtual void LateUpdate()
	{
		int i = 0;
		Vector3 pos;
		// Bars past the number of found cars are not updated here, so they stay where they last
		// were.
		for (; i < all_hp_bar_array.length; i++)
			if (i < all_car_state.Length)
			{
				(all_hp_bar_array[i] as UIProgressBar).value = all_car_state[i].hp / all_car_state[i].max_hp;
				pos = Camera.main.WorldToScreenPoint(all_car_state[i].transform.position);
				pos.x = pos.x - Screen.width / 2;
				pos.x = pos.x / (Screen.width / 2);
				pos.x = pos.x * (400 * Screen.width / Screen.height);
				pos.y = pos.y - Screen.height / 2;
				pos.y = pos.y / (Screen.height / 2);
				pos.y = pos.y * 400;
				pos.z = 0;
				(all_hp_bar_array[i] as UIProgressBar).transform.localPosition = pos;
				// Any car scaled above 1.1 on x moves the single boss marker to its bar position;
				// with several such cars, the last one in the list wins.
				if (!(all_car_state[i].transform.localScale.x <= 1.1f))
					boss_mark.transform.localPosition = pos;
			}
		int j = 0;
		Vector3 screen_pos;
		for (; j < mark_enemy_all.length; j++)
		{
			// (2000, 2000) parks the marker outside the visible UI. Markers show only for targets
			// that are off screen; a target behind the camera always is.
			screen_pos = new Vector3(2000, 2000, 0);
			if (j < all_enemy.Length)
			{
				// Local z is positive only for points in front of the camera.
				Vector3 local_pos = Camera.main.transform.InverseTransformPoint(all_enemy[j].transform.position);
				if (all_enemy[j].activeSelf)
				{
					screen_pos = Camera.main.WorldToScreenPoint(all_enemy[j].transform.position);
					// An active enemy in front of the camera and strictly inside the screen needs
					// no marker, so its marker is parked.
					if (local_pos.z > 0 && !(screen_pos.x <= 0) && !(screen_pos.x >= Screen.width) && !(screen_pos.y <= 0) && !(screen_pos.y >= Screen.height))
						screen_pos = new Vector3(2000, 2000, 0);
					else
					{
						// Off-screen positions are clamped onto the screen border, so the marker
						// sits on the edge nearest the target.
						if (!(screen_pos.x >= 0))
							screen_pos.x = 0;
						if (!(screen_pos.x <= Screen.width))
							screen_pos.x = Screen.width;
						if (!(screen_pos.y >= 0))
							screen_pos.y = 0;
						if (!(screen_pos.y <= Screen.height))
							screen_pos.y = Screen.height;
						// Points behind the camera project mirrored, so x is flipped back and the
						// marker is pinned to the bottom edge.
						if (!(local_pos.z > 0))
						{
							screen_pos.y = 0;
							screen_pos.x = Screen.width - screen_pos.x;
						}
						// Same HUD mapping as show_damage, without the random lift. The marker is
						// then turned with LookAt toward this HUD object's position.
						screen_pos.x = screen_pos.x - Screen.width / 2;
						screen_pos.x = screen_pos.x / (Screen.width / 2);
						screen_pos.x = screen_pos.x * (400 * Screen.width / Screen.height);
						screen_pos.y = screen_pos.y - Screen.height / 2;
						screen_pos.y = screen_pos.y / (Screen.height / 2);
						screen_pos.y = screen_pos.y * 400;
						screen_pos.z = 0;
						(mark_enemy_all[j] as GameObject).transform.LookAt(transform.position, -transform.forward);
					}
				}
			}
			(mark_enemy_all[j] as GameObject).transform.localPosition = screen_pos;
		}
		int k = 0;
		for (; k < mark_item_all.length; k++)
		{
			screen_pos = new Vector3(2000, 2000, 0);
			// Slots past the item list, or whose item has been destroyed, keep the parked
			// position.
			if (k < all_item.Length && all_item[k])
			{
				Vector3 local_pos = Camera.main.transform.InverseTransformPoint(all_item[k].transform.position);
				// Unlike enemies, items behind the camera get no marker at all.
				if (all_item[k].activeSelf && !(local_pos.z <= 0))
				{
					screen_pos = Camera.main.WorldToScreenPoint(all_item[k].transform.position);
					if (!(screen_pos.x <= 0) && !(screen_pos.x >= Screen.width) && !(screen_pos.y <= 0) && !(screen_pos.y >= Screen.height))
						screen_pos = new Vector3(2000, 2000, 0);
					else
					{
						if (!(screen_pos.x >= 0))
							screen_pos.x = 0;
						if (!(screen_pos.x <= Screen.width))
							screen_pos.x = Screen.width;
						if (!(screen_pos.y >= 0))
							screen_pos.y = 0;
						if (!(screen_pos.y <= Screen.height))
							screen_pos.y = Screen.height;
						screen_pos.x = screen_pos.x - Screen.width / 2;
						screen_pos.x = screen_pos.x / (Screen.width / 2);
						screen_pos.x = screen_pos.x * (400 * Screen.width / Screen.height);
						screen_pos.y = screen_pos.y - Screen.height / 2;
						screen_pos.y = screen_pos.y / (Screen.height / 2);
						screen_pos.y = screen_pos.y * 400;
						screen_pos.z = 0;
						(mark_item_all[k] as GameObject).transform.LookAt(transform.position, -transform.forward);
					}
				}
			}
			(mark_item_all[k] as GameObject).transform.localPosition = screen_pos;
		}
	}

	/// <summary>
	/// FindGameObjectsWithTag returns only active objects. Objects disabled between refreshes are
	/// still caught by the activeSelf checks in LateUpdate.
	/// </summary>
	public virtual void get_all_mark_tag()
	{
		all_enemy = GameObject.FindGameObjectsWithTag("enemy");
		all_item = GameObject.FindGameObjectsWithTag("item");
	}

	/// <summary>
	/// Schedules update_car_state every 0.5 s, starting 1 s after the call, which keeps the cached
	/// lists and the score label current.
	/// </summary>
	public virtual void Main()
	{
		InvokeRepeating("update_car_state", 1, 0.5f);
	}
}
