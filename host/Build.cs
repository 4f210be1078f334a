using System;
using UnityEngine;

namespace Host
{
	/// <summary>Helpers for the scene builders: objects, placeholder assets, and the GUI grid in
	/// which every GUITexture gets its own rect.</summary>
	static class Build
	{
		const int Columns = 15;
		static int cell;

		public static void NewScene() => cell = 0;

		public static GameObject Obj(string name, GameObject parent = null, bool active = true, string tag = null, Vector3? at = null, Vector3? scale = null)
		{
			var g = new GameObject(name);
			if (parent != null) g.transform.parent = parent.transform;
			if (tag != null) g.tag = tag;
			g.transform.localPosition = at ?? Vector3.zero;
			if (scale is Vector3 s) g.transform.localScale = s;
			g.SetActive(active);
			return g;
		}

		public static T Add<T>(GameObject g, Action<T> set = null) where T : Component
		{
			var c = g.AddComponent<T>();
			set?.Invoke(c);
			return c;
		}

		public static GameObject Prefab(string name) => Engine.Prefab(new GameObject(name));
		public static Texture Tex(string name) => new Texture { name = name };
		public static AudioClip Clip(string name, float length = 1) => new AudioClip { name = name, length = length };
		public static AudioClip[] Clips(string name, int count)
		{
			var clips = new AudioClip[count];
			for (int i = 0; i < count; i++) clips[i] = Clip(name + (i + 1));
			return clips;
		}
		public static Material Mat(string name) => new Material { name = name };

		/// <summary>The next free cell of the grid: 64x36 pixels, from the top row down, right
		/// of the screen's left quarter.</summary>
		static Rect NextCell()
		{
			int col = cell % Columns, row = 19 - cell / Columns;
			cell++;
			return new Rect(Screen.width / 4 + 64 * col, 36 * row, 64, 36);
		}

		/// <summary>A button or window part: a GUITexture in its own cell.</summary>
		public static GameObject Button(GameObject parent, string name, bool active = true)
		{
			var g = Obj(name, parent, active);
			Add<GUITexture>(g, t => { t.texture = Tex(name); t.pixelInset = NextCell(); });
			return g;
		}

		/// <summary>An icon lying inside its parent button's rect.</summary>
		public static GameObject Icon(GameObject parent, string name, bool active = true)
		{
			var g = Obj(name, parent, active);
			var r = parent.GetComponent<GUITexture>().pixelInset;
			Add<GUITexture>(g, t => { t.texture = Tex(name); t.pixelInset = new Rect(r.x + 8, r.y + 8, 16, 16); });
			return g;
		}

		public static GUIText Text(GameObject parent, string name = "text", bool active = true) => Add<GUIText>(Obj(name, parent, active));

		/// <summary>GUICorrection keeping the texture's rect; AnimBack hides the parent window,
		/// or the button itself. A slide-in starts one screen below and Anim brings it up.</summary>
		public static GameObject Correct(GameObject g, bool hidesParent, bool slidesIn = false)
		{
			var (xp, yp, xs, ys) = Tenths(g);
			Add<GUICorrection>(g, c =>
			{
				c.xp = xp; c.yp = yp; c.xs = xs; c.ys = ys;
				c.back_paretn = hidesParent;
				c.down_up = slidesIn;
			});
			if (slidesIn) g.transform.localPosition = new Vector3(0, -1, 0);
			return g;
		}

		/// <summary>GUICorrection_sized keeping the texture's rect.</summary>
		public static void Sized(GameObject g)
		{
			var (xp, yp, xs, ys) = Tenths(g);
			Add<GUICorrection_sized>(g, c => { c.xp = xp; c.yp = yp; c.xs = xs; c.ys = ys; });
		}

		/// <summary>The texture's rect in tenths of the screen, as the GUI scripts take it.</summary>
		static (float xp, float yp, float xs, float ys) Tenths(GameObject g)
		{
			var r = g.GetComponent<GUITexture>().pixelInset;
			float tenthX = Screen.width / 10, tenthY = Screen.height / 10;
			return (r.x / tenthX, r.y / tenthY, r.width / tenthX, r.height / tenthY);
		}
	}
}
