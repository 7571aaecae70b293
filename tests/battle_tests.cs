/*
 * End-to-end tests of a battle: each starts with game.battle, which loads the menu on a new
 * profile, applies the optional edit, sets the stage and mission, and loads the game scene. Tests
 * then feed text commands such as drive, press, click and wait through game.run, and check scene
 * objects, HUD labels and player_data. The scene moves on through the wait commands, so each
 * assertion reads the state left by the last wait. Most tests call game.calm first, which switches
 * off each enemy's ai_con so that enemies stay where they are placed and never fire.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class battle_tests
{
	[Fact]
	public void a_mission_spawns_the_team_and_three_waves_with_a_boss_last()
	{
		// The edit runs on the profile before the game scene loads, so the team spawned here
		// already has slot 2 unlocked and holding car 2.
		game_manager gm = game.battle(1, 4, p => { p.unlocked_slot[1] = 1; p.car_team[1] = 2; });
		GameObject car = gm.player_all[0];
		// Only the first team car is driven at the start; the second car is spawned but inactive
		// until the player switches to it.
		Assert.True(car.activeSelf && !gm.player_all[1].activeSelf);
		Assert.Equal("car_02(Clone)", gm.player_all[1].name);
		Assert.Equal(25, car.transform.position.y);
		Assert.InRange(car.transform.position.x, 400, 1600);
		Assert.Same(car, gm.cam_con.target);
		// The camera is expected to follow the driven car from about 20 units away.
		Assert.InRange(Vector3.Distance(Camera.main.transform.position, car.transform.position), 19, 21);
		game.run("wait 0.4");
		// The score is kills out of the mission's total. The expected waves of 1, 2 and 5 enemies
		// add up to the 8.
		Assert.Equal("0 / 8", game.text("ui/hud/score"));
		int[] waves = new int[3];
		// Each pass records how many enemies the current wave has, then kills them and waits 0.6 s
		// for the next wave to appear.
		for (int w = 0; w < 3; w++)
		{
			waves[w] = game.enemies().Length;
			GameObject last = game.enemies().Last();
			if (w < 2) foreach (GameObject e in game.enemies()) game.kill(e);
			else foreach (GameObject e in game.enemies().SkipLast(1)) game.kill(e);
			game.run("wait 0.6");
			if (w == 2) Assert.Equal("7 / 8", game.text("ui/hud/score"));
		}
		Assert.Equal(new[] { 1, 2, 5 }, waves);
		GameObject boss = game.enemies().Single();
		// The boss is known by its prefab, a 1.15 scale, scaled hit points and weapon 3 with
		// scaled damage. The 2 decimal places absorb float rounding.
		Assert.Equal("car_11(Clone)", boss.name);
		Assert.Equal(1.15f, boss.transform.localScale.x);
		Assert.Equal(1600 * 0.8f, boss.GetComponent<state_con>().max_hp, 2);
		weapon_con wc = boss.GetComponent<car_con>().weapon_con;
		Assert.Equal(3, wc.weapon_id);
		Assert.Equal(8 * 2.7f, wc.weapon[3].damage, 2);
		// The mission is not finished while the boss is alive.
		Assert.False(gm.game_finished);
	}

	[Fact]
	public void the_driven_car_drives_and_its_weapons_hit()
	{
		game_manager gm = game.battle(0, 0);
		// Calming the single enemy lets the test put it in front of the car by hand.
		game.calm();
		GameObject car = gm.player_all[0];
		car.transform.position = new Vector3(600, 25, 1000);
		Vector3 start = car.transform.position;
		// Full throttle for one second is expected to cover 11.5 to 12.5 units.
		game.run("drive 1 0", "wait 1", "drive 0 0");
		Assert.InRange(Vector3.Distance(start, car.transform.position), 11.5f, 12.5f);
		GameObject enemy = game.enemies().Single();
		state_con s = enemy.GetComponent<state_con>();
		// The enemy is placed 15 units straight ahead, in the line of fire.
		enemy.transform.position = car.transform.position + car.transform.forward * 15;
		game.run("press ui/hud/fire", "wait 1", "release ui/hud/fire");
		// One second of fire deals 32 to 40 damage. The damage mark reads 8.0 per hit, so 4 or 5
		// hits land.
		Assert.InRange(s.max_hp - s.hp, 32, 40);
		Assert.Contains("ui/marks/damage(Clone)/value: 8.0", game.screen("ui/marks"));
		Assert.True(game.count("hit_car(Clone)") > 0);
		weapon_con wc = car.GetComponent<car_con>().weapon_con;
		// Weapon 3 is selected and its reserve set to 80, and 2.1 s pass before firing. One short
		// press then spawns six firetrail objects.
		wc.change_weapon(3);
		wc.weapon[3].ammo_all = 80;
		game.run("wait 2.1");
		game.run("press ui/hud/fire", "wait 0.03", "release ui/hud/fire");
		Assert.Equal(6, game.count("firetrail(Clone)"));
		// Weapon 5 fires one shell object and hides its paodan_render. After 0.5 s the shell is
		// gone and the enemy has lost exactly 60 hp.
		wc.change_weapon(5);
		float hp = s.hp;
		game.run("press ui/hud/fire", "wait 0.03", "release ui/hud/fire");
		Assert.Equal(1, game.count("shell(Clone)"));
		Assert.False(wc.weapon[5].paodan_render.activeSelf);
		game.run("wait 0.5");
		Assert.Equal(hp - 60, s.hp, 2);
		Assert.Equal(0, game.count("shell(Clone)"));
		// The kill is sent as get_damage. It retags the car as dead and adds one to the static
		// game_score.
		game.kill(enemy);
		Assert.Equal("dead", enemy.tag);
		Assert.Equal(1, game_manager.game_score);
	}

	[Fact]
	public void a_clip_reloads_from_the_reserve_and_an_empty_weapon_falls_back()
	{
		// Car 1 in the first slot starts weapon 1 at 30 rounds in the clip and 120 in reserve, as
		// the HUD shows.
		game_manager gm = game.battle(0, 0, p => p.car_team[0] = 1);
		game.calm();
		Weapon w = gm.player_all[0].GetComponent<car_con>().weapon_con.weapon[1];
		Assert.Equal("30/120", game.text("ui/hud/ammo"));
		// Five seconds of fire empties the clip and leaves the reserve alone. The 2.5 s wait then
		// refills the clip from the reserve: 120 goes to 90.
		game.run("press ui/hud/fire", "wait 5", "release ui/hud/fire");
		Assert.Equal("0/120", game.text("ui/hud/ammo"));
		game.run("wait 2.5");
		Assert.Equal("30/90", game.text("ui/hud/ammo"));
		game.run("press ui/hud/fire", "wait 0.5", "release ui/hud/fire");
		// After half a second of fire, clip_last rounds remain. A manual reload puts them back
		// into the reserve: with 10 left the HUD reads 0/100, then 30/70 after 2 s.
		int clip = w.clip_last;
		game.run("click ui/hud/reload", "wait 0.1");
		Assert.Equal("0/" + (90 + clip), game.text("ui/hud/ammo"));
		game.run("wait 2");
		Assert.Equal("30/" + (60 + clip), game.text("ui/hud/ammo"));
		// With no reserve and one round left, a single shot empties the weapon. The car falls back
		// to weapon 0, shown as 20 rounds with an infinite reserve.
		w.ammo_all = 0;
		w.clip_last = 1;
		game.run("press ui/hud/fire", "release ui/hud/fire", "wait 0.1");
		Assert.Equal("weapon_0", game.find<UISprite>("ui/hud/weapon").spriteName);
		Assert.Equal("20/∞", game.text("ui/hud/ammo"));
	}

	[Fact]
	public void enemies_chase_the_driven_car_and_fire_at_it()
	{
		// The enemy AI stays on here. The enemy starts 50 units east of the car, and within 5 s it
		// is under 40 units away and facing west (forward.x below -0.9). One more second leaves
		// the car hurt.
		game_manager gm = game.battle(0, 0);
		GameObject car = gm.player_all[0];
		GameObject enemy = game.enemies().Single();
		car.transform.position = new Vector3(600, 25, 1000);
		enemy.transform.position = car.transform.position + new Vector3(50, 0, 0);
		game.run("wait 5");
		Assert.True(Vector3.Distance(enemy.transform.position, car.transform.position) < 40);
		Assert.True(enemy.transform.forward.x < -0.9f);
		game.run("wait 1");
		state_con s = car.GetComponent<state_con>();
		Assert.True(s.hp < s.max_hp);
	}

	[Fact]
	public void car_buttons_switch_and_a_destroyed_car_hands_over_until_none_is_left()
	{
		// Slots 1 to 3 are unlocked, with cars 2 and 3 in slots 2 and 3. Slots 4 and 5 stay
		// locked, so the car_4 button is not shown.
		game_manager gm = game.battle(0, 0, p => { p.unlocked_slot = new[] { 1, 1, 1, 0, 0 }; p.car_team[1] = 2; p.car_team[2] = 3; });
		game.calm();
		game.run("wait 0.5");
		Vector3 at = gm.player_all[0].transform.position;
		// The new car appears where the old one stood, takes the camera, and its weapon shows on
		// the HUD.
		game.run("click ui/hud/car_2/button", "wait 0.6");
		Assert.True(gm.player_all[1].activeSelf && !gm.player_all[0].activeSelf);
		Assert.Equal(at, gm.player_all[1].transform.position);
		Assert.Same(gm.player_all[1], gm.cam_con.target);
		Assert.Equal("weapon_2", game.find<UISprite>("ui/hud/weapon").spriteName);
		Assert.False(game.shown("ui/hud/car_4/button"));
		// When the driven car dies, control passes to a living car: index 0 after index 1 dies,
		// then index 2. When none is left, the lose screen replaces the HUD and the lose music
		// plays.
		game.kill(gm.player_all[1]);
		game.run("wait 0.6");
		Assert.Equal(0, gm.player_car_id);
		Assert.True(gm.player_all[0].activeSelf);
		game.kill(gm.player_all[0]);
		game.run("wait 0.6");
		Assert.Equal(2, gm.player_car_id);
		game.kill(gm.player_all[2]);
		game.run("wait 1");
		Assert.True(game.shown("ui/lose"));
		Assert.False(game.shown("ui/hud"));
		Assert.Equal("lose", gm.music_audio.clip.name);
		Assert.False(player_data.is_last_win);
	}

	[Fact]
	public void clearing_the_third_wave_wins_stars_coins_and_exp_with_the_bonus_once()
	{
		game_manager gm = game.battle(0, 0);
		// The loop kills every enemy up to five times and stops as soon as game_finished is set.
		// Three waves take three passes.
		for (int i = 0; i < 5 && !gm.game_finished; i++)
		{
			foreach (GameObject e in game.enemies()) game.kill(e);
			game.run("wait 0.6");
		}
		Assert.True(game.shown("ui/win"));
		// A first clear in 50 s earns all three stars, 151 coins and 4 exp. The profile stores the
		// same values, with game_time cut to whole seconds as best_time.
		Assert.Equal(3, Enumerable.Range(1, 3).Count(i => game.shown("ui/win/star_" + i)));
		Assert.Equal(new[] { "FINISHED IN 50s", "+ 151", "+ 4 EXP" }, new[] { "time", "coin", "exp" }.Select(n => game.text("ui/win/" + n)));
		Assert.Equal(new[] { 151, 4, 3, (int)gm.game_time }, new[] { player_data.cg.coin, player_data.cg.exp, player_data.cg.mission_data[0].star, player_data.cg.mission_data[0].best_time });
		game.run("wait 0.5");
		Assert.Equal("win", gm.music_audio.clip.name);
		Assert.True(player_data.is_last_win);
		// The same mission is replayed with the clock set to 51 s, past the first run's 50. That
		// replay misses the third star and pays 36 coins, while the stored star count stays at 3.
		game.load("game", 0.7f);
		gm = Object.FindObjectOfType<game_manager>();
		gm.game_time = 51;
		for (int i = 0; i < 5 && !gm.game_finished; i++)
		{
			foreach (GameObject e in game.enemies()) game.kill(e);
			game.run("wait 0.6");
		}
		Assert.False(game.shown("ui/win/star_3"));
		Assert.Equal(151 + 36, player_data.cg.coin);
		Assert.Equal(3, player_data.cg.mission_data[0].star);
		int best = player_data.cg.mission_data[0].best_time;
		// Leaving through the shop and quitting, then restarting, reloads the saved profile: 187
		// coins, 8 exp from two wins of 4, and the unchanged best time.
		game.run("click ui/win/shop", "wait 1", "click ui/menu/quit");
		game.restart();
		game.load("main");
		Assert.Equal(new[] { 151 + 36, 8, 3, best }, new[] { player_data.cg.coin, player_data.cg.exp, player_data.cg.mission_data[0].star, player_data.cg.mission_data[0].best_time });
	}

	[Fact]
	public void the_turret_fires_at_its_targets_in_range()
	{
		// The calm enemy is not hit at z 1060 but is damaged within 1.5 s at z 1020, on the same
		// x. The turret's reach covers the nearer point only.
		game.battle(0, 0);
		game.calm();
		GameObject enemy = game.enemies().Single();
		state_con s = enemy.GetComponent<state_con>();
		enemy.transform.position = new Vector3(1000, 25, 1060);
		game.run("wait 1.5");
		Assert.Equal(s.max_hp, s.hp);
		enemy.transform.position = new Vector3(1000, 25, 1020);
		game.run("wait 1.5");
		Assert.True(s.hp < s.max_hp);
	}

	[Fact]
	public void water_destroys_a_car_and_a_car_breaks_the_plants_it_touches()
	{
		// Driving north from (500, 690) for a second breaks plant_498_700 in the car's path and
		// leaves plant_504_700 beside it standing, with hit_plant effects spawned.
		game_manager gm = game.battle(0, 0);
		game.calm();
		GameObject car = gm.player_all[0];
		car.transform.position = new Vector3(500, 25, 690);
		car.transform.forward = Vector3.forward;
		game.run("drive 1 0", "wait 1", "drive 0 0", "wait 0.1");
		Assert.False(game.shown("plants/plant_498_700"));
		Assert.True(game.shown("plants/plant_504_700"));
		Assert.True(game.count("hit_plant(Clone)") > 0);
		// Driving east from x 1750 for 5 s reaches water. The car is tagged dead and the water
		// sound is printed to output.
		car.transform.position = new Vector3(1750, 25, 1000);
		car.transform.forward = Vector3.right;
		game.run("drive 1 0", "wait 5", "drive 0 0");
		Assert.Equal("dead", car.tag);
		Assert.Contains("sound: water", game.output.ToString());
	}

	[Fact]
	public void a_pickup_drops_every_12_seconds_and_off_screen_targets_are_marked()
	{
		// game.battle already waited 0.7 s, so these checks fall at 11.7 s (no item) and 12.2 s
		// (one item). The last check, 12 s later, finds two items.
		game_manager gm = game.battle(0, 0);
		game.calm();
		game.run("wait 11");
		Assert.Empty(GameObject.FindGameObjectsWithTag("item"));
		game.run("wait 0.5");
		GameObject item = GameObject.FindGameObjectsWithTag("item").Single();
		Transform car = gm.player_all[0].transform;
		// The right vector is forward turned a quarter turn clockwise on the ground plane. The
		// item goes 300 units to the right and 30 ahead, off screen, and the enemy goes 100 units
		// behind.
		Vector3 right = new Vector3(car.forward.z, 0, -car.forward.x);
		item.transform.position = car.position + car.forward * 30 + right * 300;
		game.enemies()[0].transform.position = car.position - car.forward * 100;
		game.run("wait 0.6");
		// Off-screen targets are marked at the screen edge: the item's mark at x 711 on the right,
		// the enemy's mark behind the car at y -400 at the bottom.
		Assert.Equal(711, game.find<Transform>("ui/marks/item(Clone)").localPosition.x, 1);
		Assert.Equal(-400, game.find<Transform>("ui/marks/enemy(Clone)").localPosition.y, 1);
		Assert.Contains("ui/marks/item(Clone) [mark_item]", game.screen("ui/marks"));
		// Even right behind the camera, the enemy's mark stays at the bottom edge.
		game.enemies()[0].transform.position = Camera.main.transform.position - Camera.main.transform.forward * 20;
		game.run("wait 0.6");
		Assert.Equal(-400, game.find<Transform>("ui/marks/enemy(Clone)").localPosition.y, 1);
		game.run("wait 12");
		Assert.Equal(2, GameObject.FindGameObjectsWithTag("item").Length);
	}

	[Fact]
	public void pause_resume_audio_restart_and_back_to_the_shop()
	{
		game_manager gm = game.battle(0, 0);
		game.calm();
		// Pausing stops game_time through a one-second wait. Clicking audio while paused sets
		// sound and music to 1, both in player_data and in PlayerPrefs.
		game.run("click ui/hud/pause");
		float t = gm.game_time;
		game.run("wait 1", "click ui/pause/audio");
		Assert.Equal(t, gm.game_time);
		Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { player_data.sound, player_data.music, PlayerPrefs.GetInt("sound"), PlayerPrefs.GetInt("music") });
		game.run("click ui/pause/resume", "wait 0.5");
		Assert.True(gm.game_time > t);
		Assert.False(game.shown("ui/pause"));
		// Restart from pause goes through the loading scene with timeScale back at 1. Shop also
		// passes through loading and reaches main 0.6 s later.
		game.run("click ui/hud/pause", "click ui/pause/restart", "wait 0.1");
		Assert.Equal(new object[] { "loading", 1f }, new object[] { Player.scene, Time.timeScale });
		game.run("wait 1.2", "click ui/hud/pause", "click ui/pause/shop", "wait 0.4");
		Assert.Equal("loading", Player.scene);
		game.run("wait 0.6");
		Assert.Equal("main", Player.scene);
	}

	[Fact]
	public void the_tutorial_shows_its_bars_on_its_own_profile_then_opens_the_menu()
	{
		// The help scene runs on a profile of its own: level 99, cars 6 and 10, no enemies. It is
		// not the player's 777-coin profile.
		game.fresh(help: 0);
		game.load("main");
		player_data.cg.coin = 777;
		game.load("help", 0.7f);
		Assert.Equal(99, player_data.cg.lv);
		Assert.Equal(new[] { "car_06", "car_10" }, new[] { 1, 2 }.Select(i => game.find<UISprite>("ui/hud/car_" + i + "/icon").spriteName));
		Assert.Empty(game.enemies());
		// Bars help_1 to help_8 are each shown alone for their listed seconds, then help_9. Four
		// seconds later the coins are back at 777, the help flag is 1, and the menu follows.
		float[] steps = { 7, 5, 3, 3, 4, 6, 6, 4 };
		for (int i = 0; i < 8; i++)
		{
			Assert.Equal(new[] { "ui/help/help_" + (i + 1) + " [help_" + (i + 1) + "]" }, game.screen("ui/help"));
			game.run("wait " + steps[i]);
		}
		Assert.Equal(new[] { "ui/help/help_9 [help_9]" }, game.screen("ui/help"));
		Assert.Empty(game.enemies());
		game.run("wait 4");
		Assert.Equal(new[] { 777, 1 }, new[] { player_data.cg.coin, PlayerPrefs.GetInt("help") });
		game.run("wait 0.6");
		Assert.Equal("main", Player.scene);
	}

	[Fact]
	public void leaving_the_tutorial_early_gives_back_the_player_profile()
	{
		// Quitting the tutorial to the shop brings back the player's coins, level and first team
		// car. The help flag stays 0 and the saved JSON keeps coin 4321.
		game.menu(p => { PlayerPrefs.SetInt("help", 0); p.coin = 4321; p.lv = 7; p.car_team[0] = 3; });
		game.run("click ui/menu/help", "wait 2", "click ui/hud/pause", "click ui/pause/shop", "wait 1.5");
		Assert.Equal(new[] { "main", "4321", "LV.7", "car_03" }, new[] { Player.scene, game.text("ui/top/coin"), game.text("ui/top/lv"), game.find<UISprite>("ui/team/slot_1/car").spriteName });
		game.run("click ui/mission/mission_1", "wait 1.5");
		Assert.Equal(new[] { 4321, 7, 0 }, new[] { player_data.cg.coin, player_data.cg.lv, PlayerPrefs.GetInt("help") });
		Assert.Contains("\"coin\":4321", PlayerPrefs.GetString("player_data"));
		Assert.True(Object.FindObjectOfType<game_manager>().enemy_id > 0);
		// Restarting from the tutorial's pause loads the game scene with enemy_id above 0 and the
		// player's own car 3 in slot 1.
		game.run("click ui/hud/pause", "click ui/pause/shop", "wait 1.5", "click ui/menu/help", "wait 2", "click ui/hud/pause", "click ui/pause/restart", "wait 1.5");
		Assert.Equal("game", Player.scene);
		Assert.True(Object.FindObjectOfType<game_manager>().enemy_id > 0);
		Assert.Equal("car_03", game.find<UISprite>("ui/hud/car_1/icon").spriteName);
	}
}
