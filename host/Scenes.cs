/*
 * Builds the object tree of every scene through Build's helpers whenever the engine asks for a
 * scene by name, and Load picks init, menu or a level from that name. The menu and the levels
 * share CommonGui, Window and Services, so the same paths under GUI exist in both, and the scripts
 * there find their objects by these names, tags and components. Level sets main_logic's flags from
 * the scene name, then adds either the endless road or the fixed course of zones, triggers and
 * props. Cars lists every car once; the menu and Level both build their arrays from it, and Car
 * shapes each car's body parts by its deform class.
 */
using System;
using System.Linq;
using UnityEngine;
using static Host.Build;

namespace Host
{
	/// <summary>Builds each scene of the game with the objects its scripts find by tag, path and
	/// component. Art and sound are placeholders with names.</summary>
	public static class Scenes
	{
		/// <summary>Build order: 0 init, 1 menu, 2..21 bridge levels, 22..41 desert levels, 42 endless.</summary>
		public static readonly string[] Order = new[] { "init", "menu" }
			.Concat(Enumerable.Range(1, 20).Select(i => i.ToString()))
			.Concat(Enumerable.Range(1, 20).Select(i => "desert" + i))
			.Append("endless").ToArray();

		/// <summary>Every car the menu knows, with the deformation class of its model.</summary>
		public static readonly (string name, Type deform)[] Cars =
		{
			("oka", typeof(deform2doors)), ("mini", typeof(deform2doors)), ("jiga", typeof(deformGija)), ("gorb", typeof(deform2doors)),
			("gazz", typeof(deformGaz)), ("ice", typeof(deform2doors)), ("priora", typeof(deformLada)), ("bux", typeof(deformBux)),
			("rasta", typeof(deform2doors)), ("patrik", typeof(deform2doors)), ("ram", typeof(deformRam)), ("pirojok", typeof(deformPirojok)),
			("niva", typeof(deformniva)), ("buggy", typeof(deform2doors)), ("hilux", typeof(deformHilux)), ("landrov", typeof(deformLand)),
			("escalade", typeof(deformEscalade)), ("nitro", typeof(deformNitro)),
		};

		public static void Load(string scene)
		{
			NewScene();
			// Any name other than init and menu is built as a level, even one that is not in
			// Order.
			if (scene == "init") Init();
			else if (scene == "menu") Menu();
			else Level(scene);
		}

		static void Init()
		{
			Add<initload>(Obj("init"));
			var music = Obj("music", tag: "music");
			Add<AudioSource>(music);
			Add<music_changer>(music, m => m.music = Clips("music", 3));
		}

		/// <summary>
		/// Both the menu and every level call this, so each scene has one object tagged ads and one
		/// tagged billing.
		/// </summary>
		static void Services()
		{
			Add<AdsStandIn>(Obj("ads", tag: "ads"));
			Add<BillingStandIn>(Obj("billing", tag: "billing"));
		}

		/// <summary>What the menu and the levels both find under their GUI root: the black overlay,
		/// the no-money window and the reward window.</summary>
		static void CommonGui(GameObject gui)
		{
			Add<GUITexture>(Obj("black_splash", gui), t => { t.pixelInset = new Rect(0, 0, Screen.width, Screen.height); t.color = new Color(0, 0, 0, 1); });
			Text(Window(gui, "no_money_message", "ok", "get").transform.Find("get").gameObject);
			Window(gui, "revarded_money_message", "ok");
		}

		/// <summary>
		/// Gives the window a text and one button per name, and returns it so callers can add more
		/// children.
		/// </summary>
		static GameObject Window(GameObject gui, string name, params string[] buttons)
		{
			var w = Obj(name, gui, false);
			Text(w);
			foreach (var b in buttons) Button(w, b);
			return w;
		}

