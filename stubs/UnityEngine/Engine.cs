// Stand-in for the Unity engine's player loop: the life cycle (Awake, OnEnable, Start, Update,
// FixedUpdate, OnGUI, OnDisable), messages, coroutines, end-of-frame destroys, Instantiate and
// scene loads. The host and the tests drive it with Frame() and Run().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float Step = 0.02f;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Object> doomed = new List<Object>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static bool building;
		static int? levelToLoad;
		static bool inEndOfFrame;

		public static int frame;
		public static double time;
		public static int level;
		/// <summary>The build order: scene names by index.</summary>
		public static string[] Scenes = new string[0];
		/// <summary>Builds the named scene's objects; set by the host.</summary>
		public static Action<string> BuildScene;
		/// <summary>Runs at each physics step, after FixedUpdate: the host's ongoing contacts.</summary>
		public static Action PhysicsStep;
		public static readonly List<string> Log = new List<string>();

		/// <summary>Drops every object, coroutine and input, and starts the clock again.</summary>
		public static void Reset(string prefsPath)
		{
			foreach (var g in objects.ToList()) Kill(g);
			objects.Clear(); coroutines.Clear(); doomed.Clear(); Log.Clear();
			frame = 0; time = 0; level = 0; levelToLoad = null; PhysicsStep = null;
			Input.Clear();
			PlayerPrefs.Open(prefsPath);
			SPFacebook.Reset();
		}

		static IEnumerable<Behaviour> Live() => objects.ToList()
			.Where(g => !g.destroyed && !g.isPrefab && g.activeInHierarchy)
			.SelectMany(g => g.components.OfType<Behaviour>().ToList())
			.Where(b => !b.destroyed && b.awoken && b.go.activeInHierarchy);

		/// <summary>One frame: input, Start, FixedUpdate, Update, coroutines, OnGUI, end of frame.</summary>
		public static void Frame()
		{
			frame++;
			time = frame * (double)Step;
			Input.NextFrame(frame);
			foreach (var b in Live().Where(b => b.enabled && !b.started).ToList())
			{
				b.started = true;
				Call(b, "Start");
			}
			// FixedUpdate runs exactly once per frame, and each frame advances time by Step. In
			// Unity, the number of fixed steps per frame depends on how long the frame took and
			// can be zero or several.
			foreach (var b in Live().Where(b => b.enabled)) Call(b, "FixedUpdate");
			PhysicsStep?.Invoke();
			foreach (var b in Live().Where(b => b.enabled)) Call(b, "Update");
			foreach (var c in coroutines.ToList())
				if (!c.done && c.yieldFrame < frame && (c.waitingFor == null || c.waitingFor is WaitForSeconds && time >= c.resumeAt - 1e-6))
					Resume(c);
			// OnGUI is called once per frame in this stub, whereas Unity calls it once per GUI
			// event, so at least twice a frame (layout and repaint).
			foreach (var b in Live().Where(b => b.enabled)) Call(b, "OnGUI");
			inEndOfFrame = true;
			foreach (var c in coroutines.ToList())
				if (!c.done && c.waitingFor is WaitForEndOfFrame) Resume(c);
			inEndOfFrame = false;
			coroutines.RemoveAll(c => c.done);
			foreach (var o in doomed.ToList()) Kill(o);
			doomed.Clear();
			if (levelToLoad is int next)
			{
				levelToLoad = null;
				Load(next);
			}
		}

		/// <summary>The scene's root objects.</summary>
		public static List<GameObject> Roots() => objects.Where(g => !g.destroyed && !g.isPrefab && g.transform.parent == null).ToList();

		public static void Run(float seconds)
		{
			for (int n = (int)Math.Round(seconds / Step); n > 0; n--) Frame();
		}

		/// <summary>Replaces the scene at once: every object not kept goes, the host builds the
		/// scene, its objects wake, then OnLevelWasLoaded(index) reaches every behaviour.</summary>
		public static void Load(int index)
		{
			foreach (var g in objects.Where(g => g.transform.parent == null && !g.kept).ToList()) Kill(g);
			level = index;
			building = true;
			try { BuildScene?.Invoke(Scenes[index]); }
			finally { building = false; }
			foreach (var g in objects.ToList()) Wake(g, false);
			foreach (var b in Live().ToList()) Call(b, "OnLevelWasLoaded", index);
		}

		internal static void LoadLater(int index)
		{
			if (index < 0 || index >= Scenes.Length) { Debug.LogError($"Level {index} is not in the build"); return; }
			levelToLoad = index;
		}

		// ---- life cycle ----

		static void Wake(GameObject g, bool children)
		{
			if (g.destroyed || g.isPrefab || !g.activeInHierarchy) return;
			foreach (var b in g.components.OfType<Behaviour>().ToList())
			{
				if (b.destroyed || !b.go.activeInHierarchy) continue;
				if (!b.awoken)
				{
					b.awoken = true;
					Call(b, "Awake");
				}
				else if (!children) continue;
				if (b.enabled && !b.destroyed && b.go.activeInHierarchy) Call(b, "OnEnable");
			}
			if (children)
				foreach (var c in g.transform.children.ToList()) Wake(c.gameObject, true);
		}

		internal static void SetActive(GameObject g, bool value)
		{
			if (g.active == value) return;
			bool was = g.activeInHierarchy;
			g.active = value;
			if (building || g.isPrefab || was == g.activeInHierarchy) return;
			if (value) Wake(g, true);
			else Disable(g);
		}

		static void Disable(GameObject g)
		{
			foreach (var b in g.components.OfType<Behaviour>())
			{
				coroutines.ForEach(c => { if (c.owner == b) c.done = true; });
				if (b.awoken && b.enabled) Call(b, "OnDisable");
			}
			foreach (var c in g.transform.children.ToList())
				if (c.gameObject.active) Disable(c.gameObject);
		}

		internal static Component AddComponent(GameObject g, Type t)
		{
			var c = (Component)Activator.CreateInstance(t);
			c.go = g;
			g.components.Add(c);
			if (c is Behaviour b && !building && !g.isPrefab && g.activeInHierarchy)
			{
				b.awoken = true;
				Call(b, "Awake");
				if (b.enabled) Call(b, "OnEnable");
			}
			return c;
		}

		internal static void Destroy(Object o)
		{
			if (o != null && !doomed.Contains(o)) doomed.Add(o);
		}

		/// <summary>
		/// Destroying never calls OnDestroy in this stub, unlike Unity, which sends it to each
		/// script of a destroyed object.
		/// </summary>
		static void Kill(Object o)
		{
			if (o is GameObject g)
			{
				if (g.destroyed) return;
				foreach (var child in g.transform.children.ToList()) Kill(child.gameObject);
				foreach (var c in g.components.ToList()) Kill(c);
				g.transform.SetParentRaw(null);
				g.destroyed = true;
				objects.Remove(g);
			}
			else if (o is Component c && !c.destroyed)
			{
				if (c is Behaviour b)
				{
					coroutines.ForEach(r => { if (r.owner == b) r.done = true; });
					if (b.awoken && b.enabled && b.go.activeInHierarchy) Call(b, "OnDisable");
				}
				c.destroyed = true;
				if (!(c is Transform)) c.go.components.Remove(c);
			}
			else if (o != null) o.destroyed = true;
		}

		internal static void Keep(Object o)
		{
			var g = o is Component c ? c.gameObject : o as GameObject;
			if (g != null) g.transform.root.gameObject.kept = true;
		}

		// ---- messages ----

		static MethodInfo Method(Type t, string name)
		{
			if (methods.TryGetValue((t, name), out var m)) return m;
			for (var k = t; k != null && m == null; k = k.BaseType)
				m = k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1)
					.OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
			return methods[(t, name)] = m;
		}

		/// <summary>Calls the method by name; one that returns IEnumerator starts as a coroutine.
		/// A method without a parameter takes a call that carries a value.</summary>
		internal static bool Call(Behaviour b, string name, object value = null)
		{
			var m = Method(b.GetType(), name);
			if (m == null) return false;
			var ps = m.GetParameters();
			object arg = value;
			if (ps.Length == 1 && (arg == null || !ps[0].ParameterType.IsInstanceOfType(arg)))
				arg = arg is IConvertible && typeof(IConvertible).IsAssignableFrom(ps[0].ParameterType) ? Convert.ChangeType(arg, ps[0].ParameterType)
					: ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null;
			object result;
			try { result = m.Invoke(b, ps.Length == 1 ? new[] { arg } : null); }
			catch (TargetInvocationException e) { Debug.LogError($"{e.InnerException.GetType().Name}: {e.InnerException.Message} in {b.GetType().Name}.{name}\n{e.InnerException.StackTrace}"); return true; }
			if (result is IEnumerator routine && b is MonoBehaviour mb) StartCoroutine(mb, routine, null);
			return true;
		}

		internal static object Invoke(MonoBehaviour b, string name, object value)
		{
			var m = Method(b.GetType(), name);
			return m?.Invoke(b, m.GetParameters().Length == 1 ? new[] { value } : null);
		}

		internal static void SendMessage(GameObject g, string name, object value, SendMessageOptions options, bool broadcast)
		{
			bool taken = false;
			void To(GameObject target)
			{
				if (target.destroyed || !target.activeInHierarchy) return;
				foreach (var b in target.components.OfType<Behaviour>().ToList())
					if (!b.destroyed) taken |= Call(b, name, value);
				if (broadcast)
					foreach (var c in target.transform.children.ToList()) To(c.gameObject);
			}
			To(g);
			if (!taken && options == SendMessageOptions.RequireReceiver)
				Debug.LogError($"SendMessage {name} has no receiver!");
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			var c = new Coroutine { owner = owner, routine = routine, method = method };
			if (routine == null) return c;
			coroutines.Add(c);
			Resume(c);
			return c;
		}

		static void Resume(Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Debug.LogError($"{e.GetType().Name}: {e.Message} in coroutine of {c.owner.GetType().Name}\n{e.StackTrace}"); more = false; }
			if (!more) { c.done = true; return; }
			c.waitingFor = c.routine.Current;
			c.yieldFrame = c.waitingFor is WaitForEndOfFrame && !inEndOfFrame ? frame - 1 : frame;
			if (c.waitingFor is WaitForSeconds w) c.resumeAt = time + w.seconds;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string method)
		{
			foreach (var c in coroutines)
				if (c.owner == owner && (method == null || c.method == method)) c.done = true;
		}

		// ---- Instantiate ----

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			var source = original is Component oc ? oc.gameObject : (GameObject)original;
			var map = new Dictionary<Object, Object>();
			var copies = new List<(Component from, Component to)>();
			var copy = CloneTree(source, map, copies);
			copy.name = source.name + "(Clone)";
			copy.transform.SetParentRaw(null);
			copy.transform.localPosition = position ?? source.transform.position;
			copy.transform.localRotation = rotation ?? source.transform.rotation;
			foreach (var (from, to) in copies) CopyFields(from, to, map);
			Wake(copy, true);
			return original is Component ? map[original] : copy;
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<(Component, Component)> copies)
		{
			var g = new GameObject(src.name) { tag = src.tag, active = src.active };
			map[src] = g;
			map[src.transform] = g.transform;
			g.transform.localPosition = src.transform.localPosition;
			g.transform.localRotation = src.transform.localRotation;
			g.transform.localScale = src.transform.localScale;
			foreach (var c in src.components.Where(c => !(c is Transform)))
			{
				var to = (Component)Activator.CreateInstance(c.GetType());
				to.go = g;
				g.components.Add(to);
				map[c] = to;
				copies.Add((c, to));
			}
			foreach (var child in src.transform.children)
				CloneTree(child.gameObject, map, copies).transform.SetParentRaw(g.transform);
			return g;
		}

		/// <summary>Copies what the engine would serialize: every field of the engine's own
		/// components, the public fields of scripts. References into the copied hierarchy point
		/// at the copy.</summary>
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
#pragma warning disable SYSLIB0050 // the engine's own rule for what an instance copies
					if (f.IsInitOnly || f.IsNotSerialized) continue;
#pragma warning restore SYSLIB0050
					// Only the public fields of scripts are copied. Unity also copies private
					// fields marked SerializeField, and it does not copy fields of types it cannot
					// serialize, such as a Dictionary, which this stub copies by reference.
					if (t.Assembly != typeof(Engine).Assembly && !f.IsPublic) continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			if (v is Array a)
			{
				var r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(Remap(a.GetValue(i), map), i);
				return r;
			}
			return v;
		}

		/// <summary>Makes a hierarchy a template outside the scene, the way a prefab is.</summary>
		public static GameObject Prefab(GameObject g)
		{
			g.prefab = true;
			return g;
		}
	}
}
