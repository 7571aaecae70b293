// The scenes of the game, built as Unity loads them: just the objects that the scripts
// reference, wired as the inspector would, with blank placeholder art. Templates and prefabs are
// inactive objects.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Builds each scene's objects. Player.load calls a registered builder while its loading flag is
/// set, so no Awake runs until the builder returns, and every field wired below is already in place
/// when the scripts wake.
/// </summary>
public static class scenes
{
	/// <summary>
	/// A scene name that is not added here has no entry for Player.load's dictionary lookup, which
	/// then throws.
	/// </summary>
	public static void register()
	{
		Player.add_scene("logo", build_logo);
		Player.add_scene("loading", build_loading);
		Player.add_scene("main", build_main);
		Player.add_scene("game", build_game);
		Player.add_scene("help", build_help);
	}

	/// <summary>game_data.be's values, as Unity loads them from the inspector.</summary>
	public static game_data_c load_game_data()
	{
		// Read from the program's own folder, whatever the working folder is; each call
		// deserializes a new game_data_c, so the main and game scenes never share one.
		return JsonConvert.DeserializeObject<game_data_c>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "game_data.json")));
	}

	/// <summary>
	/// The constructor already adds the object to Player.objects. Passing active false turns it
	/// off, so its scripts skip Awake until it is activated; templates and prefabs stay dormant
	/// this way.
	/// </summary>
	static GameObject obj(string name, GameObject parent = null, bool active = true)
	{
		GameObject o = new GameObject(name);
		if (parent) o.transform.parent = parent.transform;
		o.SetActive(active);
		return o;
	}

	static T add<T>(string name, GameObject parent, bool active = true) where T : Component, new()
	{
		return obj(name, parent, active).AddComponent<T>();
	}

	static UILabel label(string name, GameObject parent, string text = "")
	{
		UILabel l = add<UILabel>(name, parent);
		l.text = text;
		return l;
	}

	static UISprite sprite(string name, GameObject parent, string sprite_name, bool active = true)
	{
		UISprite s = add<UISprite>(name, parent, active);
		s.spriteName = sprite_name;
		return s;
	}

	/// <summary>
	/// Makes a clickable object whose ui_message sends function to target with values. Player.call
	/// turns the int into a float for a method that takes a float, and a method without parameters
	/// gets no value.
	/// </summary>
	static GameObject button(string name, GameObject parent, GameObject target, string function, int values = 0, bool active = true)
	{
		ui_message b = add<ui_message>(name, parent, active);
		b.target = target;
		b.function_name = function;
		b.values = values;
		return b.gameObject;
	}

	/// <summary>
	/// With no parent, localPosition is the world position. These boxes carry no Rigidbody, so
	/// physics only ever meets them as triggers, and only when trigger is true.
	/// </summary>
	static GameObject box(string name, GameObject parent, Vector3 position, Vector3 size, bool trigger = false)
	{
		GameObject o = obj(name, parent);
		o.transform.localPosition = position;
		BoxCollider b = o.AddComponent<BoxCollider>();
		b.size = size;
		b.isTrigger = trigger;
		return o;
	}

	/// <summary>
	/// A clip with only a name, which is what NGUITools.PlaySound prints.
	/// </summary>
	static AudioClip clip(string name) { return new AudioClip { name = name }; }

	/// <summary>
	/// Calls make with 0 to n-1 in order; callers add 1 in names, so many(6, ...) gives stage_1 to
	/// stage_6 with values 0 to 5.
	/// </summary>
	static T[] many<T>(int n, Func<int, T> make) { return Enumerable.Range(0, n).Select(make).ToArray(); }

	static GameObject camera(string name)
	{
		GameObject cam = obj(name);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioSource>();
		return cam;
	}

	static AudioSource music()
	{
		GameObject m = obj("music");
		AudioSource a = m.AddComponent<AudioSource>();
		a.loop = true;
		m.AddComponent<music_con>();
		return a;
	}

	static admob_con admob(GameObject o)
	{
		admob_con ad = o.AddComponent<admob_con>();
		ad.allow_ad = true;
		ad.banner_ad_id = "banner";
		ad.inter_ad_id = "interstitial";
		return ad;
	}

	public static void build_logo()
	{
		obj("logo").AddComponent<logo>();
		obj("player_data").AddComponent<player_data>();
	}

	public static void build_loading()
	{
		obj("loading").AddComponent<loading>();
	}

	/// <summary>
	/// main_ui, main_ui_show and the car buttons below share one game_data; all their references
	/// are set before any of them wakes.
	/// </summary>
	public static void build_main()
	{
		GameObject pd = obj("player_data");
		GameObject m = obj("main_ui");
		main_ui ui = m.AddComponent<main_ui>();
		main_ui_show show = m.AddComponent<main_ui_show>();
		game_data gd = m.AddComponent<game_data>();
		gd.be = load_game_data();
		ui.player_data = pd.AddComponent<player_data>();
		ui.main_ui_show = show;
		ui.game_data = gd;
		show.game_data = gd;
		ui.click_sound = clip("click");
		ui.failed_sound = clip("failed");
		ui.buy_sound = clip("buy");
		show.audioClip = clip("back");
		admob(m);
		music();

		GameObject cam = camera("camera");
		lduniad ad = cam.AddComponent<lduniad>();
		ad.game_id = "car_battle";
		ad.ad_url = "file://ad/ad_list.json";
		ad.ad_all = obj("ad", cam);
		// The picture spans x -3 to 3 and y -2 to 2 at z=10, so the buttons at x 4 and -4, each
		// one unit wide, lie just outside it.
		ad.ad_plane = box("picture", ad.ad_all, new Vector3(0, 0, 10), new Vector3(6, 4, 0.2f));
		ad.ad_plane.AddComponent<Renderer>();
		ad.close_button = box("close", ad.ad_all, new Vector3(4, 3, 10), new Vector3(1, 1, 0.2f));
		ad.next_button = box("next", ad.ad_all, new Vector3(4, 0, 10), new Vector3(1, 1, 0.2f));
		ad.pre_button = box("previous", ad.ad_all, new Vector3(-4, 0, 10), new Vector3(1, 1, 0.2f));

		// The UI lies apart from the camera, so its boxes don't stand in the ad's way.
		GameObject root = obj("ui");
		// Program.show measures each object from its root, so a label at the root's own spot gives
		// p = (0,0,0), well inside the 400 bound, though its world y is -1000.
		root.transform.position = new Vector3(0, -1000, 0);
		// Program.notify only reaches an object while an enabled UICamera exists; without this
		// component every click prints can't reach.
		root.AddComponent<UICamera>();

		GameObject top = obj("top", root);
		show.coin = label("coin", top);
		show.lv = label("lv", top);
		show.exp = label("exp", top);
		show.star_label = label("star", top);

		GameObject settings = obj("settings", root);
		// Each setting is a button with a child label named state, so the paths are
		// ui/settings/sound/state and so on.
		show.sound_on = label("state", button("sound", settings, m, "ui_sound"));
		show.music_on = label("state", button("music", settings, m, "ui_music"));
		show.shadow_on = label("state", button("shadow", settings, m, "ui_shadow"));

		GameObject stage = obj("stage", root);
		show.stage_com = many(6, i => label("done", button("stage_" + (i + 1), stage, m, "select_stage", i)));

		GameObject mission = obj("mission", root);
		show.stage_title = label("title", mission);
		// The mission buttons are kept so the parts below go under the matching one: missions[3]
		// is mission_4, which sends 3.
		GameObject[] missions = many(10, i => button("mission_" + (i + 1), mission, m, "select_mission", i));
		show.mission_title = many(10, i => label("title", missions[i]));
		show.mission_time = many(10, i => label("time", missions[i]));
		show.mission_lock = many(10, i => sprite("lock", missions[i], "lock").gameObject);
		show.mission_star = many(10, i => new mission_star_c { star = many(3, j => sprite("star_" + (j + 1), missions[i], "star").gameObject) });

		GameObject weapon = obj("weapon", root);
		GameObject[] weapons = many(7, i => obj("weapon_" + (i + 1), weapon));
		show.weapon_lv = many(7, i => label("lv", weapons[i]));
		show.weapon_des = many(7, i => label("des", weapons[i]));
		show.weapon_lock = many(7, i => sprite("lock", weapons[i], "lock").gameObject);
		show.weapon_lock2 = many(7, i => sprite("lock2", weapons[i], "lock").gameObject);
		show.weapon_price = many(7, i => label("price", button("upgrade", weapons[i], m, "ui_upgrade_weapon", i)));

		GameObject team = obj("team", root);
		GameObject[] slots = many(5, i => button("slot_" + (i + 1), team, m, "select_slot", i));
		// The slot object carries the ui_message, a UIWidget and a BoxCollider together;
		// Program.notify refuses a click while that collider is disabled.
		show.slot_button = many(5, i => slots[i].AddComponent<UIWidget>());
		foreach (GameObject s in slots) s.AddComponent<BoxCollider>();
		// Slots start with an empty sprite name, and Program.show skips empty sprite names, so an
		// empty slot prints nothing.
		show.slot_car_ui = many(5, i => sprite("car", slots[i], ""));
		// Only slots 2 to 5 start with their lock and unlock button active (i > 0), matching a new
		// save's unlocked_slot of {1,0,0,0,0}.
		show.slot_lock = many(5, i => sprite("lock", slots[i], "lock", i > 0).gameObject);
		show.unlock_button = many(5, i => button("unlock", slots[i], m, "unlock_slot", i, i > 0));

		GameObject garage = obj("garage", root);
		garage.AddComponent<UITweener>();
		show.car_store_bar = garage;
		show.car_store_uigrid = add<UIGrid>("grid", garage);
		// The template is inactive and never wakes itself; the ui_message added next sends
		// select_car to main_ui when it is clicked.
		show.car_store_buton = car_template(show.car_store_uigrid.gameObject, gd, ui);
		show.car_store_buton.ui_message = show.car_store_buton.gameObject.AddComponent<ui_message>();
		show.car_store_buton.ui_message.target = m;
		show.car_store_buton.ui_message.function_name = "select_car";

		GameObject sell = obj("sell", root);
		show.car_show_uigrid = add<UIGrid>("grid", sell);
		show.car_show_button = car_template(show.car_show_uigrid.gameObject, gd, ui);
		show.car_show_button.exp_uilabel = label("sell", show.car_show_button.gameObject);
		show.car_show_button.ui_message = show.car_show_button.gameObject.AddComponent<ui_message>();
		show.car_show_button.ui_message.target = m;
		show.car_show_button.ui_message.function_name = "sell_car";

		GameObject shop = obj("shop", root);
		show.car_shop_uigrid = add<UIGrid>("grid", shop);
		car_button c = show.car_button = car_template(show.car_shop_uigrid.gameObject, gd, ui);
		c.@lock = sprite("lock", c.gameObject, "lock").gameObject;
		c.unlockdes = label("unlock", c.gameObject);
		// The buy button's target is the car button's own object, so ui_buy_car goes to that
		// car_button rather than to main_ui.
		c.buy_button = button("buy", c.gameObject, c.gameObject, "ui_buy_car");
		c.price = label("price", c.buy_button);

		// The rating panel starts off. Its children are active themselves but not in the
		// hierarchy, so GameObject.Find and the screen listing skip them until it is shown.
		GameObject rating = obj("rating", root, false);
		show.rating_bar = rating;
		show.gift_bar = obj("gift", rating);
		show.collect_button = button("collect", show.gift_bar, m, "ui_collect_gift");
		button("yes", show.gift_bar, m, "ui_rating_yes");
		button("no", show.gift_bar, m, "ui_rating_no");
		show.rating_star_bar = obj("stars", rating);
		// This loop counts from 1, so star_1 to star_5 send 1 to 5, unlike the zero-based values
		// elsewhere.
		for (int i = 1; i <= 5; i++) button("star_" + i, show.rating_star_bar, m, "ui_rating_star", i);
		show.thanks_bar = obj("thanks", rating);
		label("title", show.thanks_bar, "THANK YOU!");

		GameObject iap_obj = obj("iap");
		iap_obj.AddComponent<AudioSource>();
		iap_con iap = iap_obj.AddComponent<iap_con>();
		iap.main_ui = ui;
		iap.product_key = "store_key";
		iap.iap_item_id = new[] { "coin_199", "coin_499", "coin_999", "coin_1999", "coin_4999", "coin_9999", "onsale_0", "onsale_1", "onsale_2" };
		iap.iap_succes_sound = clip("iap_success");
		iap.iap_failed_sound = clip("iap_failed");
		iap.iab_button = obj("coins", root);
		// pack_1 to pack_6 send 0 to 5, the positions of the coin ids in iap_item_id.
		for (int i = 0; i < 6; i++) button("pack_" + (i + 1), iap.iab_button, iap_obj, "app_do_iap", i);
		iap.onsale_button = obj("offers", root);
		show.onsale_button_time_label = label("time", iap.onsale_button);

		// The offer panel starts off, so each onsale_button below wakes and runs Start, which
		// reads player_data.onsale_data, only once the panel is shown.
		GameObject onsale = obj("onsale", root, false);
		ui.onsale_bar = onsale;
		show.onsale_time_label = label("time", onsale);
		ui.onsale_button = many(3, i =>
		{
			// Offers send 6 + i, so offer_2 sends 7, the position of onsale_1 in iap_item_id; b.id
			// = i picks its slot in player_data.onsale_data.
			GameObject o = button("offer_" + (i + 1), onsale, iap_obj, "app_do_iap", 6 + i);
			onsale_button b = o.AddComponent<onsale_button>();
			b.id = i;
			b.game_data = gd;
			b.coin = label("coin", o);
			b.price = label("price", o);
			b.car_ui = many(3, j => sprite("car_" + (j + 1), o, ""));
			return b;
		});

		GameObject menu = obj("menu", root);
		button("more_games", menu, m, "ui_moregame");
		button("help", menu, m, "ui_help");
		button("quit", menu, m, "quit_game");
	}

	/// <summary>A car button template: the same parts serve the shop, the garage and the sell list.</summary>
	static car_button car_template(GameObject grid, game_data gd, main_ui ui)
	{
		car_button c = add<car_button>("car", grid, false);
		c.game_data = gd;
		c.main_ui = ui;
		c.car_des = label("des", c.gameObject);
		c.car_ui = sprite("car", c.gameObject, "");
		c.weapon_ui = sprite("weapon", c.gameObject, "");
		c.ammo = label("ammo", c.gameObject);
		return c;
	}

	// fire_cd, reloading_cd, clip_count, rand_dir_multi of each weapon, as set on the car prefabs.
	static readonly float[][] weapon_values =
	{
		new[] { 0.25f, 2f, 20, 0.03f }, new[] { 0.15f, 2f, 30, 0.05f }, new[] { 0.08f, 2.5f, 50, 0.08f }, new[] { 0.8f, 2.5f, 8, 0f },
		new[] { 0.05f, 3f, 100, 0.1f }, new[] { 1.2f, 3f, 4, 0f }, new[] { 1.5f, 3.5f, 3, 0f },
	};

	/// <summary>
	/// Names the prefab by a two-digit id, so 7 gives car_07. It is inactive, so only the copies
	/// made by Instantiate, which awakens the clone, ever run its scripts.
	/// </summary>
	static GameObject car_prefab(int id)
	{
		GameObject c = obj("car_" + id.ToString("00"), null, false);
		c.tag = "Player";
		// The box runs from y=0 to y=4 above the car's origin. With the Rigidbody it is the moving
		// side that physics tests against the water and plant triggers, if that Rigidbody is not
		// kinematic and detects collisions.
		BoxCollider b = c.AddComponent<BoxCollider>();
		b.center = new Vector3(0, 2, 0);
		b.size = new Vector3(4, 4, 6);
		c.AddComponent<Rigidbody>();
		c.AddComponent<AudioSource>();
		c.AddComponent<state_con>();
		car_con cc = c.AddComponent<car_con>();
		weapon_con wc = cc.weapon_con = c.AddComponent<weapon_con>();
		// A disabled ai_con gets no Start or Update from run_frame until enabled, though its Awake
		// still runs when the car wakes.
		c.AddComponent<ai_con>().enabled = false;
		wc.weapon_sound = many(7, i => clip("weapon_" + i));
		wc.weapon = many(7, i =>
		{
			GameObject w = obj("weapon_" + i, c, false);
			Weapon x = new Weapon { weapon_obj = w, fire_effect = obj("fire", w), effect_scale = Vector3.one };
			x.fire_effect.transform.localPosition = new Vector3(0, 2, 3);
			// Row i holds weapon i's values: weapon 2 fires every 0.08 s, reloads in 2.5 s, holds
			// 50 rounds and spreads by 0.08.
			x.fire_cd = weapon_values[i][0];
			x.reloading_cd = weapon_values[i][1];
			x.clip_count = (int)weapon_values[i][2];
			x.rand_dir_multi = weapon_values[i][3];
			// Only weapon 4 gets a barrel; weapons 5 and 6 fire shells, so each gets an inactive
			// shell template with paodan_con and a loaded marker.
			if (i == 4) x.turret = obj("barrel", w);
			if (i >= 5)
			{
				x.paodan = obj("shell", w, false);
				x.paodan.transform.localPosition = new Vector3(0, 3, 3.5f);
				x.paodan.AddComponent<paodan_con>();
				x.paodan_render = obj("loaded", w);
			}
			return x;
		});
		return c;
	}

	public static void build_game()
	{
		obj("player_data").AddComponent<player_data>();
		GameObject cam = camera("camera");
		cam_con cc = cam.AddComponent<cam_con>();
		GameObject g = obj("game_manager");
		game_manager gm = g.AddComponent<game_manager>();
		game_ui gu = g.AddComponent<game_ui>();
		game_data gd = g.AddComponent<game_data>();
		gd.be = load_game_data();
		admob(g);
		gm.music_audio = music();
		gm.win_music = clip("win");
		gm.lose_music = clip("lose");
		gm.game_data = gd;
		gm.cam_con = cc;
		gm.game_ui = gu;
		gu.game_manager = gm;

		effect_con ec = obj("effects").AddComponent<effect_con>();
		ec.game_ui = gu;
		ec.bomb_effect = obj("bomb", ec.gameObject, false);
		ec.smork_effect = obj("smoke", ec.gameObject, false);
		ec.hit_plant_effect = obj("hit_plant", ec.gameObject, false);
		ec.hit_car_effect = obj("hit_car", ec.gameObject, false);
		ec.hit_effect = obj("hit", ec.gameObject, false);
		ec.firetrail = obj("firetrail", ec.gameObject, false);

		// The ground's top is at y=20, the cars ride at y=25; water and plants stand up to y=30.
		box("ground", null, new Vector3(1000, 10, 1000), new Vector3(2000, 20, 2000));
		GameObject waters = obj("water");
		// Four water triggers, 200 wide, line the map's edges. A box at x = 1000 runs along x and
		// is named by its z, so (1000,20,100) is z100, covering z 0 to 200; (1900,20,1000) is
		// x1900, covering x 1800 to 2000.
		foreach (Vector3 p in new[] { new Vector3(1900, 20, 1000), new Vector3(100, 20, 1000), new Vector3(1000, 20, 1900), new Vector3(1000, 20, 100) })
			box(p.x == 1000 ? "z" + p.z : "x" + p.x, waters, p, p.x == 1000 ? new Vector3(2000, 20, 200) : new Vector3(200, 20, 2000), true).AddComponent<water>().water_sound = clip("water");
		GameObject plants = obj("plants");
		// Plants stand every 6 units from x=300 to x=1698, since 1704 would pass 1700: 234 per
		// row, 468 in all, each from y 20 to 30.
		foreach (int z in new[] { 700, 1300 })
			for (int x = 300; x <= 1700; x += 6)
				box("plant_" + x + "_" + z, plants, new Vector3(x, 25, z), new Vector3(3, 10, 3), true).tag = "plant";

		GameObject turret = obj("turret");
		turret.transform.position = new Vector3(1000, 25, 1000);
		turret.AddComponent<AudioSource>();
		turret.AddComponent<turret_con>().fire_effect = obj("fire", turret);

		gm.item = obj("item", null, false);
		gm.item.tag = "item";
		// many passes 0 to 15 to car_prefab, so the prefabs are car_00 to car_15.
		gm.all_prefab = many(16, car_prefab);

		GameObject root = obj("ui");
		root.AddComponent<UICamera>();
		GameObject hud = gm.player_ui = obj("hud", root, false);
		gu.score_uilabel = label("score", hud);
		gu.ammo_uilabel = label("ammo", hud);
		gu.ammo_bar = add<UIProgressBar>("ammo_bar", hud);
		gu.weapon_icon = sprite("weapon", hud, "");
		add<fire_button>("fire", hud).cam_con = cc;
		button("reload", hud, g, "reload");
		button("pause", hud, g, "pause_game");
		GameObject[] slots = many(5, i => obj("car_" + (i + 1), hud));
		gu.player_car_button = many(5, i => button("button", slots[i], g, "change_car", i));
		gu.player_car_icon = many(5, i => sprite("icon", slots[i], ""));
		gu.player_hp_bar = many(5, i => add<UIProgressBar>("hp", slots[i]));
		gu.player_lock_icon = many(5, i => sprite("lock", slots[i], "lock").gameObject);

		GameObject marks = obj("marks", root);
		gu.mark_enemy = sprite("enemy", marks, "mark_enemy", false).gameObject;
		gu.mark_item = sprite("item", marks, "mark_item", false).gameObject;
		gu.hp_bar_org = add<UIProgressBar>("hp", marks, false).gameObject;
		gu.damage_org = obj("damage", marks, false);
		label("value", gu.damage_org).gameObject.AddComponent<UITweener>();
		gu.boss_mark = sprite("boss", marks, "boss").gameObject;
		// The boss mark sits at (2000,2000), far outside Program.show's 400 bound, so it stays out
		// of the screen listing until moved.
		gu.boss_mark.transform.localPosition = new Vector3(2000, 2000, 0);

		gu.pause_bar = obj("pause", root, false);
		button("resume", gu.pause_bar, g, "resume");
		button("audio", gu.pause_bar, g, "turn_audio");
		button("restart", gu.pause_bar, g, "restart");
		button("shop", gu.pause_bar, g, "go_shop");

		gu.win_bar = obj("win", root, false);
		gu.quest_star = many(3, i => sprite("star_" + (i + 1), gu.win_bar, "star").gameObject);
		gu.time_quest_label = label("time", gu.win_bar);
		gu.coin_uilabel = label("coin", gu.win_bar);
		gu.exp_uilabel = label("exp", gu.win_bar);
		button("shop", gu.win_bar, g, "go_shop");
		button("restart", gu.win_bar, g, "restart");

		gu.lose_bar = obj("lose", root, false);
		label("title", gu.lose_bar, "YOU LOSE");
		button("shop", gu.lose_bar, g, "go_shop");
		button("restart", gu.lose_bar, g, "restart");
	}

	public static void build_help()
	{
		// build_game runs first, so the ui root already exists when GameObject.Find looks it up
		// during loading.
		build_game();
		help_con h = obj("help").AddComponent<help_con>();
		// Two objects are named help: the root one holding help_con and this holder under ui;
		// Find("help") returns the root one.
		GameObject bars = obj("help", GameObject.Find("ui"));
		h.help_bar = many(9, i => sprite("help_" + (i + 1), bars, "help_" + (i + 1), false).gameObject);
	}
}
