/*
 * Tests of the main menu scene. Each opens main on a profile from game.fresh or game.menu;
 * game.menu saves an edited profile and reloads it as a later run of the program would. The tests
 * click UI paths, then check player_data, PlayerPrefs and the lines the screen command prints. A
 * refused buy, upgrade or unlock leaves the profile unchanged and prints "sound: failed". Some
 * tests call main_ui methods directly to reach cases that hidden buttons keep the player from.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class menu_tests
{
	/// <summary>
	/// The lookup runs on every access, so it reaches the main_ui of whichever main scene is loaded
	/// now.
	/// </summary>
	static main_ui ui { get { return game.find<main_ui>("main_ui"); } }

	[Fact]
	public void a_new_profile_is_made_and_what_was_saved_comes_back()
	{
		game.fresh();
		game.load("main");
		// A new profile has one open slot, seven weapon levels at 0, a five-car team, 60 mission
		// records and offers 0, 5 and 10. Its start_time is saved to PlayerPrefs.
		Assert.Equal(new[] { 1, 0, 0, 0, 0 }, player_data.cg.unlocked_slot);
		Assert.Equal(new[] { 0, 0, 0, 0, 0, 0, 0 }, player_data.cg.weapon_data);
		Assert.Equal(5, player_data.cg.car_team.length);
		Assert.Equal(60, player_data.cg.mission_data.Length);
		Assert.Equal(new[] { 0, 5, 10 }, player_data.onsale_data);
		Assert.Equal(player_data.start_time, PlayerPrefs.GetString("start_time"));
		// Saving and then restarting brings back the coins and the car store, and the top bar
		// shows the coins.
		player_data.cg.coin = 1234;
		player_data.cg.car_store.Add(3);
		player_data.save_data();
		game.restart();
		game.load("main");
		Assert.Equal(1234, player_data.cg.coin);
		Assert.Equal(3, (int)player_data.cg.car_store[0]);
		Assert.Equal("1234", game.text("ui/top/coin"));
	}

	[Fact]
	public void the_menu_shows_the_profile()
	{
		game.menu(p =>
		{
			PlayerPrefs.SetInt("sound", 1);
			p.coin = 2500;
			p.lv = 4;
			p.exp = 40;
			p.weapon_data[0] = 1;
			p.unlocked_slot[1] = 1;
			p.car_team[1] = 2;
			p.car_store.Add(5);
			p.mission_data[0] = new mission_data_c { star = 3, best_time = 42 };
			p.mission_data[1] = new mission_data_c { star = 2, best_time = 50 };
		});
		// Expected lines follow the edits. 3 + 2 = 5 stars of 180 (60 missions x 3). Stage 1 holds
		// missions 0 to 9, so 5 of its 30 stars is 16.67 %. Sound set to 1 shows OFF.
		// weapon_data[0] = 1 shows as LV.2. Mission 3 is open and mission 4 locked.
		string[] s = game.screen("ui");
		foreach (string line in new[] {
			"ui/top/coin: 2500", "ui/top/lv: LV.4", "ui/top/exp: EXP:40/330", "ui/top/star: 5/180",
			"ui/settings/sound/state: OFF", "ui/settings/music/state: ON", "ui/settings/shadow/state: ON",
			"ui/stage/stage_1/done: 16.67 %", "ui/stage/stage_2/done: 0.00 %", "ui/mission/title: STAGE - 1",
			"ui/mission/mission_1/time: BEST TIME: 42 s", "ui/mission/mission_2/star_2 [star]", "ui/mission/mission_4/lock [lock]",
			"ui/weapon/weapon_1/lv: LV.2", "ui/weapon/weapon_1/des: LV:2 DAMAGE: 10.0", "ui/weapon/weapon_1/upgrade/price: 200",
			"ui/weapon/weapon_4/lock [lock]", "ui/team/slot_2/car [car_02]", "ui/team/slot_4/lock [lock]",
			"ui/shop/grid/0003(Clone)/buy/price: 1000", "ui/shop/grid/0005(Clone)/unlock: UNLOCK ON LV.5",
			"ui/garage/grid/0005(Clone)/des: HP:700 SPEED:15", "ui/garage/grid/0005(Clone)/ammo: 300",
			"ui/sell/grid/0005(Clone)/sell: SELL 220 EXP" })
			Assert.Contains(line, s);
		foreach (string line in new[] { "ui/mission/mission_2/lock [lock]", "ui/mission/mission_3/lock [lock]", "ui/mission/mission_2/star_3 [star]", "ui/weapon/weapon_2/lock [lock]", "ui/team/slot_2/lock [lock]" })
			Assert.DoesNotContain(line, s);
		Assert.True(game.shown("ui/team/slot_3/unlock"));
		Assert.False(game.shown("ui/weapon/weapon_4/upgrade"));
	}

	[Fact]
	public void a_car_is_bought_only_with_the_coins_and_the_level()
	{
		// With 700 coins at level 3, car 2 costs 600, leaving 100, and joins the store after car
		// 5. The garage then lists each line once.
		game.menu(p => { p.coin = 700; p.lv = 3; p.car_store.Add(5); });
		game.run("click ui/shop/grid/0002(Clone)/buy");
		Assert.Equal(100, player_data.cg.coin);
		Assert.Equal(new[] { 5, 2 }, player_data.cg.car_store.Cast<int>());
		string[] garage = game.screen("ui/garage");
		Assert.Equal(garage.Distinct(), garage);
		Assert.Contains("ui/garage/grid/0002(Clone)/car [car_02]", garage);
		// Car 1 is refused for lack of coins and nothing changes. Car 4 has no buy button, and
		// calling buy_car(4) with 5000 coins still changes nothing, so the refusal is in the
		// method itself.
		game.run("click ui/shop/grid/0001(Clone)/buy", "wait 0.1");
		Assert.Contains("sound: failed", game.output.ToString());
		Assert.Equal(100, player_data.cg.coin);
		Assert.Equal(2, player_data.cg.car_store.length);
		Assert.False(game.shown("ui/shop/grid/0004(Clone)/buy"));
		player_data.cg.coin = 5000;
		ui.buy_car(4);
		Assert.Equal(5000, player_data.cg.coin);
	}

	[Fact]
	public void selling_a_car_gives_its_exp_and_the_level_follows_the_table()
	{
		// Each sale sets exp and level as the level table gives them: 90 exp and car 1 end at
		// level 1 with 20 exp. The sold car leaves the store, sell grid and garage and returns to
		// the shop. A million exp stops at level 19.
		game.menu(p => { p.exp = 90; p.car_store.Add(1); p.car_store.Add(9); });
		game.run("click ui/sell/grid/0001(Clone)", "wait 0.1");
		Assert.Equal(1, player_data.cg.lv);
		Assert.Equal(20, player_data.cg.exp);
		Assert.Equal(9, (int)player_data.cg.car_store[0]);
		Assert.Equal("LV.1", game.text("ui/top/lv"));
		Assert.True(game.shown("ui/shop/grid/0001(Clone)/buy"));
		Assert.False(game.shown("ui/sell/grid/0001(Clone)"));
		game.run("click ui/sell/grid/0009(Clone)", "wait 0.1");
		Assert.Equal(new[] { 4, 60 }, new[] { player_data.cg.lv, player_data.cg.exp });
		player_data.cg.exp = 1000000;
		ui.check_exp_lv();
		Assert.Equal(19, player_data.cg.lv);
	}

	[Fact]
	public void a_weapon_upgrade_needs_the_coins_the_level_and_a_next_level()
	{
		// UI weapon_1 maps to weapon_data[0]. From 150 coins the first upgrade costs 100, and the
		// next, priced 200, is refused.
		game.menu(p => { p.coin = 150; p.weapon_data[1] = 2; });
		game.run("click ui/weapon/weapon_1/upgrade");
		Assert.Equal(new[] { 50, 1 }, new[] { player_data.cg.coin, player_data.cg.weapon_data[0] });
		Assert.Equal("LV.2", game.text("ui/weapon/weapon_1/lv"));
		game.run("click ui/weapon/weapon_1/upgrade");
		Assert.Equal(new[] { 50, 1 }, new[] { player_data.cg.coin, player_data.cg.weapon_data[0] });
		Assert.Contains("sound: failed", game.output.ToString());
		// Weapon 2 stays at level 2 even with plenty of coins. From level 4, weapon 1 reaches 5,
		// its upgrade button disappears, and a direct call leaves it at 5.
		player_data.cg.coin = 100000;
		ui.ui_upgrade_weapon(1);
		Assert.Equal(2, player_data.cg.weapon_data[1]);
		player_data.cg.weapon_data[0] = 4;
		game.run("click ui/weapon/weapon_1/upgrade");
		Assert.Equal(5, player_data.cg.weapon_data[0]);
		Assert.False(game.shown("ui/weapon/weapon_1/upgrade"));
		ui.ui_upgrade_weapon(0);
		Assert.Equal(5, player_data.cg.weapon_data[0]);
	}

	[Fact]
	public void a_slot_is_unlocked_with_the_level_and_its_price()
	{
		// Slot 2 is refused at 400 coins and unlocked at 600, leaving 100. Slot 3 stays locked
		// through unlock_slot(2) even with 100000 coins at level 2.
		game.menu(p => { p.lv = 2; p.coin = 400; });
		game.run("click ui/team/slot_2/unlock");
		Assert.Equal(0, player_data.cg.unlocked_slot[1]);
		player_data.cg.coin = 600;
		game.run("click ui/team/slot_2/unlock");
		Assert.Equal(new[] { 1, 1, 0, 0, 0 }, player_data.cg.unlocked_slot);
		Assert.Equal(100, player_data.cg.coin);
		Assert.False(game.shown("ui/team/slot_2/unlock"));
		Assert.True(game.shown("ui/team/slot_2/car"));
		player_data.cg.coin = 100000;
		ui.unlock_slot(2);
		Assert.Equal(0, player_data.cg.unlocked_slot[2]);
	}

	[Fact]
	public void a_garage_car_takes_the_picked_slot_and_the_old_one_goes_back()
	{
		// Picking slot 2 and then garage car 4 swaps them: car 4 joins the team and the slot's car
		// 0 goes to the store, shown with weapon_0. Locked slot 3 cannot be clicked.
		game.menu(p => { p.unlocked_slot[1] = 1; p.car_store.Add(4); });
		game.run("click ui/team/slot_2", "click ui/garage/grid/0004(Clone)", "wait 0.1");
		Assert.Equal(4, (int)player_data.cg.car_team[1]);
		Assert.Equal(0, (int)player_data.cg.car_store[0]);
		Assert.Equal("car_04", game.find<UISprite>("ui/team/slot_2/car").spriteName);
		Assert.Equal("weapon_0", game.find<UISprite>("ui/garage/grid/0000(Clone)/weapon").spriteName);
		game.run("click ui/team/slot_3");
		Assert.Contains("can't reach ui/team/slot_3", game.output.ToString());
	}

	[Fact]
	public void an_open_mission_starts_the_battle_and_a_locked_one_is_refused()
	{
		// Mission records are numbered stage x 10 + mission. The star on index 10, the first
		// mission of stage 2, opens mission 2 but not mission 3. Starting mission 2 goes through
		// loading and sets stage 1, mission 1, counted from zero.
		game.menu(p => p.mission_data[10].star = 1);
		game.run("click ui/stage/stage_2", "click ui/mission/mission_3", "wait 1");
		Assert.Equal("STAGE - 2", game.text("ui/mission/title"));
		Assert.Equal("main", Player.scene);
		Assert.Contains("sound: failed", game.output.ToString());
		game.run("click ui/mission/mission_2", "wait 0.1");
		Assert.Equal("loading", Player.scene);
		game.run("wait 0.6");
		Assert.Equal(new[] { 1, 1 }, new[] { player_data.cur_stage, player_data.cur_mission });
		Assert.Equal("game", Player.scene);
	}

	[Fact]
	public void settings_toggle_and_stay()
	{
		// All three settings switched off silence the music and survive a restart. With sound off,
		// a failed upgrade prints no sound line. Switching music and sound back on sets the music
		// volume to 0.5 and brings the failed sound back.
		game.fresh();
		game.load("main");
		game.run("click ui/settings/sound", "click ui/settings/music", "click ui/settings/shadow", "wait 0.5");
		Assert.Equal(0, game.find<AudioSource>("music").volume);
		game.restart();
		game.load("main");
		Assert.Equal(new[] { "OFF", "OFF", "OFF" }, new[] { "sound", "music", "shadow" }.Select(n => game.text("ui/settings/" + n + "/state")));
		game.run("click ui/weapon/weapon_1/upgrade");
		Assert.DoesNotContain("sound:", game.output.ToString());
		game.run("click ui/settings/music", "click ui/settings/sound", "wait 0.5", "click ui/weapon/weapon_1/upgrade");
		Assert.Equal("ON", game.text("ui/settings/music/state"));
		Assert.Equal(0.5f, game.find<AudioSource>("music").volume);
		Assert.Contains("sound: failed", game.output.ToString());
	}

	[Fact]
	public void the_gift_is_collected_once_and_good_ratings_open_the_store()
	{
		// The gift pays 800 coins once, and its collect button then disappears. A 5-star rating
		// opens game_url and shows thanks, and after a restart the rating bar no longer appears.
		game.menu(p => p.mission_data[2].star = 1);
		game.run("click ui/rating/gift/collect");
		Assert.Equal(800, player_data.cg.coin);
		Assert.False(game.shown("ui/rating/gift/collect"));
		ui.ui_collect_gift(0);
		Assert.Equal(800, player_data.cg.coin);
		game.run("click ui/rating/gift/yes", "click ui/rating/stars/star_5");
		Assert.Contains("open url: " + player_data.game_url, game.output.ToString());
		Assert.True(game.shown("ui/rating/thanks"));
		game.restart();
		game.load("main");
		Assert.False(game.shown("ui/rating"));
	}

	[Fact]
	public void a_low_rating_or_no_ends_the_asking()
	{
		// A 3-star rating shows thanks without opening a url. Answering no to the gift also stops
		// the bar from coming back after a restart.
		game.menu(p => p.mission_data[2].star = 1);
		Assert.True(game.shown("ui/rating/gift"));
		game.run("click ui/rating/gift/yes", "click ui/rating/stars/star_3");
		Assert.DoesNotContain("open url", game.output.ToString());
		Assert.True(game.shown("ui/rating/thanks"));
		game.menu(p => p.mission_data[2].star = 1);
		game.run("click ui/rating/gift/no");
		game.restart();
		game.load("main");
		Assert.False(game.shown("ui/rating"));
	}

	[Fact]
	public void offers_count_down_48_hours_then_rotate()
	{
		// A start_time 47 h 1 min ago leaves just under an hour of the 48-hour offer. One 49 h
		// ago, with onsale_item_0 saved as 4, gives offers 0, 6 and 11 and a fresh 48-hour
		// countdown; offer 2 then shows car 7 at 3500 coins and is saved.
		game.fresh();
		PlayerPrefs.SetString("start_time", DateTime.Now.AddHours(-47).AddMinutes(-1).ToString());
		game.load("main", 1.1f);
		Assert.Matches("^0:5[89]:", game.text("ui/offers/time"));
		game.fresh();
		PlayerPrefs.SetInt("onsale_item_0", 4);
		PlayerPrefs.SetString("start_time", DateTime.Now.AddHours(-49).ToString());
		game.load("main", 1.1f);
		Assert.Equal(new[] { 0, 6, 11 }, player_data.onsale_data);
		Assert.Matches("^(47:59|48:0):", game.text("ui/offers/time"));
		Assert.Equal("3500", ui.onsale_button[1].coin.text);
		Assert.Equal("car_07", ui.onsale_button[1].car_ui[0].spriteName);
		Assert.False(ui.onsale_button[1].car_ui[1].gameObject.activeSelf);
		Assert.Equal(6, PlayerPrefs.GetInt("onsale_item_1"));
	}

	[Fact]
	public void the_offer_bar_opens_after_a_battle_that_was_not_won()
	{
		// With a star on mission_data[3] and is_last_win false, the offer bar opens at $4.99.
		// After a win it stays closed.
		game.menu(p => p.mission_data[3].star = 1);
		Assert.True(game.shown("ui/onsale"));
		Assert.Equal("$4.99", game.text("ui/onsale/offer_2/price"));
		player_data.is_last_win = true;
		game.load("main");
		Assert.False(game.shown("ui/onsale"));
	}

	[Fact]
	public void more_games_help_and_quit()
	{
		// More games prints its url, and quit sets Player.quit after a wait. On another new
		// profile, help loads the help scene.
		game.fresh();
		game.load("main");
		game.run("click ui/menu/more_games");
		Assert.Contains("open url: " + player_data.more_game_url, game.output.ToString());
		game.run("click ui/menu/quit", "wait 1");
		Assert.True(Player.quit);
		game.fresh();
		game.load("main");
		game.run("click ui/menu/help", "wait 0.7");
		Assert.Equal("help", Player.scene);
	}
}
