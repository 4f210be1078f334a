/*
 * Reads commands line by line from standard input and plays them against the engine. Start resets
 * the engine with a prefs file, hands scene building to Scenes, installs a physics step that
 * resends every ongoing contact, and loads scene 0. Run splits each line into words and passes
 * them to Command, which finds objects through Find, acts on them and then usually advances one
 * frame. tap, touch and wait run their own frames instead, while show and prefs return a text
 * reply. The contacts list carries ongoing collisions between commands: stay adds to it, and move
 * empties it for the moved object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Host
{
	/// <summary>The start: does the engine's part. It loads scene 0, runs frames and feeds a
	/// player's touches and the physics contacts from typed commands.</summary>
	public static class Game
	{
		/// <summary>Collision contacts that go on, sent at every physics step.</summary>
		static readonly List<(GameObject target, Collision contact)> contacts = new List<(GameObject, Collision)>();

		public static void Main()
		{
			// Without PLAYERPREFS_FILE, the saved values come from playerprefs.json in the working
			// directory.
			Start(Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.json");
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				var reply = Run(line);
				// An empty reply prints nothing, so the output holds only show, prefs and error
				// lines.
				if (reply != "") Console.WriteLine(reply);
			}
		}

		/// <summary>Loads scene 0 with the saved values in that file.</summary>
		public static void Start(string prefsPath)
		{
			Engine.Reset(prefsPath);
			contacts.Clear();
			Engine.Scenes = Scenes.Order;
			Engine.BuildScene = Scenes.Load;
			Engine.PhysicsStep = () =>
			{
				// The loop walks a copy of the list, so a receiver that changes contacts during
				// the message does not break it.
				foreach (var (target, contact) in contacts.ToList())
					if (target) target.SendMessage("OnCollisionStay", contact, SendMessageOptions.DontRequireReceiver);
			};
			Engine.Load(0);
		}

		/// <summary>Runs one command; the reply is what the command shows, or an error line.</summary>
		public static string Run(string line)
		{
			var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) return "";
			try
			{
				return Command(words[0], words.Skip(1).ToArray());
			}
			catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
			{
				return "error: " + e.Message;
			}
		}

		static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

		static string Command(string verb, string[] args)
		{
			switch (verb)
			{
				case "tap":
				{
					var t = Find(args[0]).GetComponent<GUITexture>() ?? throw new ArgumentException(args[0] + " is not a GUITexture");
					var r = t.pixelInset;
					var at = t.transform.position;
					// Presses the centre of the texture in pixels: the transform position counts
					// in screen fractions, then the inset's offset and half its size are added.
					// With x 0.5 on an 800-pixel screen and an inset of x -50, width 100, this
					// gives 400 - 50 + 50 = 400.
					Input.Press(new Vector2(at.x * Screen.width + r.x + r.width / 2, at.y * Screen.height + r.y + r.height / 2), 1);
					Engine.Run(2 * Engine.Step);
					return "";
				}
				case "touch":
				{
					// The duration in seconds becomes whole frames, at least one. For example, 0.1
					// s gives 0.1 / 0.02 = 5 frames, and one more frame runs after the press.
					int frames = Math.Max(1, (int)Math.Round(Number(args[2]) / Engine.Step));
					Input.Press(new Vector2(Number(args[0]), Number(args[1])), frames);
					Engine.Run((frames + 1) * Engine.Step);
					return "";
				}
				case "key":
					Input.Key(Enum.Parse<KeyCode>(args[0], true));
					break;
				case "wait":
					Engine.Run(Number(args[0]));
					return "";
				case "enter":
				case "exit":
					Find(args[0]).SendMessage(verb == "enter" ? "OnTriggerEnter" : "OnTriggerExit", Collider(Find(args[1])), SendMessageOptions.DontRequireReceiver);
					break;
				case "hit":
				{
					var g = Find(args[0]);
					// An optional third word names a child part. The hit goes to the object
					// holding the collider's Rigidbody when there is one, otherwise to the
					// collider's own object.
					var part = args.Length > 2 ? g.transform.Find(args[2])?.gameObject ?? throw new ArgumentException("no part " + args[2]) : g;
					var c = Collider(part);
					var hit = new Collision
					{
						relativeVelocity = new Vector3(Number(args[1]), 0, 0),
						contacts = new[] { new ContactPoint { point = c.transform.position, thisCollider = c } }
					};
					var body = c.attachedRigidbody;
					(body != null ? body.gameObject : c.gameObject).SendMessage("OnCollisionEnter", hit, SendMessageOptions.DontRequireReceiver);
					break;
				}
				case "stay":
				{
					var g = Find(args[0]);
					contacts.Add((g, new Collision { contacts = new[] { new ContactPoint { point = g.transform.position, thisCollider = Collider(g) } } }));
					break;
				}
				case "move":
				{
					var g = Find(args[0]);
					g.transform.position = new Vector3(Number(args[1]), Number(args[2]), Number(args[3]));
					// Moving ends every ongoing contact of that object, each with the Collision it
					// was stored with.
					foreach (var c in contacts.Where(c => c.target == g).ToList())
					{
						contacts.Remove(c);
						g.SendMessage("OnCollisionExit", c.contact, SendMessageOptions.DontRequireReceiver);
					}
					break;
				}
				case "speed":
				{
					var body = Find(args[0]).GetComponent<Rigidbody>() ?? throw new ArgumentException(args[0] + " has no Rigidbody");
					body.velocity = new Vector3(Number(args[1]), Number(args[2]), Number(args[3]));
					break;
				}
				case "show":
					return Show(args[0], Find(args[0]));
				case "prefs":
					return $"{args[0]}: {PlayerPrefs.Show(args[0]) ?? "(none)"}";
				case "load":
					if (Array.IndexOf(Engine.Scenes, args[0]) < 0) throw new ArgumentException("no scene " + args[0]);
					Application.LoadLevel(args[0]);
					break;
				default:
					throw new ArgumentException("unknown command " + verb);
			}
			// Commands that leave the switch by break run exactly one frame after acting.
			Engine.Frame();
			return "";
		}

		static Collider Collider(GameObject g) =>
			g.GetComponent<Collider>() ?? g.GetComponentsInChildren<Collider>().FirstOrDefault() ?? throw new ArgumentException(g.name + " has no collider");

		/// <summary>A name path from a scene root; a first part "tag:T" is the object with that tag.</summary>
		public static GameObject Find(string path)
		{
			var parts = path.Split('/', 2);
			var root = parts[0].StartsWith("tag:") ? GameObject.FindGameObjectWithTag(parts[0].Substring(4))
				: Engine.Roots().Where(g => g.name == parts[0]).OrderBy(g => g.activeSelf ? 0 : 1).FirstOrDefault();
			var t = root == null ? null : parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
			return t == null ? throw new ArgumentException("no object at " + path) : t.gameObject;
		}

		static string Show(string path, GameObject g)
		{
			var s = $"{path}: {(g.activeInHierarchy ? "active" : "inactive")}";
			if (g.GetComponent<GUIText>() is GUIText text) s += $", text \"{text.text.Replace(Environment.NewLine, "\\n")}\"";
			if (g.GetComponent<GUITexture>() is GUITexture tex) s += $", texture {(tex.texture == null ? "none" : tex.texture.name)}, alpha {tex.color.a.ToString("0.00", CultureInfo.InvariantCulture)}";
			return s + $", position {g.transform.position}";
		}
	}
}
