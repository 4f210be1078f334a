/*
 * Tests for the player car in level "1", or in the car named in Play.Level. They drive it with
 * Input.Press touches and Play.Do steps, then read wheel torques, audio clips and pitch, the
 * damage counter, mesh vertices and which parts have left the car as scene roots. Car, Control and
 * Wheels look the car up again by the "Player" tag on every use. So after a reload, or after the
 * car is destroyed and a copy instantiated, they reach the new car.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class CarTests
{
	/// <summary>
	/// Gives null when no active, non-prefab object carries the "Player" tag, so every helper below
	/// throws while no car is in the scene.
	/// </summary>
	static GameObject Car => GameObject.FindGameObjectWithTag("Player");
	static car_control Control => Car.GetComponent<car_control>();
	/// <summary>
	/// Enumerable.Range(1, 4) gives 1 to 4, so this reads the WheelCollider on the children
	/// "wheel1" to "wheel4"; a missing child makes Find return null and the GetComponent call
	/// throw.
	/// </summary>
	static WheelCollider[] Wheels => Enumerable.Range(1, 4).Select(i => Car.transform.Find("wheel" + i).GetComponent<WheelCollider>()).ToArray();

	[Fact]
	public void OneFingerOnTheRightDrivesOnTheLeftReversesAndLiftingBrakes()
	{
		Play.Level("1");
		Input.Press(new Vector2(1000, 100), 10);
		Play.Do("wait 0.1");
		// While the right-hand touch is held, all four wheels get 1500 motor torque and no brake,
		// and the child ParticleEmitter emits.
		Assert.All(Wheels, w => { Assert.Equal(1500, w.motorTorque); Assert.Equal(0, w.brakeTorque); });
		Assert.True(Car.GetComponentInChildren<ParticleEmitter>().emit);
		Play.Do("wait 0.2");
		// After the finger lifts, the motor torque falls to 0, a brake of 100 holds the wheels,
		// and the emitter stops.
		Assert.All(Wheels, w => { Assert.Equal(0, w.motorTorque); Assert.Equal(100, w.brakeTorque); });
		Assert.False(Car.GetComponentInChildren<ParticleEmitter>().emit);
		Input.Press(new Vector2(100, 100), 10);
		Play.Do("wait 0.1");
		// A touch at x 100 instead of x 1000 gives the same torque reversed, -1500.
		Assert.All(Wheels, w => Assert.Equal(-1500, w.motorTorque));
		Input.Press(new Vector2(1000, 100), 5);
		Play.Do("wait 0.05");
		// A right-hand press made just after the left one still leaves the wheels at -1500 when
		// checked 0.05 later.
		Assert.All(Wheels, w => Assert.Equal(-1500, w.motorTorque));

		Play.Do("wait 0.5", "touch 1000 100 0.1");
		// After StopControl, a right-hand press no longer sets any motor torque.
		Car.SendMessage("StopControl");
		Input.Press(new Vector2(1000, 100), 5);
		Play.Do("wait 0.04");
		Assert.All(Wheels, w => Assert.Equal(0, w.motorTorque));
	}

	[Fact]
	public void ATouchRightAfterALiftedOneBrakesWhenItLiftsToo()
	{
		Play.Level("1");
		// Two touches in a row, first on the right and then on the left, each lift in turn; 0.1
		// after the second one lifts, the wheels are braked at 100.
		Play.Do("enter start tag:Player", "touch 1000 100 0.3", "touch 200 100 0.1", "wait 0.1");
		Assert.All(Wheels, w => { Assert.Equal(0, w.motorTorque); Assert.Equal(100, w.brakeTorque); });
		// A finger left alone when an earlier one lifts is touch 0 but keeps its own id.
		Input.Press(new Vector2(1000, 100), 5);
		Input.Press(new Vector2(1000, 100), 15);
		Play.Do("wait 0.2");
		// The finger pressed for 15 is still down after 0.2, so the wheels keep driving at 1500
		// after the shorter press has lifted.
		Assert.All(Wheels, w => Assert.Equal(1500, w.motorTorque));
		Play.Do("wait 0.2");
		Assert.All(Wheels, w => { Assert.Equal(0, w.motorTorque); Assert.Equal(100, w.brakeTorque); });
		// Every engine log line is checked, so an exception raised anywhere while the fingers
		// change fails the test.
		Assert.DoesNotContain(Engine.Log, l => l.Contains("Exception"));
	}

	[Fact]
	public void TheCarKeepsItsZItsWheelMeshesAndItsSpeedCapAndRecordsTheTopSpeed()
	{
		Play.Level("1");
		// Moves the wheel collider alone, so the next check proves the mesh "wheel1m" is brought
		// to the collider's new position.
		Car.transform.Find("wheel1").localPosition = new Vector3(-2, -0.4f, -1);
		// The car is moved with a z of 5 but must end at z 0. A speed of 14.9 records a top_speed
		// of 14, so the recorded value is cut down to a whole number, not rounded.
		Play.Do("move tag:Player 0 1 5", "speed tag:Player -14.9 0 0");
		Assert.Equal(0, Car.transform.position.z);
		Assert.Equal(Car.transform.Find("wheel1").position, Car.transform.Find("wheel1m").position);
		Assert.Equal(14, Control.top_speed);
		Play.Do("speed tag:Player -5 0 0");
		// A slower speed afterwards leaves the recorded top speed at 14.
		Assert.Equal(14, Control.top_speed);
		Play.Do("speed tag:Player -100 0 0");
		// A speed of 100 comes back as a velocity of magnitude 40, to three decimals.
		Assert.Equal(40, Car.GetComponent<Rigidbody>().velocity.magnitude, 3);
	}

	[Fact]
	public void DemoBrakesEveryWheelHeadlightsLightAndAnOfferSetsControl()
	{
		Play.Level("1");
		Assert.False(Car.transform.Find("fari").gameObject.activeSelf);
		Car.SendMessage("fariOn");
		Assert.True(Car.transform.Find("fari").gameObject.activeSelf);
		Car.SendMessage("banerOffer", false);
		// banerOffer with false clears can_controll.
		Assert.False(Control.can_controll);
		Control.demo = true;
		Play.Do("wait 0.1");
		// With demo set, every wheel is braked at 10000.
		Assert.All(Wheels, w => Assert.Equal(10000, w.brakeTorque));
	}

	[Fact]
	public void EngineSoundFollowsTheRearWheelsRpmThroughTheGearsUpToItsCapAndStopsWithTheCar()
	{
		Play.Level("1");
		var aud = Car.transform.Find("engine").GetComponent<AudioSource>();
		Play.Do("speed tag:Player -10 0 0");
		Assert.Equal("engine1", aud.clip.name);
		// At speed 10, 10/π·60 ≈ 190.99, /3 ≈ 63.66 and /150 ≈ 0.424, so the expected pitch is
		// about 1.424, with the clip "engine1".
		Assert.Equal(1 + 10 / (float)Math.PI * 60 / 3 / 150, aud.pitch, 3);
		Assert.True(aud.isPlaying);
		Control.maximum_speed = 0;
		Play.Do("speed tag:Player -100 0 0");
		Assert.Equal("engine3", aud.clip.name);
		// At speed 100 the expected pitch uses 200 where the speed-based term would be, giving 1 +
		// 200/3/150 ≈ 1.444 with the clip "engine3".
		Assert.Equal(1 + 200f / 3 / 150, aud.pitch, 3);
		Play.Do("enter water tag:Player");
		// Entering water must stop the engine source.
		Assert.False(aud.isPlaying);
	}

	[Fact]
	public void TheButtonControlSpinsEveryWheelUpToItsCapWhileHeld()
	{
		Play.Level("1", "buggy");
		var wheels = Car.GetComponent<new_control>().wheels;
		Play.Do("touch 700 300 0.1");
		// After a 0.1 touch at that point on the screen, every wheel in new_control spins at 10
		// about z. After a 1-long touch it spins at 30, the cap.
		Assert.All(wheels, w => Assert.Equal(10, w.angularVelocity.z, 3));
		Play.Do("touch 700 300 1");
		Assert.All(wheels, w => Assert.Equal(30, w.angularVelocity.z, 3));
		foreach (var w in wheels) w.angularVelocity = Vector3.zero;
		Play.Do("wait 0.5");
		// Once zeroed, the wheels stay at rest for 0.5 while nothing touches the screen.
		Assert.All(wheels, w => Assert.Equal(0, w.angularVelocity.z));
	}

	[Fact]
	public void TheSmallCarsEngineRevsWhileTheScreenIsTouched()
	{
		Play.Level("1");
		var aud = Car.GetComponent<AudioSource>();
		Input.Press(new Vector2(700, 300), 5);
		Play.Do("wait 0.04");
		// The car's own AudioSource plays at pitch 1.6 while pressed and drops back to 1 once the
		// press is over.
		Assert.Equal(1.6f, aud.pitch);
		Play.Do("wait 0.2");
		Assert.Equal(1, aud.pitch);
	}

	[Fact]
	public void AHitAddsAQuarterOfItsSpeedOncePerFifthOfASecondWithItsSound()
	{
		Play.Level("1");
		var aud = Car.GetComponent<AudioSource>();
		Play.Do("hit tag:Player 42");
		// A hit of 42 adds 10 damage: a quarter is 10.5, so the result is cut to a whole number.
		Assert.Equal(10, Control.damage);
		Assert.StartsWith("big_hit", aud.played.Last().name);
		Play.Do("hit tag:Player 20");
		// A second hit at once adds nothing; after 0.2 a hit of 20 adds 5, making 15.
		Assert.Equal(10, Control.damage);
		Play.Do("wait 0.2", "hit tag:Player 20");
		Assert.Equal(15, Control.damage);
		// Only one clip with "hit" in its name has played so far, so the hit that added the 5
		// damage played no sound.
		Assert.Single(aud.played, c => c.name.Contains("hit"));
		Play.Do("wait 1", "hit tag:Player 20");
		// After a further second, a hit of 20 plays a clip starting with "small_hit", where 42
		// gave "big_hit".
		Assert.StartsWith("small_hit", aud.played.Last().name);
	}

	[Fact]
	public void GlassBreaksOnTheBodyAboveTwentyOrAnywhereAboveThirtyFive()
	{
		Play.Level("1");
		Play.Do("hit tag:Player 25 MeshCar/kapot");
		// A 25 hit on "kapot" leaves the glass in place.
		Assert.True(Play.Find("tag:Player/MeshCar/glass"));
		Play.Do("wait 0.2", "hit tag:Player 25 MeshCar/body");
		// The same force on "body" removes the glass, puts "glass_debris(Clone)" at the scene root
		// and plays "glass".
		Assert.Null(Car.transform.Find("MeshCar/glass"));
		Assert.Contains(Engine.Roots(), g => g.name == "glass_debris(Clone)");
		Assert.Equal("glass", Car.GetComponent<AudioSource>().played.Last().name);

		Play.Level("1");
		Play.Do("hit tag:Player 36 MeshCar/bogaj");
		// On a fresh level a 36 hit on "bogaj" also breaks the glass.
		Assert.Null(Car.transform.Find("MeshCar/glass"));
	}

	[Fact]
	public void APartHitHarderThanItsForceComesLooseAndDamagesTheCar()
	{
		Play.Level("1");
		Play.Do("hit tag:Player 30 MeshCar/bamper");
		Assert.NotNull(Car.transform.Find("MeshCar/bamper"));
		// A 30 hit leaves the bumper on and adds 7 damage, since 30/4 is 7.5 cut to 7.
		Assert.Equal(7, Control.damage);
		Play.Do("wait 0.2", "hit tag:Player 31 MeshCar/bamper");
		var part = Engine.Roots().Single(g => g.name == "bamper");
		Assert.NotNull(part.GetComponent<Rigidbody>());
		// A 31 hit frees the bumper as a root object with its own Rigidbody, adding 7 for the hit
		// (31/4 cut to 7) and 10 more, 24 in all.
		Assert.Equal(7 + 7 + 10, Control.damage);

		Play.Level("1");
		// After NewForce with 2, a 50 hit leaves the bumper on, but a 61 hit frees it.
		Play.Find("tag:Player/MeshCar/bamper").SendMessage("NewForce", 2f);
		Play.Do("hit tag:Player 50 MeshCar/bamper");
		Assert.NotNull(Car.transform.Find("MeshCar/bamper"));
		Play.Do("wait 0.2", "hit tag:Player 61 MeshCar/bamper");
		Assert.Null(Car.transform.Find("MeshCar/bamper"));
	}

	/// <summary>
	/// Four door names plus "kapot" and "bogaj", used for every car whose case passes null.
	/// </summary>
	static readonly string[] FourDoors = { "fdoor_right", "rdoor_right", "fdoor_left", "rdoor_left", "kapot", "bogaj" };

	[Theory]
	[InlineData("oka", new[] { "fdoor_right", "fdoor_left", "kapot", "bogaj" })]
	[InlineData("bux", new[] { "left_door", "right_door", "zad_left_door", "zad_right_door" })]
	[InlineData("pirojok", new[] { "left_door", "right_door", "zad_left_door", "zad_right_door", "kapot" })]
	[InlineData("niva", new[] { "left_door", "right_door", "kapot", "bogaj" })]
	[InlineData("escalade", null)]
	[InlineData("gazz", null)]
	[InlineData("jiga", null)]
	[InlineData("hilux", null)]
	[InlineData("priora", null)]
	[InlineData("landrov", null)]
	[InlineData("nitro", null)]
	[InlineData("ram", null)]
	public void AHitDentsThePartWithinMaxDeformSpringsBackAndFreesEachHingedPartOnce(string car, string[] parts)
	{
		parts ??= FourDoors;
		Play.Level("1", car);
		// The car must carry exactly one MonoBehaviour whose type name starts with "deform". Its
		// public fields are set by reflection, so the test works for every car's own deform class.
		var deform = Car.GetComponentsInChildren<MonoBehaviour>().Single(c => c.GetType().Name.StartsWith("deform"));
		deform.GetType().GetField("maxDeform").SetValue(deform, 0.2f);
		deform.GetType().GetField("bounceBackSpeed").SetValue(deform, 5f);
		var body = Car.transform.Find("MeshCar/body");
		var rest = body.GetComponent<MeshFilter>().sharedMesh.vertices;
		Play.Do("hit tag:Player 0.5 MeshCar/body");
		// A 0.5 contact leaves every vertex exactly where it was.
		Assert.Equal(rest, body.GetComponent<MeshFilter>().sharedMesh.vertices);
		Play.Do("hit tag:Player 30 MeshCar/body", "hit tag:Player 30 MeshCar/body");
		// The largest distance any body vertex has moved from its rest position.
		float Dent() => rest.Zip(body.GetComponent<MeshFilter>().sharedMesh.vertices, (a, b) => (a - b).magnitude).Max();
		// Two 30 hits must dent by at least 0.01 but no further than maxDeform 0.2; the extra
		// 0.0001 allows for float rounding.
		Assert.InRange(Dent(), 0.01f, 0.2001f);
		// Neither a weak contact nor a hit on another part keeps the dent.
		Play.Do("hit tag:Player 0.5 MeshCar/body", "hit tag:Player 30 MeshCar/bamper", "wait 2");
		Assert.True(Dent() < 0.01f);

		foreach (var name in parts)
		{
			var part = Car.transform.Find("MeshCar/" + name);
			Play.Do($"hit tag:Player 30 MeshCar/{name}");
			// A 30 hit on a hinged part frees it from the car. It ends up held by a HingeJoint to
			// the car's Rigidbody, with limits on, a breakForce of 5000 and its own Rigidbody.
			Assert.Null(part.parent);
			var hinge = part.GetComponent<HingeJoint>();
			Assert.Same(Car.GetComponent<Rigidbody>(), hinge.connectedBody);
			Assert.True(hinge.useLimits);
			Assert.Equal(5000, hinge.breakForce);
			Assert.NotNull(part.GetComponent<Rigidbody>());
		}
		Play.Do("hit tag:Player 50 MeshCar/body");
		// A later 50 hit on the body must not add a second hinge: each freed part still has
		// exactly one HingeJoint.
		Assert.All(parts, name => Assert.Single(Engine.Roots().Single(g => g.name == name).GetComponentsInChildren<HingeJoint>()));
	}

	[Fact]
	public void ACarBuiltWithoutLooseDoorsTakesAFastHitWhole()
	{
		Play.Level("1");
		var oka = Play.Get<main_logic>("GUI").cars.First(c => c.name == "oka");
		// Changes the "oka" entry in main_logic's cars list before it is instantiated, so the new
		// car starts with enable_parts off.
		oka.GetComponent<deform2doors>().enable_parts = false;
		UnityEngine.Object.Destroy(Car);
		UnityEngine.Object.Instantiate(oka);
		// The 0.02 wait lets the Destroy take effect at the end of the frame and the new car start
		// before the hit.
		Play.Do("wait 0.02", "hit tag:Player 41 MeshCar/body");
		Assert.DoesNotContain(Engine.Log, l => l.Contains("Exception"));
		// A 41 hit leaves the front right door under the car's root.
		Assert.Same(Car.transform, Car.transform.Find("MeshCar/fdoor_right").root);
	}

	[Theory]
	[InlineData("oka", new[] { "fdoor_right", "fdoor_left" })]
	[InlineData("bux", new[] { "left_door", "right_door" })]
	[InlineData("pirojok", new[] { "left_door", "right_door" })]
	[InlineData("niva", new[] { "left_door", "right_door" })]
	[InlineData("escalade", new[] { "fdoor_right", "rdoor_right", "fdoor_left", "rdoor_left" })]
	[InlineData("gazz", new[] { "fdoor_right", "rdoor_right", "fdoor_left", "rdoor_left" })]
	[InlineData("jiga", new[] { "fdoor_right", "rdoor_right", "fdoor_left", "rdoor_left" })]
	[InlineData("hilux", new[] { "fdoor_right", "rdoor_right", "fdoor_left", "rdoor_left" })]
	[InlineData("landrov", new[] { "fdoor_right", "rdoor_right", "fdoor_left", "rdoor_left" })]
	[InlineData("nitro", new[] { "fdoor_right", "rdoor_right", "fdoor_left", "rdoor_left" })]
	[InlineData("ram", new[] { "fdoor_right", "rdoor_right", "fdoor_left", "rdoor_left" })]
	[InlineData("priora", new string[0])]
	public void AHitAboveFortyAnywhereFreesTheDoorsOnTheModelsThatSaySo(string car, string[] doors)
	{
		Play.Level("1", car);
		Play.Do("hit tag:Player 40 MeshCar/body");
		// A 40 hit on the body frees no part.
		Assert.DoesNotContain(Engine.Roots(), g => g.GetComponent<HingeJoint>() != null);
		Play.Do("wait 0.2", "hit tag:Player 41 MeshCar/body");
		// A 41 hit frees exactly the listed doors as hinged roots; both lists are sorted, so their
		// order does not matter.
		Assert.Equal(doors.OrderBy(d => d), Engine.Roots().Where(g => g.GetComponent<HingeJoint>()).Select(g => g.name).OrderBy(d => d));
	}
}
