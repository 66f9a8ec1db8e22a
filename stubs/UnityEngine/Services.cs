// Stand-in for Unity's engine (UnityEngine): time, screen, keyboard, saved prefs, logging,
// application, camera and 2D triggers. The host (the start or a test) presses keys and quits.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static int frameCount { get { return Engine.iFrame; } }
		public static float deltaTime { get { return Engine.fFrameTime; } }
	}

	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public enum KeyCode
	{
		None = 0,
		Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		LeftControl = 306,
		LeftAlt = 308,
	}

	public static class Input
	{
		static HashSet<KeyCode> setDown = new HashSet<KeyCode>();
		static HashSet<KeyCode> setNextFrame = new HashSet<KeyCode>();

		public static bool GetKeyDown(KeyCode key) { return setDown.Contains(key); }
		public static bool GetKey(KeyCode key) { return setDown.Contains(key); }

		/// <summary>Host: the key is down during the next frame.</summary>
		public static void PressKey(KeyCode key) { setNextFrame.Add(key); }

		internal static void NextFrame()
		{
			setDown = setNextFrame;
			setNextFrame = new HashSet<KeyCode>();
		}

		internal static void Reset()
		{
			setDown.Clear();
			setNextFrame.Clear();
		}
	}

	/// <summary>Written through to the JSON file named by PLAYERPREFS_FILE (default playerprefs.json).</summary>
	public static class PlayerPrefs
	{
		class Data
		{
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
		}

		static Data data = new Data();
		static string strPath;

		internal static void Load()
		{
			strPath = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
			if (string.IsNullOrEmpty(strPath))
			{
				strPath = "playerprefs.json";
			}
			data = File.Exists(strPath) ? JsonSerializer.Deserialize<Data>(File.ReadAllText(strPath)) : new Data();
		}

		static void Save()
		{
			File.WriteAllText(strPath, JsonSerializer.Serialize(data));
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return data.Ints.TryGetValue(key, out int value) ? value : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return data.Strings.TryGetValue(key, out string value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			data.Ints[key] = value;
			Save();
		}

		public static void SetString(string key, string value)
		{
			data.Strings[key] = value;
			Save();
		}

		public static void DeleteAll()
		{
			data = new Data();
			Save();
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }

		/// <summary>Nothing is drawn here.</summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
	}

	public static class Application
	{
		/// <summary>Host: set by Quit; the start's loop ends on it.</summary>
		public static bool quitRequested { get; internal set; }

		public static void Quit() { quitRequested = true; }
	}

	public class Camera : Behaviour
	{
		public Color backgroundColor;
		public float orthographicSize;

		/// <summary>The live camera whose object is tagged MainCamera.</summary>
		public static Camera main { get { return Engine.FindMainCamera(); } }
	}

	public class Collider2D : Behaviour
	{
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
	}

	/// <summary>The layer matrix, Unity's project setting; the start sets it.</summary>
	public static class Physics2D
	{
		static readonly bool[,] aIgnore = new bool[32, 32];

		public static void IgnoreLayerCollision(int iLayer1, int iLayer2, bool bIgnore = true)
		{
			aIgnore[iLayer1, iLayer2] = bIgnore;
			aIgnore[iLayer2, iLayer1] = bIgnore;
		}

		public static bool GetIgnoreLayerCollision(int iLayer1, int iLayer2) { return aIgnore[iLayer1, iLayer2]; }

		internal static void Reset() { Array.Clear(aIgnore); }
	}
}