		static void Menu()
		{
			var gui = Obj("GUI", tag: "GUI");
			Add<mainmenu>(gui, m =>
			{
				m.unityAds = true;
				m.button_sound = Clip("button");
				m.spend_money_sound = Clip("spend_money");
				m.music_off_texture = Tex("music_off");
				m.coins_textures = Enumerable.Range(0, 7).Select(i => Tex("coins" + i)).ToArray();
				// The menu only gets bare prefabs named after the cars, while the levels build
				// full cars from the same list.
				m.cars = Cars.Select(c => Prefab(c.name)).ToArray();
			});
			Add<AudioSource>(gui);
			Add<fb>(gui);
			Button(gui, "music").GetComponent<GUITexture>().texture = Tex("music_on");
			CommonGui(gui);
			Text(Correct(Button(gui, "play_button"), false, true));
			var type = Obj("game_tupe", gui, false);
			Button(type, "levels"); Button(type, "endless");
			var episodes = Obj("episodes", gui, false);
			Button(episodes, "episod_bridge");
			Icon(Button(episodes, "episod_city"), "lock");
			foreach (var root in new[] { "levels", "levels_desert" })
			{
				var levels = Obj(root, gui, false);
				for (int i = 1; i <= 20; i++)
				{
					var b = Button(levels, i.ToString());
					Text(b, "num", false); Icon(b, "coins"); Icon(b, "lock", false);
				}
			}
			Window(gui, "updates", "ok");
			foreach (var c in new[] { "red", "blue", "blue_white", "green", "green_white", "yelow", "purple", "black" }) Button(gui, "color_button_" + c, false);
			var changer = Obj("car_changer", gui);
			var money = Obj("money_box", changer);
			Text(money, "coins"); Button(money, "pluse");
			Button(changer, "arrov_left"); Button(changer, "arrov_right");
			var bay = Button(changer, "bay");
			var select = Button(changer, "select");
			Text(bay); Text(select);
			// The selected icon and the lock are made under their buttons, then moved up so
			// car_changer becomes their parent.
			Icon(select, "selected").transform.parent = changer.transform;
			var carLock = Icon(bay, "lock");
			carLock.transform.parent = changer.transform;
			Text(carLock);
			var shop = Window(gui, "add_money_message", "ok");
			foreach (var pack in new[] { "10", "50", "150", "300", "500", "1000", "3000" }) Text(Button(shop, pack));
			Window(gui, "wait_billing_message", "close");
			Button(gui, "vk_button");
			var day = Window(gui, "day_reward", "ok");
			Text(day, "text1"); Text(day, "text2"); Text(day, "days"); Text(day, "reward");
			var automat = Obj("automat", gui, false);
			var automatMoney = Obj("money_box", automat);
			Text(automatMoney, "coins"); Button(automatMoney, "pluse");
			Text(Button(automat, "back_button"));
			var win = Window(automat, "win", "ok", "coin", "car");
			Text(win, "coins");
			var worlds = Obj("endless_worlds", gui, false);
			for (int i = 1; i <= 5; i++) Icon(Button(worlds, "world" + i), "lock");

			Add<Camera>(Obj("camera", tag: "MainCamera", at: new Vector3(0, 3, -10)));
			// This root shares its name with GUI/automat. Find reaches either one by its full
			// path, and this one also carries the tag automat.
			var slot = Obj("automat", tag: "automat", at: new Vector3(-4, 7, -22));
			Add<slots>(slot, s =>
			{
				s.role_wheel = Tex("role_wheel");
				s.start_game = Clip("start_game"); s.baraban_role = Clip("baraban_role"); s.baraban_stop = Clip("baraban_stop"); s.win_sound = Clip("win");
			});
			Add<AudioSource>(slot);
			Add<Animation>(Obj("hingle", slot));
			for (int i = 1; i <= 3; i++)
				Add<Renderer>(Obj("baraban", Obj("wheel" + i, slot)), r => r.material = new Material { name = "baraban", mainTexture = Tex("normal_wheel") });
			var lights = Obj("lights", slot);
			Add<Light>(Obj("l1", lights), l => l.intensity = 1);
			Add<Light>(Obj("l2", lights), l => l.intensity = 0.5f);
			Add<slots_light>(lights);
			var playServices = Obj("play_services");
			Add<JSUseExample>(playServices); Add<PlayServicesStandIn>(playServices);
			Services();
		}

