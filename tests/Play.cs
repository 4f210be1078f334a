using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the game through the host as a player would, on a fresh install.</summary>
static class Play
{
	public static void Fresh() => Game.Start(Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json"));

	/// <summary>Runs host commands; the replies, one a line.</summary>
	public static string Do(params string[] commands) => string.Join("\n", commands.Select(Game.Run).Where(r => r != ""));

	public static GameObject Find(string path) => Game.Find(path);
	public static T Get<T>(string path) where T : Component => Game.Find(path).GetComponent<T>();
	public static string Text(string path) => Get<GUIText>(path).text;
	public static bool Shown(string path) => Game.Find(path).activeInHierarchy;

	/// <summary>A configured template, instantiated the way the engine does.</summary>
	public static GameObject Spawn(Action<GameObject> build, string name = "thing")
	{
		var template = Engine.Prefab(new GameObject(name));
		build(template);
		return (GameObject)UnityEngine.Object.Instantiate(template);
	}

	/// <summary>Fresh install, menu reached, intro over and the daily reward closed.</summary>
	public static void Menu()
	{
		Fresh();
		Do("wait 3", "tap GUI/day_reward/ok");
	}

	/// <summary>A level loaded straight from its name with the car already chosen.</summary>
	public static void Level(string scene, string car = "oka")
	{
		Fresh();
		PlayerPrefs.SetString("CurCarString", car);
		Do("load " + scene, "wait 1");
	}
}
