/*
 * Tests level props: mud grip, breakable ring and window, rotators, the storm, hints, checkpoints,
 * camera follow, the fps counter, screenshots and the play-services buttons. Most tests load level
 * 1, trigger a prop through Play.Do enter, exit or touch commands, and read back transforms,
 * lights, audio and the log.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PropTests
{
	static GameObject Car => GameObject.FindGameObjectWithTag("Player");

	/// <summary>
	/// Creates a bare object named carOrigin with a BoxCollider so that it can take part in enter
	/// and exit commands. The ring and window break only for this object.
	/// </summary>
	static GameObject CarOrigin()
	{
		var g = new GameObject("carOrigin");
		g.AddComponent<BoxCollider>();
		return g;
	}

	[Fact]
	public void MudSlowsTheForwardGripOfTheWheelThatEntersUntilItLeaves()
	{
		Play.Level("1");
		var wheel = Car.transform.Find("wheel1").GetComponent<WheelCollider>();
		wheel.forwardFriction = new WheelFrictionCurve { stiffness = 1, extremumSlip = 0.1f };
		Play.Do("wait 0.1", "enter mud tag:Player/wheel1_ind");
		// Inside mud the entering wheel gets stiffness 0.3 and extremumSlip 0.4. Wheel2 keeps its
		// untouched stiffness of 0.
		Assert.Equal(0.3f, wheel.forwardFriction.stiffness);
		Assert.Equal(0.4f, wheel.forwardFriction.extremumSlip);
		Assert.Equal(0, Car.transform.Find("wheel2").GetComponent<WheelCollider>().forwardFriction.stiffness);
		Play.Do("exit mud tag:Player/wheel1_ind");
		// Leaving puts back the stiffness of 1 set before entering.
		Assert.Equal(1, wheel.forwardFriction.stiffness);
		// Into a second mud zone before leaving the first, then out of the first and the second.
		Object.Instantiate(Play.Find("mud"));
		Play.Do("enter mud tag:Player/wheel1_ind", "enter mud(Clone) tag:Player/wheel1_ind", "exit mud tag:Player/wheel1_ind", "exit mud(Clone) tag:Player/wheel1_ind");
		// After overlapping zones, leaving both ends on the original stiffness.
		Assert.Equal(1, wheel.forwardFriction.stiffness);
	}

	[Fact]
	public void OnlyTheCarNamedCarOriginBreaksTheRingAndTheWindowWhoseSoundAnyEntryPlays()
	{
		Play.Level("1");
		// The player car neither breaks the ring nor the window, yet its entry still plays the
		// window's sound.
		Play.Do("enter ring tag:Player", "enter window tag:Player");
		Assert.True(Play.Find("ring/seg"));
		Assert.True(Play.Find("window/glass"));
		Assert.True(Play.Get<AudioSource>("window/effect").isPlaying);
		CarOrigin();
		Play.Do("enter ring carOrigin", "enter window carOrigin");
		// For carOrigin, the ring loses seg and shows blocks, and the window loses glass and emits
		// its effect.
		Assert.Null(Play.Find("ring").transform.Find("seg"));
		Assert.True(Play.Shown("ring/blocks"));
		Assert.Null(Play.Find("window").transform.Find("glass"));
		Assert.True(Play.Get<ParticleEmitter>("window/effect").emit);
	}

	[Fact]
	public void TheRotatorTurnsItsDegreesASecondWithOrWithoutABody()
	{
		Play.Level("1");
		var spun = Play.Spawn(t => { t.AddComponent<Rigidbody>(); t.AddComponent<rotator>().vec = 45; });
		var before = Play.Find("rotator").transform.eulerAngles.y;
		Play.Do("wait 1");
		var angles = Play.Find("rotator").transform.eulerAngles;
		// The scene rotator keeps x at 90 and turns y by 90 in a second. The spawned one, with a
		// Rigidbody and vec 45, turns 45.
		Assert.Equal(90, angles.x, 1);
		Assert.Equal((before + 90) % 360, angles.y, 1);
		Assert.Equal(45, spun.transform.eulerAngles.y, 1);
	}

	[Fact]
	public void TheStormFlashesWithThunderThenGoesDarkForOneToSevenSeconds()
	{
		Play.Fresh();
		PlayerPrefs.SetString("CurCarString", "oka");
		Play.Do("load 1");
		var light = Play.Get<Light>("light");
		var thunder = Play.Get<AudioSource>("storm").played;
		// On load the light is at 3.5 and thunder has played once. The light is dark 0.1 s later.
		Assert.Equal(3.5f, light.intensity);
		Assert.Equal("grom", thunder.Single().name);
		Play.Do("wait 0.1");
		Assert.Equal(0, light.intensity);
		Play.Do("wait 0.9");
		Assert.Single(thunder);
		// By 7.2 s the thunder has played between 2 and 7 times in all.
		Play.Do("wait 6.2");
		Assert.InRange(thunder.Count, 2, 7);
	}

	[Fact]
	public void TheHintHidesWhenTheCarLeavesIt()
	{
		Play.Level("1");
		Assert.StartsWith("Tap the left side of ", Play.Text("helper/left"));
		CarOrigin();
		// Leaving with any collider other than the player's leaves the hint shown.
		Play.Do("exit helper carOrigin");
		Assert.True(Play.Shown("helper"));
		Play.Do("exit helper tag:Player");
		Assert.False(Play.Shown("helper"));
	}

	[Fact]
	public void TheCheckpointLandsOnTheGroundAndRaisesItsFlagOnceTheCarPasses()
	{
		Play.Level("1");
		// The checkpoint sits at ground height 0. Its flag stays flat until the car enters, then
		// turns to 270 on x within 2 s.
		Assert.Equal(0, Play.Find("checkpoint").transform.position.y, 3);
		var flag = Play.Find("checkpoint/flag").transform;
		Play.Do("wait 1");
		Assert.Equal(Vector3.zero, flag.eulerAngles);
		Play.Do("enter checkpoint tag:Player", "wait 2");
		Assert.Equal(270, flag.eulerAngles.x, 1);
	}

	[Fact]
	public void TheCameraStopsFollowingWhenTheCarDies()
	{
		Play.Level("1");
		Play.Do("move tag:Player -50 1 0", "enter water tag:Player", "move tag:Player -80 1 0");
		// The camera stays at the death point plus 0,3,-12 while the dead car moves on.
		Assert.Equal(new Vector3(-50, 4, -12), Play.Find("camera").transform.position);
	}

	[Fact]
	public void TheFpsCounterShowsTheAverageOfTheLastHalfSecondOrTurnsItselfOff()
	{
		Play.Level("1");
		Play.Do("wait 0.5");
		// At 0.02 s frames the half-second average reads 50.00.
		Assert.Equal("50.00", Play.Text("fps"));
		var lone = Play.Spawn(t => t.AddComponent<NewBehaviourScript>()).GetComponent<NewBehaviourScript>();
		Play.Do("wait 0.02");
		// A counter spawned on its own disables itself after one frame.
		Assert.False(lone.enabled);
	}

	[Fact]
	public void SpaceSavesAScreenshot()
	{
		Play.Level("1");
		// The file is deleted before the key press, so its existence afterwards shows that this
		// press wrote it.
		File.Delete("icco.png");
		Play.Do("key space");
		Assert.True(File.Exists("icco.png"));
		File.Delete("icco.png");
	}

	[Fact]
	public void ThePlayServicesButtonConnectsAndHearsTheConnectedMessage()
	{
		Play.Menu();
		// A touch at 100,700 logs no connection. One at 100,620 connects and logs the connected
		// message.
		Play.Do("touch 100 700 0.02");
		Assert.DoesNotContain("Player Connected Event received", Engine.Log);
		Play.Do("touch 100 620 0.02");
		Assert.Contains("Player Connected Event received", Engine.Log);
	}
}