		static void Level(string scene)
		{
			// The flags follow from the name: endless only for endless, city for every desert
			// level, endeppisode for the last bridge level "20", end_level for "desert20", and
			// offer only for level "2".
			bool endless = scene == "endless", desert = scene.StartsWith("desert");
			var gui = Obj("GUI", tag: "GUI");
			Add<main_logic>(gui, m =>
			{
				m.unityAds = true;
				m.endless_level = endless;
				m.city = desert;
				m.endeppisode = scene == "20";
				m.end_level = scene == "desert20";
				m.offer = scene == "2";
				m.button_sound = Clip("button"); m.coin_colect_sound = Clip("coin"); m.spend_money_sound = Clip("spend_money");
				m.hand_textures = new[] { Tex("hand1"), Tex("hand2") };
				m.coin = Coin();
				m.cars = Cars.Select(c => Car(c.name, c.deform)).ToArray();
			});
			Add<AudioSource>(gui);
			Obj("start_pos", gui, at: new Vector3(10, 1, 0));
			var win = Obj("menu_win", gui, false);
			Text(Obj("menu_win_time", win)); Text(Obj("menu_win_topspeed", win));
			foreach (var b in new[] { "menu_win_replay", "menu_win_menu", "menu_win_continue" }) Text(Button(win, b));
			Button(win, "menu_win_double", false);
			var coins = Obj("coins", win);
			for (int i = 1; i <= 6; i++) { Correct(Button(coins, "menu_win_coin" + i), false, true); Correct(Button(coins, "menu_win_coin" + i + "x"), false, true); }
			// Only the endless scene gets the endless results panel and the kilo counter.
			if (endless)
			{
				var results = Obj("menu_win_endless", gui, false);
				Text(Obj("menu_win_kilo", results)); Text(Obj("menu_win_topspeed", results)); Text(Obj("menu_win_coin", results));
				Text(Button(results, "menu_win_replay")); Text(Button(results, "menu_win_menu"));
				Button(results, "menu_win_double", false);
				Text(Obj("kilo", gui, false));
			}
			var help = Window(gui, "double_money_message", "hand");
			Text(Button(help, "ok"));
			Text(Correct(Button(gui, "repair_button", false), false));
			Text(Correct(Button(gui, "money_box", false), false), "coins");
			CommonGui(gui);
			var rate = Window(gui, "rate_offer", "close");
			Text(Button(rate, "5stars")); Text(Button(rate, "poor"));
			var dead = Obj("menu_dead", gui, false);
			Button(dead, "menu_dead_replay"); Button(dead, "menu_dead_menu");
			Correct(Button(gui, "replay_button", false), false);
			Sized(Button(gui, "pause_button"));
			var pause = Obj("menu_pause", gui, false);
			foreach (var b in new[] { "menu_pause_menu", "menu_pause_replay", "menu_pause_play" }) Correct(Button(pause, b), true);
			Add<GUICorrectionText>(Text(Obj("timer", gui, false)).gameObject, c => { c.xp = 4.5f; c.yp = 9.3f; c.sizet = 0.5f; });

			var cam = Obj("camera", tag: "MainCamera", at: new Vector3(10, 4, -12));
			Add<Camera>(cam);
			Add<camera_control>(cam, c => c.vec = new Vector3(0, 3, -12));
			Obj("car", Obj("car_root", cam));
			Add<Renderer>(Obj("jam_ind", Obj("jam", cam, false)));
			Add<Light>(Obj("light", tag: "light"));
			// The ground box is centred at x -500 and is 4000 long, so it runs from x -2500 to
			// 1500 and covers both the start at 0 and the finish at -600. Its top lies at y 0.
			Add<BoxCollider>(Obj("ground", at: new Vector3(-500, -0.5f, 0), scale: new Vector3(4000, 1, 200)));
			Services();
			Zone("start", "start", new Vector3(0, 1, 0), z => z.start = true);
			// Endless scenes stop here with the road, and none of the fixed course below is built
			// for them.
			if (endless) { Road(); return; }

			Zone("finish", "finish", new Vector3(-600, 1, 0), z => z.finish = true);
			var splash = Prefab("water_splash");
			Add<ParticleEmitter>(splash);
			// The water zone gets no tag from Zone; it is deadly, and its script receives the
			// splash prefab.
			Zone("water", null, new Vector3(-450, 1, 40), z => { z.dead = true; z.water_splash = splash; });
			var checkpoint = Trigger("checkpoint", new Vector3(-300, 3, 0));
			Add<save_zone>(checkpoint);
			Obj("flag", checkpoint);
			Add<dirt>(Trigger("mud", new Vector3(-150, 0, 20)));
			var ring = Trigger("ring", new Vector3(-200, 2, 20));
			Obj("seg", ring); Obj("blocks", ring, false);
			Add<ring>(ring);
			var window = Trigger("window", new Vector3(-250, 2, 20));
			var effect = Obj("effect", window);
			Add<ParticleEmitter>(effect); Add<AudioSource>(effect);
			Add<crush_build_window>(window, w => { w.objs = new[] { Obj("glass", window) }; w.effect = new[] { effect.GetComponent<ParticleEmitter>() }; });
			Add<rotator>(Obj("rotator", at: new Vector3(-350, 2, 20)), r => { r.vec = 90; r.rbody = false; });
			var storm = Obj("storm");
			Add<AudioSource>(storm);
			Add<weaver>(storm, w => w.grom_a = Clip("grom"));
			var hint = Trigger("helper", new Vector3(0, 1, 20));
			Text(hint, "left"); Text(hint, "right"); Button(hint, "help_gui");
			Add<helper>(hint);
			var fps = Obj("fps");
			Add<GUIText>(fps);
			Add<NewBehaviourScript>(fps);
			Add<screen>(Obj("screen"));
		}

