// Stand-in for the Unity engine's static services (Application, Time, Input, Screen,
// PlayerPrefs, Debug, GUI, WWW, RenderSettings) and their enums: only the members the game's
// scripts call. There is no touch screen: the host feeds touches and keys through Input.Press
// and Input.Key.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum TouchPhase { Began, Stationary, Ended, Canceled }
	public enum KeyCode { Space = 32 }
	public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Italian = 21, Portuguese = 28, Russian = 30, Spanish = 34, Unknown = 42 }

	public static class Application
	{
		public static int loadedLevel => Engine.level;
		public static string loadedLevelName => Engine.Scenes.Length > Engine.level ? Engine.Scenes[Engine.level] : "";
		/// <summary>A player build, never the editor.</summary>
		public static bool isEditor => false;
		public static SystemLanguage systemLanguage => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName switch
		{
			"en" => SystemLanguage.English, "ru" => SystemLanguage.Russian, "it" => SystemLanguage.Italian, "fr" => SystemLanguage.French,
			"es" => SystemLanguage.Spanish, "de" => SystemLanguage.German, "zh" => SystemLanguage.Chinese, "pt" => SystemLanguage.Portuguese,
			_ => SystemLanguage.Unknown
		};
		/// <summary>The scene is replaced at the end of the frame.</summary>
		public static void LoadLevel(int index) => Engine.LoadLater(index);
		public static void LoadLevel(string name) => Engine.LoadLater(Array.IndexOf(Engine.Scenes, name));
		/// <summary>No browser here: the address goes to the log.</summary>
		public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
		/// <summary>Writes a blank placeholder image under the given name.</summary>
		public static void CaptureScreenshot(string file) => File.WriteAllBytes(file, Convert.FromBase64String(
			"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg=="));
	}

	public static class Time
	{
		public static float deltaTime => Engine.Step;
		public static float fixedDeltaTime => Engine.Step;
		public static float timeScale = 1;
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		sealed class Finger { public int id; public Vector2 at; public int from, to; }
		static readonly List<Finger> fingers = new List<Finger>();
		static readonly List<KeyCode> keys = new List<KeyCode>();
		static List<Touch> now = new List<Touch>();
		static List<KeyCode> keysNow = new List<KeyCode>();

		internal static void Clear() { fingers.Clear(); keys.Clear(); now.Clear(); keysNow.Clear(); }

		/// <summary>A finger down at a screen point on the next frame, lifted after that many
		/// frames (its last frame reports Ended). A lifted finger's id is free for the next
		/// touch.</summary>
		public static void Press(Vector2 at, int frames)
		{
			int id = Enumerable.Range(0, 10).First(i => fingers.All(f => f.id != i || f.to <= Engine.frame));
			fingers.Add(new Finger { id = id, at = at, from = Engine.frame + 1, to = Engine.frame + 1 + Math.Max(1, frames) });
		}
		/// <summary>A key pressed on the next frame.</summary>
		public static void Key(KeyCode k) => keys.Add(k);

		internal static void NextFrame(int frame)
		{
			fingers.RemoveAll(f => f.to < frame);
			now = fingers.Where(f => f.from <= frame).OrderBy(f => f.id).Select(f => new Touch
			{
				fingerId = f.id, position = f.at,
				phase = f.from == frame ? TouchPhase.Began : f.to == frame ? TouchPhase.Ended : TouchPhase.Stationary
			}).ToList();
			keysNow = keys.ToList();
			keys.Clear();
		}

		public static Touch[] touches => now.ToArray();
		public static int touchCount => now.Count;
		public static Touch GetTouch(int index) => now[index];
		/// <summary>The first touch drives mouse button 0, as on a phone.</summary>
		public static bool GetMouseButton(int button) => button == 0 && now.Count > 0;
		public static bool GetMouseButtonDown(int button) => button == 0 && now.Count > 0 && now[0].phase == TouchPhase.Began;
		public static bool GetMouseButtonUp(int button) => button == 0 && now.Count > 0 && now[0].phase == TouchPhase.Ended;
		public static Vector3 mousePosition => now.Count > 0 ? (Vector3)now[0].position : Vector3.zero;
		public static bool GetKeyDown(KeyCode key) => keysNow.Contains(key);
	}

	/// <summary>Saved values in one file, like a device's; no file is a fresh install.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values = new Dictionary<string, string>();
		static string path;

		internal static void Open(string file)
		{
			path = file;
			values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
		}
		static void Set(string key, string typed)
		{
			values[key] = typed;
			if (path != null) File.WriteAllText(path, JsonSerializer.Serialize(values));
		}
		static string Get(string key, char type) => values.TryGetValue(key, out var v) && v[0] == type ? v.Substring(2) : null;

		public static void SetInt(string key, int value) => Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture));
		public static int GetInt(string key) => Get(key, 'i') is string v ? int.Parse(v, CultureInfo.InvariantCulture) : 0;
		public static void SetString(string key, string value) => Set(key, "s:" + value);
		public static string GetString(string key) => Get(key, 's') ?? "";
		public static bool HasKey(string key) => values.ContainsKey(key);
		/// <summary>The stored value as text, whatever its type, or null.</summary>
		public static string Show(string key) => values.TryGetValue(key, out var v) ? v.Substring(2) : null;
	}

	public static class Debug
	{
		public static void Log(object message) => Write(message?.ToString() ?? "Null");
		public static void LogError(object message) => Write("Error: " + message);
		static void Write(string line)
		{
			Engine.Log.Add(line);
			Console.Error.WriteLine(line);
		}
	}

	public static class GUI
	{
		/// <summary>True in the frame the mouse goes down inside the rect, measured from the top.</summary>
		public static bool Button(Rect r, string text)
		{
			var p = Input.mousePosition;
			return Input.GetMouseButtonDown(0) && r.Contains(new Vector2(p.x, Screen.height - p.y));
		}
	}

	public static class WWW
	{
		public static string EscapeURL(string s) => System.Net.WebUtility.UrlEncode(s);
	}

	public static class RenderSettings
	{
		public static Material skybox;
		public static Color ambientLight;
		public static float ambientIntensity;
		public static bool fog;
		public static Color fogColor;
		public static float fogStartDistance, fogEndDistance;
	}
}
