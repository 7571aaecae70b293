/*
 * Tests of the game's paid purchases, battle ads and house ads, each run in the same way. A test
 * starts from game.fresh(), loads a scene with game.load, drives it with scripted clicks, screen
 * taps and waits through game.run, and then checks both the text the game printed and the state it
 * saved in player_data, PlayerPrefs and lduniad's static fields.
 */
using System.Linq;
using Prime31;
using UnityEngine;
using Xunit;

public class ad_tests
{
	/// <summary>
	/// All text the game has printed, as one string; the DoesNotContain check after game.fresh() in
	/// the battle test only holds if that call empties this output.
	/// </summary>
	static string said { get { return game.output.ToString(); } }

	[Fact]
	public void a_purchase_adds_coins_only_when_paid()
	{
		game.fresh();
		game.load("main");
		Assert.True(game.shown("ui/coins") && game.shown("ui/offers"));
		game.run("click ui/coins/pack_1");
		Assert.Contains("purchase coin_199: unpaid", said);
		Assert.Equal(0, player_data.cg.coin);
		Assert.Equal(0, PlayerPrefs.GetInt("didiap"));
		// Coins arrive only when the store reports the payment, not at the click: 0 after the
		// unpaid click, 2000 once coin_199 is paid.
		GoogleIAB.answer_paid("coin_199");
		Assert.Equal(2000, player_data.cg.coin);
		Assert.Equal("iap_success", game.find<AudioSource>("iap").clip.name);
		Assert.Equal(1, PlayerPrefs.GetInt("didiap"));
		Assert.Contains("consumed coin_199", said);
		// onsale_1 adds 3000 coins and cars 5 and 6, giving 5000; after restart the same total
		// must load back from saved state.
		GoogleIAB.answer_paid("onsale_1");
		Assert.Equal(2000 + 3000, player_data.cg.coin);
		Assert.Equal(new[] { 5, 6 }, player_data.cg.car_store.Cast<int>());
		Assert.True(game.shown("ui/garage/grid/0006(Clone)"));
		game.restart();
		game.load("main");
		Assert.Equal(5000, player_data.cg.coin);
	}

	[Fact]
	public void a_battle_shows_a_banner_until_it_ends_then_an_interstitial()
	{
		game.fresh();
		player_data.cur_mission = 0;
		game.load("game", 1);
		Assert.Contains("ad: banner IAB_LEADERBOARD BOTTOM_CENTER", said);
		// Damage of 1000000 to every car tagged Player ends the battle as a loss.
		foreach (GameObject car in GameObject.FindGameObjectsWithTag("Player")) car.SendMessage("get_damage", 1000000);
		game.run("wait 1");
		Assert.Contains("ad: banner removed", said);
		Assert.DoesNotContain("ad: interstitial", said);
		game.run("click ui/lose/shop", "wait 0.5");
		Assert.Contains("ad: interstitial", said);
		game.run("wait 41");
		Assert.Contains("ad: refreshed", said);
		// An 800-pixel-wide screen must choose the BANNER size rather than IAB_LEADERBOARD; the
		// width goes back to 1280 straight after, so later loads see the usual screen.
		Screen.width = 800;
		game.load("game", 1);
		Screen.width = 1280;
		Assert.Contains("ad: banner BANNER BOTTOM_CENTER", said);
		game.fresh();
		// The didiap flag, which a purchase sets, must switch off every ad in a battle.
		PlayerPrefs.SetInt("didiap", 1);
		game.load("game", 1);
		Assert.DoesNotContain("ad:", said);
	}

	[Fact]
	public void the_house_ads_show_on_a_later_visit_and_answer_taps()
	{
		game.fresh();
		game.load("main");
		// All three pictures download on the first visit, yet the ad stays hidden until a later
		// visit after the 101-second wait.
		Assert.Equal(3, lduniad.ad_tex.Count(t => t));
		Assert.False(game.shown("camera/ad"));
		game.run("wait 101");
		game.load("main");
		Assert.True(game.shown("camera/ad/picture"));
		Assert.Equal(1, lduniad.cur_ad_id);
		// While the ad is up the menu button beneath it can't be reached, and the tap at 889,360
		// moves to ad 2 instead of opening a URL.
		game.run("click ui/menu/more_games", "tap 889 360", "wait 0.1");
		Assert.DoesNotContain("open url", said);
		Assert.Contains("can't reach ui/menu/more_games", said);
		Assert.Equal(2, lduniad.cur_ad_id);
		game.run("tap 391 360", "wait 0.1", "tap 391 360", "wait 0.1", "tap 640 360", "wait 0.1");
		Assert.Contains("open url: market://details?id=ad_game_1", said);
		game.run("tap 889 547", "wait 0.1");
		Assert.False(game.shown("camera/ad"));
		game.run("click ui/menu/more_games");
		Assert.Contains("open url: " + player_data.more_game_url, said);
		game.load("main");
		Assert.False(game.shown("camera/ad"));
	}

	[Fact]
	public void a_picture_that_failed_to_download_is_passed_over_on_a_later_visit()
	{
		game.fresh();
		game.load("main");
		lduniad ad = game.find<lduniad>("camera");
		// Clearing the cache and calling Start again makes the ad reload from a list whose second
		// picture can't be read.
		lduniad.ad_info_cache = null;
		ad.ad_url = "file://ad/ad_list_missing_picture.json";
		ad.Start();
		game.run("wait 101");
		// The second picture failed, so the next visit shows ad 2, skipping the failed one.
		Assert.Equal(new[] { true, false, true }, lduniad.ad_tex.Select(t => (bool)t));
		game.load("main");
		Assert.True(game.shown("camera/ad/picture"));
		Assert.Equal(2, lduniad.cur_ad_id);
	}
}