		/// <summary>
		/// Every trigger is a root object with a box collider marked as a trigger, scaled 4 by 4 by
		/// 4.
		/// </summary>
		static GameObject Trigger(string name, Vector3 at)
		{
			var g = Obj(name, at: at, scale: new Vector3(4, 4, 4));
			Add<BoxCollider>(g, c => c.isTrigger = true);
			return g;
		}

		/// <summary>
		/// A null tag leaves the tag as Obj set it, and set configures the zone script as start,
		/// finish or deadly.
		/// </summary>
		static void Zone(string name, string tag, Vector3 at, Action<start_finish_dead> set)
		{
			var g = Trigger(name, at);
			if (tag != null) g.tag = tag;
			Add<start_finish_dead>(g, set);
		}

		/// <summary>
		/// Each call makes a new coin prefab, so main_logic and the road generator get separate
		/// ones.
		/// </summary>
		static GameObject Coin()
		{
			var coin = Prefab("coin");
			Add<BoxCollider>(coin, c => c.isTrigger = true);
			Add<coin>(coin);
			return coin;
		}

		/// <summary>
		/// These are the eight corners of a unit cube centred on the origin, with x outermost and z
		/// innermost: (-0.5,-0.5,-0.5) comes first, (-0.5,-0.5,0.5) second and (0.5,0.5,0.5) last.
		/// The mesh has no triangles.
		/// </summary>
		static Mesh Box(string name) => new Mesh
		{
			name = name,
			vertices = new[] { -1, 1 }.SelectMany(x => new[] { -1, 1 }.SelectMany(y => new[] { -1, 1 }.Select(z => new Vector3(x, y, z) * 0.5f))).ToArray()
		};

		/// <summary>A body part: a box mesh with its collider, optionally hinged to the car.</summary>
		static GameObject Part(GameObject meshCar, string name, bool hinged, Vector3 at)
		{
			var part = Obj(name, meshCar, at: at);
			Add<MeshFilter>(part, f => f.sharedMesh = Box(name));
			Add<BoxCollider>(part);
			if (hinged)
			{
				Add<Rigidbody>(part);
				// The hinge sits at the part's local z 0.5 edge, turns about the vertical axis and
				// swings between -60 and 0 degrees.
				Add<HingeJoint>(part, h => { h.anchor = new Vector3(0, 0, 0.5f); h.axis = Vector3.up; h.limits = new JointLimits { min = -60, max = 0 }; });
			}
			return part;
		}

