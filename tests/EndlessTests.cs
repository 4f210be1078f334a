/*
 * Tests for the "endless" level, where a generator object holds road pieces as its children. Each
 * piece's "end" marker lies on the "start" of the piece before, so the road runs on toward
 * negative x. Moving the car past a piece builds new ones and removes those far behind. A crash
 * into "end_collider" shows the results menu and banks the run's coins once.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EndlessTests
{
	static GameObject Car => GameObject.FindGameObjectWithTag("Player");
	static Transform Generator => Play.Find("generator").transform;
	static Transform[] Pieces => Enumerable.Range(0, Generator.childCount).Select(Generator.GetChild).ToArray();
	static GameObject[] Coins => Engine.Roots().Where(g => g.name == "coin(Clone)").ToArray();
	/// <summary>Rocks and trees a fifth of a fifth of the length, grass the length, and the two markers.</summary>
	static int Children(float length) => 2 * ((int)(length / 5) / 5) + (int)(length / 5) * 5 + 2;

	[Fact]
	public void TheRoadStartsWithFourDecoratedPiecesJoinedTowardNegativeX()
	{
		Play.Level("endless");
		var start = Play.Find("road_start").transform;
		Assert.Equal("world1", start.GetComponent<Renderer>().material.name);
		Assert.Equal(Children(60), start.childCount);
		Assert.Equal(4, Pieces.Length);
		var attach = start.Find("start").position;
		foreach (var piece in Pieces)
		{
			Assert.Equal(attach, piece.Find("end").position);
			Assert.Equal("world1", piece.GetComponent<Renderer>().material.name);
			Assert.Equal(Children(piece.localScale.x), piece.childCount);
			attach = piece.Find("start").position;
		}
		// A batch of four pieces has no coin about two times in five: the road grows until one has.
		for (int batch = 0; batch < 50 && Coins.Length == 0; batch++)
			Play.Do($"move tag:Player {Pieces[Pieces.Length - 4].position.x - 1} 1 0");
		Assert.NotEmpty(Coins);
		foreach (var coin in Coins)
		{
			Assert.Equal(5.41f, coin.transform.position.z, 3);
			// Every coin sits at z 5.41, at the same x as a piece 40 long.
			Assert.Contains(Pieces, p => p.localScale.x == 40 && p.position.x == coin.transform.position.x);
		}
	}

	[Fact]
	public void PassingTheFirstNewPieceBuildsFourMoreAndPiecesFarBehindGo()
	{
		Play.Level("endless");
		var first = Pieces[0];
		Play.Do($"move tag:Player {first.position.x - 1} 1 0");
		// Moving just past the first generated piece doubles the pieces from 4 to 8.
		Assert.Equal(8, Pieces.Length);
		var start = first.Find("start").position;
		Play.Do($"move tag:Player {first.position.x - 701} 1 0");
		Assert.False(first);
		// After 700 more, the first piece is destroyed, and end_collider has moved to where that
		// piece's "start" marker was.
		Assert.Equal(start, Play.Find("end_collider").transform.position);
	}

	[Fact]
	public void ACrashEndsTheRunWithItsDistanceSpeedAndCoinsBankedOnce()
	{
		Play.Level("endless");
		Play.Do("enter start tag:Player", "move tag:Player -100 1 0");
		// Moving to x -100 shows 47 on the distance counter, and the results menu repeats it as
		// "47M".
		Assert.Equal("47", Play.Text("GUI/kilo/text"));
		Play.Do("speed tag:Player -12 0 0");
		Play.Find("GUI").SendMessage("coin_c");
		Play.Find("GUI").SendMessage("coin_c");
		Play.Do("enter end_collider tag:Player");
		Assert.True(Play.Shown("GUI/menu_win_endless"));
		Assert.Equal("Distance: 47M", Play.Text("GUI/menu_win_endless/menu_win_kilo/text"));
		Assert.Equal("Top Speed : 12KM/H", Play.Text("GUI/menu_win_endless/menu_win_topspeed/text"));
		Assert.Equal("2", Play.Text("GUI/menu_win_endless/menu_win_coin/text"));
		// Two coin_c messages and the crash bank 2 coins; the replay leaves the count at 2, so the
		// coins are saved only once.
		Assert.Equal(2, PlayerPrefs.GetInt("coins"));
		Play.Do("tap GUI/menu_win_endless/menu_win_replay", "wait 2.5");
		Assert.Equal(2, PlayerPrefs.GetInt("coins"));
		Assert.False(Play.Shown("GUI/menu_win_endless"));
		// With the car kept inside end_collider, the menu comes back, and its menu button loads
		// "menu".
		Play.Do("stay tag:Player", "wait 5.1", "tap GUI/menu_win_endless/menu_win_menu", "wait 2.5");
		Assert.Equal("menu", Application.loadedLevelName);
	}
}
