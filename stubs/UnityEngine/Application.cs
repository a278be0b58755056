// Stand-in for the game engine's application services: paths, quitting, opening addresses,
// network reachability, saved preferences, logging, input and scene loading. The host program
// sets the input for the next frame through the Engine* members; settings come from environment
// variables (GAME_DATA_DIR, GAME_ASSETS_DIR, GAME_NETWORK).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		/// <summary>GAME_DATA_DIR, default ./gamedata; created when missing.</summary>
		public static string persistentDataPath
		{
			get
			{
				string dir = Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_DATA_DIR") ?? "gamedata");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}
		/// <summary>The game's Assets folder: GAME_ASSETS_DIR, default the Assets folder beside the program.</summary>
		public static string dataPath
		{
			get { return Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_ASSETS_DIR") ?? Path.Combine(AppContext.BaseDirectory, "Assets")); }
		}
		public static NetworkReachability internetReachability
		{
			get { return Environment.GetEnvironmentVariable("GAME_NETWORK") == "none" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; }
		}
		public static void Quit()
		{
			Engine.Out.WriteLine("[quit]");
			Engine.QuitRequested = true;
		}
		public static void OpenURL(string url) { Engine.Out.WriteLine("[open] " + url); }
		public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
		public static string loadedLevelName { get { return Engine.ActiveScene; } }
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { int v; return ints.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { ints[key] = value; }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Out.WriteLine("[log] " + message); }
		public static void LogException(Exception e) { Engine.LogException(e); }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
		public int fingerId { get; set; }
	}

	public enum KeyCode { None, Escape, Return, Space, Backspace, Tab, Menu }

	public static class Input
	{
		static Vector3 mouse;
		static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
		static readonly List<Touch> touches = new List<Touch>();
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get { return mouse; } }
		public static bool GetMouseButton(int button) { return held[button]; }
		public static bool GetMouseButtonDown(int button) { return down[button]; }
		public static bool GetMouseButtonUp(int button) { return up[button]; }
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }

		/// <summary>Host: the mouse for the next frame ("down", "drag" or "up"), with button 0 (left), 1 (right) or 2 (middle).</summary>
		public static void EngineMouse(string phase, float x, float y, int button = 0)
		{
			mouse = new Vector3(x, y, 0);
			if (phase == "down") { held[button] = true; down[button] = true; }
			if (phase == "up") { held[button] = false; up[button] = true; }
		}
		/// <summary>Host: one finger more for the next frame.</summary>
		public static void EngineTouch(TouchPhase phase, float x, float y)
		{
			touches.Add(new Touch { position = new Vector2(x, y), phase = phase, fingerId = touches.Count });
		}
		/// <summary>Host: a key pressed in the next frame.</summary>
		public static void EngineKey(KeyCode key) { keys.Add(key); }

		internal static void EndFrame()
		{
			Array.Clear(down);
			Array.Clear(up);
			touches.Clear();
			keys.Clear();
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
	}

	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { Engine.RequestLoad(sceneName); }
		public static void LoadScene(int sceneBuildIndex) { Engine.RequestLoad(Engine.SceneName(sceneBuildIndex)); }
		public static Scene GetActiveScene()
		{
			return new Scene { name = Engine.ActiveScene, buildIndex = Engine.SceneIndex(Engine.ActiveScene) };
		}
	}
}