		/// <summary>A car prefab as main_logic spawns it.</summary>
		public static GameObject Car(string name, Type deform)
		{
			var car = Prefab(name);
			car.tag = "Player";
			Add<Rigidbody>(car, b => b.mass = 100);
			Add<AudioSource>(car);
			// Only deform2doors and deformGaz cars get hinged doors, kapot and bogaj; the other
			// classes keep these parts fixed.
			bool hinged = deform == typeof(deform2doors) || deform == typeof(deformGaz);
			bool rearDoors = deform == typeof(deformBux) || deform == typeof(deformPirojok);
			var meshCar = Obj("MeshCar", car);
			Part(meshCar, "body", false, Vector3.zero);
			// Door names follow the class. deformBux and deformPirojok get the four left_door to
			// zad_right_door, deformniva gets left_door and right_door, deform2doors gets the two
			// fdoor parts, and every other class gets four fdoor and rdoor parts.
			var doors = rearDoors ? new[] { "left_door", "right_door", "zad_left_door", "zad_right_door" } : deform == typeof(deformniva) ? new[] { "left_door", "right_door" }
				: deform == typeof(deform2doors) ? new[] { "fdoor_left", "fdoor_right" } : new[] { "fdoor_left", "fdoor_right", "rdoor_left", "rdoor_right" };
			// Doors stand at x = i - 1.5, so four doors sit at -1.5, -0.5, 0.5 and 1.5, and two
			// doors at -1.5 and -0.5, alternating between z -1 and 1.
			for (int i = 0; i < doors.Length; i++) Part(meshCar, doors[i], hinged, new Vector3(i - 1.5f, 0.5f, i % 2 == 0 ? -1 : 1));
			Part(meshCar, "kapot", hinged, new Vector3(-2, 0.8f, 0));
			Part(meshCar, "bogaj", hinged, new Vector3(2, 0.8f, 0));
			var debris = Prefab("glass_debris");
			Add<joint>(Part(meshCar, "glass", false, new Vector3(-1, 1.2f, 0)), j => { j.glass = true; j.debris = debris; j.glass_sound = Clip("glass"); });
			Add<joint>(Part(meshCar, "bamper", false, new Vector3(-2.5f, 0.3f, 0)), j => j.fors = 30);
			for (int i = 1; i <= 4; i++)
			{
				// Wheels 1 and 2 sit at x -1.5 and wheels 3 and 4 at 1.5, with even wheels at z 1
				// and odd ones at -1. Each wheel is three objects at the same point: the
				// WheelCollider, the model ending in m and the trigger ending in _ind.
				var at = new Vector3(i <= 2 ? -1.5f : 1.5f, -0.5f, i % 2 == 0 ? 1 : -1);
				Add<WheelCollider>(Obj("wheel" + i, car, at: at));
				Obj("wheel" + i + "m", car, at: at);
				Add<BoxCollider>(Obj("wheel" + i + "_ind", car, at: at), c => c.isTrigger = true);
			}
			// The buggy's new_control gets the four wheel models, each given its own Rigidbody
			// here.
			if (name == "buggy") Add<new_control>(car, c => c.wheels = Enumerable.Range(1, 4).Select(i => Add<Rigidbody>(car.transform.Find("wheel" + i + "m").gameObject)).ToArray());
			if (name == "oka") Add<oka_sound>(car);
			Obj("fari", car, false);
			Obj("center_of_mass", car, at: new Vector3(0, -0.3f, 0));
			Add<ParticleEmitter>(Obj("dust", car));
			var engine = Obj("engine", car);
			Add<AudioSource>(engine);
			Add<engine_sound>(engine, e => { e.sounds_engine = Clips("engine", 3); e.gears_ratio = new float[] { 0, 300, 600, 900 }; e.max_rpm = 800; });
			Add<car_control>(car, c => { c.small_hits = Clips("small_hit", 2); c.big_hits = Clips("big_hit", 2); c.jam_sound = Clip("jam"); c.maximum_speed = 40; });
			// The deform class is only known as a Type, so it is added through AddComponent rather
			// than Add.
			car.AddComponent(deform);
			return car;
		}

		/// <summary>The endless road: the generator, its starting piece and its piece prefabs.</summary>
		static void Road()
		{
			// Scales the piece to the given length and 40 wide. Its start and end sit at local x
			// -0.5 and 0.5, so on a 60-long piece they fall 30 units either side of its centre.
			GameObject Piece(string name, float length, bool prefab)
			{
				var p = prefab ? Prefab(name) : Obj(name);
				p.transform.localScale = new Vector3(length, 1, 40);
				Add<Renderer>(p);
				Add<BoxCollider>(p);
				Obj("start", p, at: new Vector3(-0.5f, 0.5f, 0));
				Obj("end", p, at: new Vector3(0.5f, 0.5f, 0));
				return p;
			}
			GameObject[] Props(string name) => new[] { Prefab(name) };
			// The end collider at x 200 is a dead zone.
			var end = Trigger("end_collider", new Vector3(200, 0, 0));
			Add<start_finish_dead>(end, z => z.dead = true);
			var start = Piece("road_start", 60, false);
			// The starting piece is a scene object, not a prefab. It is centred at the origin with
			// its top at y 0 and spans x -30 to 30.
			start.transform.position = new Vector3(0, -0.5f, 0);
			Add<Level_generator>(Obj("generator"), g =>
			{
				g.cur_sigment = start;
				g.coin = Coin();
				g.small_s = new[] { Piece("road_small", 40, true) };
				g.medium_s = new[] { Piece("road_medium", 80, true) };
				g.big_s = new[] { Piece("road_big", 120, true) };
				g.woods = Props("tree"); g.rocks = Props("rock"); g.grass = Props("grass");
				g.elki = Props("fir"); g.kaktus = Props("cactus"); g.big_woods = Props("big_tree");
				g.materials = Enumerable.Range(1, 5).Select(i => Mat("world" + i)).ToArray();
				g.skyes = Enumerable.Range(1, 3).Select(i => Mat("sky" + i)).ToArray();
				g.end_collider = end;
			});
		}
	}
}
