/*
 * Drives full levels: car spawn, coins, start and finish zones, pause, win and death menus, stuck
 * detection and checkpoint repair. Progress is checked through PlayerPrefs keys, object names and
 * visibility, read back after Play.Do commands such as enter, stay, tap and load.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
	static int Coins => PlayerPrefs.GetInt("coins");
	static GameObject Car => GameObject.FindGameObjectWithTag("Player");
	/// <summary>
	/// Lists the x positions of the coin clones found at the root of the scene.
	/// </summary>
	static float[] CoinsOnTrack() => Engine.Roots().Where(g => g.name == "coin(Clone)").Select(g => g.transform.position.x).ToArray();

	[Fact]
	public void TheChosenCarStartsFacingTheTrackWithSixCoinsBetweenStartAndFinish()
	{
		// The second argument picks the car, which spawns as niva(Clone).
		Play.Level("1", "niva");
		Assert.Equal("niva(Clone)", Car.name);
		Assert.Equal(new Vector3(10, 1, 0), Car.transform.position);
		Assert.Equal(90, Car.transform.eulerAngles.y, 3);
		Assert.Equal(Car.transform.position + new Vector3(0, 3, -12), Play.Find("camera").transform.position);
		// The six x values are k × -600 / 7 for k from 1 to 6, rounded to one decimal, so the
		// coins split the run into seven equal gaps.
		Assert.Equal(new[] { -85.7f, -171.4f, -257.1f, -342.9f, -428.6f, -514.3f }, CoinsOnTrack().Select(x => (float)Math.Round(x, 1)));
		Assert.All(Engine.Roots().Where(g => g.name == "coin(Clone)"), c => Assert.Equal(2, c.transform.position.y, 3));
		Assert.Equal("Replay", Play.Text("GUI/menu_win/menu_win_replay/text"));
		Play.Do("wait 1.5");
		// The black splash has faded to nearly transparent within 1.5 s of loading.
		Assert.True(Play.Get<GUITexture>("GUI/black_splash").color.a < 0.05f);
	}

	[Fact]
	public void AReplayPlacesOnlyTheCoinsNotYetCollectedUnderTheKeyOfItsLevelAndEpisode()
	{
		Play.Level("2");
		// The stored count sits under the key for the previous level's number plus "coins". Level
		// 2 reads 1coins = 2 and places 6 - 2 = 4 coins.
		PlayerPrefs.SetInt("1coins", 2);
		// Desert levels add a "desert" prefix and a "_desert" suffix. A stored 6 leaves no coins
		// on desert2.
		PlayerPrefs.SetInt("desert1coins_desert", 6);
		Play.Do("load 2", "wait 0.1");
		Assert.Equal(4, CoinsOnTrack().Length);
		Play.Do("load desert2", "wait 0.1");
		Assert.Empty(CoinsOnTrack());
		// Level 1 reads 0coins, which has not been set here, so all 6 coins appear.
		Play.Do("load 1", "wait 0.1");
		Assert.Equal(6, CoinsOnTrack().Length);
	}

	[Fact]
	public void TheTextsFollowTheSystemLanguage()
	{
		// The UI culture is saved and put back in finally, so the Russian texts cannot leak into
		// other tests.
		var culture = CultureInfo.CurrentUICulture;
		try
		{
			CultureInfo.CurrentUICulture = new CultureInfo("ru-RU");
			Play.Level("1");
			Assert.Equal("Переиграть", Play.Text("GUI/menu_win/menu_win_replay/text"));
			Assert.Equal("Починить", Play.Text("GUI/repair_button/text"));
			Assert.StartsWith("Нажмите на левую", Play.Text("helper/left"));
		}
		finally { CultureInfo.CurrentUICulture = culture; }
	}

	[Fact]
	public void TheStartZoneStartsTheTimerAndPauseHoldsTheCarAndTheTime()
	{
		Play.Level("1");
		Assert.False(Play.Shown("GUI/timer"));
		// The speed is set before the move, so the velocity that pause must keep is -10,0,0.
		Play.Do("enter start tag:Player", "speed tag:Player -10 0 0", "move tag:Player -300 1 0", "wait 0.5");
		Assert.True(Play.Shown("GUI/timer"));
		Assert.NotEqual("0.0", Play.Text("GUI/timer/text"));
		// The progress marker's local x is 0.38 at x -300 and 0.76 at x -900.
		Assert.Equal(0.38f, Play.Find("camera/car_root/car").transform.localPosition.x, 3);
		Play.Do("move tag:Player -900 1 0");
		Assert.Equal(0.76f, Play.Find("camera/car_root/car").transform.localPosition.x, 3);

		// Pause makes the body kinematic and freezes the timer text for the whole second that
		// follows.
		Play.Do("tap GUI/pause_button");
		var body = Car.GetComponent<Rigidbody>();
		Assert.True(body.isKinematic);
		string time = Play.Text("GUI/timer/text");
		Play.Do("wait 1");
		Assert.Equal(time, Play.Text("GUI/timer/text"));
		Play.Do("tap GUI/menu_pause/menu_pause_play");
		Assert.False(Play.Shown("GUI/menu_pause"));
		// Resuming gives back the velocity the body had before the pause.
		Assert.False(body.isKinematic);
		Assert.Equal(new Vector3(-10, 0, 0), body.velocity);
		Play.Do("wait 0.2");
		Assert.NotEqual(time, Play.Text("GUI/timer/text"));

		// The 2.5 s waits cover the scene change. After the replay, the timer is hidden again
		// until the start zone is entered.
		Play.Do("tap GUI/pause_button", "tap GUI/menu_pause/menu_pause_replay", "wait 2.5");
		Assert.Equal("1", Application.loadedLevelName);
		Assert.False(Play.Shown("GUI/timer"));
		Play.Do("tap GUI/pause_button", "tap GUI/menu_pause/menu_pause_menu", "wait 2.5");
		Assert.Equal("menu", Application.loadedLevelName);
	}

	[Fact]
	public void TheDoubleButtonTappedInItsTutorialPaysOnce()
	{
		Play.Level("1");
		// The first tap on the double button comes while its tutorial message is still open.
		Play.Do("enter coin(Clone) tag:Player", "enter finish tag:Player", "wait 0.5", "tap GUI/menu_win/menu_win_double", "wait 0.5");
		// Play.Do returns the output of the prefs command. One coin banked plus one doubled gives
		// 2, so only one of the two taps paid.
		Assert.Equal("coins: 2", Play.Do("tap GUI/menu_win/menu_win_double", "wait 0.5", "prefs coins"));
	}

	[Fact]
	public void ACoinCountsOnceAndGoes()
	{
		Play.Level("1");
		// Entering with the wheel's child collider also counts as the car and removes that coin
		// from the track.
		Play.Do("enter coin(Clone) tag:Player/wheel1_ind");
		Assert.Equal(5, CoinsOnTrack().Length);
		Assert.Equal(1, Play.Get<main_logic>("GUI").level_coins);
		var coin = Engine.Roots().First(g => g.name == "coin(Clone)");
		// Two trigger calls on the same coin raise level_coins by one only.
		coin.SendMessage("OnTriggerEnter", Car.GetComponentInChildren<Collider>());
		coin.SendMessage("OnTriggerEnter", Car.GetComponentInChildren<Collider>());
		Assert.Equal(2, Play.Get<main_logic>("GUI").level_coins);
	}

	[Fact]
	public void TheFinishBanksTheCoinsUnlocksTheNextLevelAndShowsTheWinMenuOnce()
	{
		Play.Level("1");
		Play.Do("enter start tag:Player", "wait 0.5", "enter coin(Clone) tag:Player", "enter coin(Clone) tag:Player", "enter finish tag:Player");
		Assert.True(Play.Shown("GUI/menu_win"));
		Assert.Equal(2, Coins);
		// The finish adds the two collected coins to both the wallet and level 1's 0coins key, and
		// sets level1 to unlock the next level.
		Assert.Equal(2, PlayerPrefs.GetInt("0coins"));
		Assert.Equal(1, PlayerPrefs.GetInt("level1"));
		// The win-menu coin icons rise one after the other. The time text stays empty until that
		// animation has run.
		Assert.Equal(-0.92f, Play.Find("GUI/menu_win/coins/menu_win_coin1").transform.position.y, 2);
		Assert.Equal(-1, Play.Find("GUI/menu_win/coins/menu_win_coin2").transform.position.y, 2);
		Assert.Equal("", Play.Text("GUI/menu_win/menu_win_time/text"));
		Play.Do("wait 1");
		Assert.Equal(0, Play.Find("GUI/menu_win/coins/menu_win_coin2").transform.position.y, 2);
		Assert.StartsWith("Level Time : 0.", Play.Text("GUI/menu_win/menu_win_time/text"));
		Assert.Equal("Top Speed : 0KM/H", Play.Text("GUI/menu_win/menu_win_topspeed/text"));

		// Entering the finish a second time pays nothing.
		Play.Do("enter finish tag:Player");
		Assert.Equal(2, Coins);
		Play.Do("tap GUI/double_money_message/ok", "tap GUI/menu_win/menu_win_continue", "wait 2.5");
		Assert.Equal("2", Application.loadedLevelName);

		Play.Level("desert1");
		PlayerPrefs.SetInt("desert0coins_desert", 2);
		Play.Do("load desert1", "wait 0.1", "enter start tag:Player", "enter coin(Clone) tag:Player", "enter finish tag:Player");
		// The one coin taken here is added to the stored 2, giving 3.
		Assert.Equal(3, PlayerPrefs.GetInt("desert0coins_desert"));
	}

	[Fact]
	public void TheDoubleButtonPaysTheLevelsCoinsOnceMoreAndItsTutorialShowsOnlyTheFirstTime()
	{
		Play.Level("1");
		Play.Do("enter coin(Clone) tag:Player", "enter finish tag:Player", "wait 0.5");
		// The tutorial message appears on the first win only. After the double, the button hides
		// and further taps pay nothing.
		Assert.True(Play.Shown("GUI/double_money_message"));
		Play.Do("tap GUI/double_money_message/ok", "tap GUI/menu_win/menu_win_double", "wait 0.5");
		Assert.Equal(2, Coins);
		Assert.False(Play.Shown("GUI/menu_win/menu_win_double"));
		Play.Do("tap GUI/menu_win/menu_win_double", "wait 0.5");
		Assert.Equal(2, Coins);

		Play.Do("tap GUI/menu_win/menu_win_replay", "wait 2.5", "enter coin(Clone) tag:Player", "enter finish tag:Player", "wait 0.5");
		Assert.Equal("1", Application.loadedLevelName);
		// On the replay the double button is offered again, without the tutorial.
		Assert.True(Play.Shown("GUI/menu_win/menu_win_double"));
		Assert.False(Play.Shown("GUI/double_money_message"));
		Play.Do("tap GUI/menu_win/menu_win_menu", "wait 2.5");
		Assert.Equal("menu", Application.loadedLevelName);
	}

	[Fact]
	public void ContinueOnAnOfferLevelAsksForARatingFirst()
	{
		Play.Level("2");
		// Continue on level 2 stops at the rating offer and does not load the next level.
		Play.Do("enter finish tag:Player", "tap GUI/menu_win/menu_win_continue");
		Assert.True(Play.Shown("GUI/rate_offer"));
		Assert.Equal("2", Application.loadedLevelName);
		Play.Do("tap GUI/rate_offer/5stars", "wait 2.5");
		// Five stars opens a store page before level 3 loads, "poor" opens a mail link, and close
		// just moves on.
		Assert.Contains(Engine.Log, l => l.StartsWith("OpenURL http://play.google.com/store/apps/details"));
		Assert.Equal("3", Application.loadedLevelName);

		Play.Do("load 2", "wait 0.1", "enter finish tag:Player", "tap GUI/menu_win/menu_win_continue", "tap GUI/rate_offer/poor");
		Assert.Contains("OpenURL mailto:feedback@crashtest.example?subject=Crazy%20Russian%20Crash%20Test&body=I%20do%20not%20like%3A", Engine.Log);
		Play.Do("load 2", "wait 0.1", "enter finish tag:Player", "tap GUI/menu_win/menu_win_continue", "tap GUI/rate_offer/close", "wait 2.5");
		Assert.Equal("3", Application.loadedLevelName);
	}

	[Fact]
	public void TheLastBridgeLevelOpensTheCityAndTheLastCityLevelLeadsToTheMenu()
	{
		Play.Level("20");
		Play.Do("enter finish tag:Player");
		// The finish on level 20 sets both City and level20. Desert20's continue leads back to the
		// menu instead of a next level.
		Assert.Equal(1, PlayerPrefs.GetInt("City"));
		Assert.Equal(1, PlayerPrefs.GetInt("level20"));
		Play.Do("load desert20", "wait 0.1", "enter finish tag:Player", "tap GUI/menu_win/menu_win_continue", "wait 2.5");
		Assert.Equal(1, PlayerPrefs.GetInt("desert20"));
		Assert.Equal("menu", Application.loadedLevelName);
	}

	[Fact]
	public void TheWaterStopsTheCarWithASplashAndTheDeathMenuButNotAfterAWin()
	{
		Play.Level("1");
		Play.Do("enter water tag:Player");
		Assert.True(Play.Shown("GUI/menu_dead"));
		Assert.False(Car.GetComponent<car_control>().can_controll);
		Assert.Contains(Engine.Roots(), g => g.name == "water_splash(Clone)");
		Play.Do("tap GUI/menu_dead/menu_dead_replay", "wait 2.5");
		Assert.Equal("1", Application.loadedLevelName);
		Assert.False(Play.Shown("GUI/menu_dead"));

		// Once the level is won, water no longer brings up the death menu.
		Play.Do("enter finish tag:Player", "enter water tag:Player");
		Assert.False(Play.Shown("GUI/menu_dead"));
		Assert.True(Play.Shown("GUI/menu_win"));
		Play.Do("load 1", "wait 0.1", "enter water tag:Player", "tap GUI/menu_dead/menu_dead_menu", "wait 2.5");
		Assert.Equal("menu", Application.loadedLevelName);
	}

	[Fact]
	public void AStuckCarShowsReplayAfterThreeSecondsAndDiesTwoLaterUnlessTheContactEnds()
	{
		Play.Level("1");
		// Stay keeps the car in contact. The replay button is not shown at 2.9 s and is shown by
		// 3.1 s.
		Play.Do("enter start tag:Player", "stay tag:Player", "wait 2.9");
		Assert.False(Play.Shown("GUI/replay_button"));
		Play.Do("wait 0.2");
		Assert.True(Play.Shown("GUI/replay_button"));
		Assert.False(Play.Shown("GUI/repair_button"));
		// Moving the car ends the contact, hides the button and stops the count, so no death
		// follows.
		Play.Do("move tag:Player 0 1 0");
		Assert.False(Play.Shown("GUI/replay_button"));
		Play.Do("wait 3");
		Assert.False(Play.Shown("GUI/menu_dead"));

		// Unbroken contact shows the death menu once 5 s have passed: 3 s for the button plus 2 s
		// more.
		Play.Do("stay tag:Player", "wait 5.1");
		Assert.True(Play.Shown("GUI/menu_dead"));
		Play.Do("load 1", "wait 0.1", "stay tag:Player", "wait 3.1", "tap GUI/replay_button");
		Assert.Equal("1", Application.loadedLevelName);
		Assert.False(Play.Shown("GUI/replay_button"));
	}

	[Fact]
	public void AfterACheckpointAWatchedVideoRepairsTheCarAtIt()
	{
		Play.Level("1");
		// Having passed a checkpoint, a stuck car is offered the repair button.
		Play.Do("enter start tag:Player", "enter checkpoint tag:Player", "stay tag:Player", "wait 3.1");
		Assert.True(Play.Shown("GUI/repair_button"));
		Assert.Equal("0", Play.Text("GUI/money_box/coins"));
		var old = Car;
		Play.Do("tap GUI/repair_button", "wait 1.2");
		// The old car has been destroyed and replaced at -300,6,0, with the camera following at
		// the usual 0,3,-12 offset. The coin count is unchanged.
		Assert.False(old);
		Assert.Equal(new Vector3(-300, 6, 0), Car.transform.position);
		Assert.Equal(Car.transform.position + new Vector3(0, 3, -12), Play.Find("camera").transform.position);
		Assert.Equal(0, Coins);
		// A press on the right of the screen gives the new car a motor torque of 1500.
		Input.Press(new Vector2(1000, 100), 10);
		Play.Do("wait 0.1");
		Assert.Equal(1500, Car.transform.Find("wheel1").GetComponent<WheelCollider>().motorTorque);
		// The repaired car starts a fresh stuck count, so no death follows within 3 s.
		Play.Do("wait 3");
		Assert.False(Play.Shown("GUI/menu_dead"));
	}
}
