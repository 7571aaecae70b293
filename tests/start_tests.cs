/*
 * Checks the start-up flow: on a profile whose help flag is 0, the logo holds for about 4 s and
 * then opens the tutorial through loading. Otherwise the menu is open by 4.1 s. The loading scene
 * opens loading.levelname after half a second.
 */
using UnityEngine;
using Xunit;

public class start_tests
{
	[Fact]
	public void a_first_start_shows_the_logo_then_the_tutorial()
	{
		game.fresh(help: 0);
		Program.start();
		game.run("wait 3.9");
		Assert.Equal("logo", Player.scene);
		game.run("wait 0.2");
		Assert.Equal("loading", Player.scene);
		game.run("wait 0.6");
		Assert.Equal("help", Player.scene);
	}

	[Fact]
	public void after_the_tutorial_the_logo_opens_the_menu()
	{
		game.fresh();
		Program.start();
		game.run("wait 4.1");
		Assert.Equal("main", Player.scene);
	}

	[Fact]
	public void loading_opens_its_level_after_half_a_second()
	{
		game.fresh();
		loading.levelname = "main";
		game.load("loading", 0.4f);
		Assert.Equal("loading", Player.scene);
		game.run("wait 0.2");
		Assert.Equal("main", Player.scene);
	}
}
