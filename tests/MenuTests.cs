/*
 * Tests the main menu: the daily reward, music, car choice and purchase, the coin shop, the slot
 * machine, the episode lists and the social button. Each test starts from Play.Menu or Play.Fresh,
 * taps or touches GUI paths, and checks PlayerPrefs keys, texts, visibility and Engine.Log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	static int Coins => PlayerPrefs.GetInt("coins");

	[Fact]
	public void AFreshInstallGetsTheStartGiftAndOneDaysRewardOnce()
	{
		Play.Fresh();
		// A fresh start shows the reward for 1 day and leaves 30 coins. Reloading the menu the
		// same day neither shows it nor pays again.
		Play.Do("wait 2.5");
		Assert.True(Play.Shown("GUI/day_reward"));
		Assert.Equal("1days", Play.Text("GUI/day_reward/days"));
		Assert.Equal(30, Coins);
		Assert.Equal("30", Play.Text("GUI/car_changer/money_box/coins"));
		Play.Do("tap GUI/day_reward/ok");
		Assert.False(Play.Shown("GUI/day_reward"));

		Play.Do("load menu", "wait 0.5");
		Assert.False(Play.Shown("GUI/day_reward"));
		Assert.Equal(30, Coins);
	}

	[Fact]
	public void ALaterDayPaysTenCoinsADaySinceTheLastPayoutTheYearsTurnIncluded()
	{
		// Clamping to zero keeps the saved day valid early in January. For example, on day 100 the
		// saved day is 97, the text reads 3days and 30 + 30 = 60 coins are held.
		int today = DateTime.Today.DayOfYear, saved = Math.Max(0, today - 3);
		Play.Menu();
		PlayerPrefs.SetInt("day_reward", saved);
		Play.Do("load menu", "wait 0.5");
		Assert.Equal((today - saved) + "days", Play.Text("GUI/day_reward/days"));
		Assert.Equal(30 + (today - saved) * 10, Coins);

		// A saved day one past today, in last year's year_reward, counts across the year end as
		// 365 - (today + 1) + today = 364 days, paying 3640.
		PlayerPrefs.SetInt("day_reward", today + 1);
		PlayerPrefs.SetInt("year_reward", DateTime.Today.Year - 1);
		int before = Coins;
		Play.Do("load menu", "wait 0.5");
		Assert.Equal("364days", Play.Text("GUI/day_reward/days"));
		Assert.Equal(before + 3640, Coins);
	}

	[Fact]
	public void TheMusicButtonStopsAndStartsThePlayerAndANewSceneChangesTheClipOnlyWhileOn()
	{
		Play.Menu();
		var music = Play.Get<AudioSource>("music");
		Assert.True(music.isPlaying);
		Assert.StartsWith("music", music.clip.name);
		Play.Do("tap GUI/music");
		Assert.False(music.isPlaying);
		// The music key reads 1 while off and 0 while on.
		Assert.Equal(1, PlayerPrefs.GetInt("music"));
		Assert.Equal("music_off", Play.Get<GUITexture>("GUI/music").texture.name);

		int heard = music.played.Count;
		Play.Do("load 1", "wait 0.1");
		// While off, loading a scene starts no clip. Once on again, the count grows by two across
		// the tap and the load.
		Assert.Equal(heard, music.played.Count);
		Play.Do("load menu", "wait 0.5");
		Assert.False(music.isPlaying);
		Play.Do("tap GUI/music");
		Assert.True(music.isPlaying);
		Assert.Equal(0, PlayerPrefs.GetInt("music"));
		Play.Do("load 1", "wait 0.1");
		Assert.Equal(heard + 2, music.played.Count);
	}

	[Fact]
	public void TheArrowsWrapAndAFreeCarStaysSelectedAfterARestart()
	{
		Play.Menu();
		// Left from the start wraps around to nitro, which is locked at 2000 and shows the buy
		// button.
		Play.Do("tap GUI/car_changer/arrov_left");
		Assert.Equal("nitro", Play.Get<mainmenu>("GUI").cur_car_obj.name);
		Assert.Equal("2000", Play.Text("GUI/car_changer/lock/text"));
		Assert.True(Play.Shown("GUI/car_changer/bay"));
		Play.Do("tap GUI/car_changer/arrov_right", "tap GUI/car_changer/arrov_right");
		Assert.Equal("mini", Play.Get<mainmenu>("GUI").cur_car_obj.name);
		Play.Do("tap GUI/car_changer/select");
		Assert.Equal("mini", PlayerPrefs.GetString("CurCarString"));

		// The selected free car is restored after the menu reloads, with selected shown in place
		// of select.
		Play.Do("load menu", "wait 0.5");
		Assert.Equal("mini", Play.Get<mainmenu>("GUI").cur_car_obj.name);
		Assert.True(Play.Shown("GUI/car_changer/selected"));
		Assert.False(Play.Shown("GUI/car_changer/select"));
	}

	[Fact]
	public void BuyingACarTakesItsPriceOnlyWhenTheCoinsAreThere()
	{
		Play.Menu();
		// Two steps right reach jiga. With 30 coins the purchase is refused, and the coin offer
		// opens instead.
		Play.Do("tap GUI/car_changer/arrov_right", "tap GUI/car_changer/arrov_right", "tap GUI/car_changer/bay");
		Assert.Equal(30, Coins);
		Assert.Equal(0, PlayerPrefs.GetInt("jiga"));
		Assert.True(Play.Shown("GUI/add_money_message"));

		PlayerPrefs.SetInt("coins", 70);
		Play.Do("load menu", "wait 0.5", "tap GUI/car_changer/arrov_right", "tap GUI/car_changer/arrov_right", "tap GUI/car_changer/bay");
		// With 70 coins the purchase takes 50, leaving 20, unlocks jiga and selects it.
		Assert.Equal(20, Coins);
		Assert.Equal(1, PlayerPrefs.GetInt("jiga"));
		Assert.Equal("jiga", PlayerPrefs.GetString("CurCarString"));
		Assert.True(Play.Shown("GUI/car_changer/selected"));
	}

	[Fact]
	public void TheCoinShopSellsNothingUnpaidAndPaysTenCoinsForAVideo()
	{
		Play.Menu();
		Play.Do("tap GUI/car_changer/money_box/pluse");
		Assert.True(Play.Shown("GUI/add_money_message"));
		Play.Do("tap GUI/add_money_message/50");
		Assert.Equal(30, Coins);
		// An unpaid purchase leaves the 30 coins untouched.
		Assert.Contains("Purchase 50: not paid", Engine.Log);

		Play.Do("tap GUI/add_money_message/10");
		Assert.True(Play.Shown("GUI/revarded_money_message"));
		// A watched video adds 10 coins, and the money box updates to match.
		Assert.Equal(40, Coins);
		Assert.Equal("40", Play.Text("GUI/car_changer/money_box/coins"));
		Play.Do("tap GUI/revarded_money_message/ok");
		Assert.True(Play.Shown("GUI/add_money_message"));
		Play.Do("tap GUI/add_money_message/ok");
		Assert.False(Play.Shown("GUI/add_money_message"));
		Play.Do("tap GUI/play_button");
		Assert.True(Play.Shown("GUI/episodes"));
	}

	[Fact]
	public void AStoredConnectionErrorClosesTheWaitingMessage()
	{
		Play.Menu();
		// With this stored cost, the plus button opens the waiting message rather than the offer.
		PlayerPrefs.SetString("50cost", "0");
		Play.Do("tap GUI/car_changer/money_box/pluse");
		Assert.True(Play.Shown("GUI/wait_billing_message"));
		Play.Do("tap GUI/wait_billing_message/close");
		Assert.False(Play.Shown("GUI/wait_billing_message"));

		// A stored connection error closes the waiting message at once, and no offer is shown
		// either.
		PlayerPrefs.SetString("ConError", "1");
		Play.Do("tap GUI/car_changer/money_box/pluse");
		Assert.False(Play.Shown("GUI/wait_billing_message"));
		Assert.False(Play.Shown("GUI/add_money_message"));
	}

	[Fact]
	public void TheSlotMachineOpensSpinsForTenCoinsPaysItsPrizeAndCloses()
	{
		Play.Menu();
		var cam = Play.Find("camera").transform;
		var normal = cam.position;
		// A touch at 100,600 opens the slot machine and moves the camera away from its menu
		// position.
		Play.Do("touch 100 600 0.02");
		Assert.True(Play.Shown("GUI/automat"));
		Assert.NotEqual(normal, cam.position);
		Assert.Equal(30, Coins);
		// win_percent 100 forces a win, and each spin costs 10, so 30 - 10 + prize remains.
		Play.Find("automat").GetComponent<slots>().win_percent = 100;
		Play.Do("wait 0.5", "touch 700 300 0.02", "wait 6");
		Assert.True(Play.Shown("GUI/automat/win"));
		int prize = int.Parse(Play.Text("GUI/automat/win/coins"));
		Assert.Equal(20 + prize, Coins);
		Assert.Equal(Coins.ToString(), Play.Text("GUI/automat/money_box/coins"));
		Play.Do("tap GUI/automat/win/ok");
		Assert.False(Play.Shown("GUI/automat/win"));

		// win_percent 0 forces a loss, taking a further 10 with no prize.
		Play.Find("automat").GetComponent<slots>().win_percent = 0;
		Play.Do("touch 700 300 0.02", "wait 6");
		Assert.Equal(10 + prize, Coins);
		Assert.False(Play.Shown("GUI/automat/win"));
		Play.Do("tap GUI/automat/back_button");
		Assert.False(Play.Shown("GUI/automat"));
		Assert.Equal(normal, cam.position);
	}

	[Fact]
	public void EachWinTierDrawsAmongAllOfItsPrizes()
	{
		Play.Menu();
		Play.Do("touch 100 600 0.02", "wait 0.5");
		var slot = Play.Find("automat").GetComponent<slots>();
		// Every win is big on a tier roll of 0..33 and medium above: those rolls alone pay only 250, 100 and 75.
		slot.win_percent = 100; slot.big_win = 33; slot.med_win = 99; slot.role_c = 1;
		var prizes = new HashSet<int>();
		// Spins stop at 80 or once 125 has been seen along with either 500 or a spin with no prize
		// shown, which is stored as -1.
		for (int spin = 0; spin < 80 && !(prizes.Contains(125) && (prizes.Contains(500) || prizes.Contains(-1))); spin++)
		{
			Play.Do("touch 700 300 0.02", "wait 3");
			prizes.Add(Play.Shown("GUI/automat/win/coins") ? int.Parse(Play.Text("GUI/automat/win/coins")) : -1);
			Play.Do("tap GUI/automat/win/ok");
		}
		Assert.Subset(new HashSet<int> { 250, 500, -1, 125, 100, 75 }, prizes);
		Assert.Contains(125, prizes);
		Assert.True(prizes.Contains(500) || prizes.Contains(-1));
	}

	[Fact]
	public void TheSlotMachineWaitsHalfASecondAndAsksForCoinsBelowTen()
	{
		Play.Menu();
		PlayerPrefs.SetInt("coins", 9);
		// The spin touch right after opening is ignored. The next one, with 9 coins, asks for
		// coins without taking any.
		Play.Do("touch 100 600 0.02", "touch 700 300 0.02", "wait 2");
		Assert.False(Play.Shown("GUI/add_money_message"));
		Play.Do("touch 700 300 0.02");
		Assert.Equal(9, Coins);
		Assert.True(Play.Shown("GUI/add_money_message"));
	}

	[Fact]
	public void TheSlotMachinesLightsTradeBrightness()
	{
		Play.Menu();
		float l1 = Play.Get<Light>("automat/lights/l1").intensity, l2 = Play.Get<Light>("automat/lights/l2").intensity;
		Play.Do("wait 0.5");
		float d1 = Play.Get<Light>("automat/lights/l1").intensity - l1, d2 = Play.Get<Light>("automat/lights/l2").intensity - l2;
		// In half a second one light changes by 0.125 and the other by the same amount the other
		// way.
		Assert.Equal(0.125f, Math.Abs(d1), 3);
		Assert.Equal(-d1, d2, 3);
	}

	[Fact]
	public void TheBridgeEpisodeListsItsLevelsAndLoadsOnlyAnUnlockedOne()
	{
		Play.Menu();
		PlayerPrefs.SetInt("0coins", 3);
		Play.Do("tap GUI/play_button", "tap GUI/episodes/episod_bridge");
		var levels = Play.Find("GUI/levels").transform;
		// With only the first bridge level open, the list holds "1" followed by nineteen children
		// named lock.
		Assert.Equal(new[] { "1" }.Concat(Enumerable.Repeat("lock", 19)), Enumerable.Range(0, 20).Select(i => levels.GetChild(i).name));
		// The level's coin texture follows its stored 0coins count of 3.
		Assert.Equal("coins3", Play.Get<GUITexture>("GUI/levels/1/coins").texture.name);
		Assert.True(Play.Shown("GUI/levels/lock/lock"));
		// Tapping a locked level loads nothing, even after 3 s.
		Play.Do("tap GUI/levels/lock", "wait 3");
		Assert.Equal("menu", Application.loadedLevelName);
		Play.Do("tap GUI/levels/1", "wait 2.5");
		Assert.Equal("1", Application.loadedLevelName);
	}

	[Fact]
	public void TheCityEpisodeOpensOnlyOnceTheCityIsUnlocked()
	{
		Play.Menu();
		Play.Do("tap GUI/play_button", "tap GUI/episodes/episod_city");
		// Without the City key the city list stays hidden. Once it is set, the list opens,
		// starting at desert1.
		Assert.False(Play.Shown("GUI/levels_desert"));
		PlayerPrefs.SetInt("City", 1);
		Play.Do("load menu", "wait 3", "tap GUI/play_button", "tap GUI/episodes/episod_city");
		Assert.True(Play.Shown("GUI/levels_desert"));
		Assert.Equal("desert1", Play.Find("GUI/levels_desert").transform.GetChild(0).name);
	}

	[Fact]
	public void TheSocialButtonLogsInWithEmailThenOpensTheGamePage()
	{
		Play.Menu();
		// The first tap logs in asking for email. The second opens the game page.
		Play.Do("tap GUI/vk_button");
		Assert.Contains("Facebook login asks for: email", Engine.Log);
		Play.Do("tap GUI/vk_button");
		Assert.Contains(Engine.Log, l => l.StartsWith("OpenURL https://game-page.example/"));
	}
}
