// Stand-in for the game engine's input, screen, time, application and preferences; no part of the
// game. The player start and the tests set the input through Engine and Input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode { R, Escape, LeftShift, UpArrow, DownArrow, LeftArrow, RightArrow }

	public enum RuntimePlatform { WindowsEditor, WindowsPlayer, LinuxPlayer }

	public static class Time
	{
		public static float deltaTime => Engine.DeltaTime;
		public static float time => (float)Engine.Now;
	}

	// "Down" and "up" states last one frame; Engine clears them at the end of each.
	public static class Input
	{
		static readonly HashSet<int> buttons = new HashSet<int>(), buttonsDown = new HashSet<int>(), buttonsUp = new HashSet<int>();
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		static float scroll;

		public static Vector3 mousePosition { get; set; }
		public static string inputString { get; set; } = "";

		public static bool GetMouseButton(int button) => buttons.Contains(button);
		public static bool GetMouseButtonDown(int button) => buttonsDown.Contains(button);
		public static bool GetMouseButtonUp(int button) => buttonsUp.Contains(button);
		public static bool GetKey(KeyCode key) => keys.Contains(key);
		public static bool GetKeyDown(string name) => keysDown.Contains(Key(name));
		public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);

		public static float GetAxis(string axis)
		{
			switch (axis)
			{
				// Gives -1, 0 or 1 at once from the arrow keys alone. Unity's default Horizontal
				// and Vertical axes also read A/D and W/S, and they move toward the target value
				// gradually.
				case "Horizontal": return (GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) ? 1 : 0);
				case "Vertical": return (GetKey(KeyCode.UpArrow) ? 1 : 0) - (GetKey(KeyCode.DownArrow) ? 1 : 0);
				case "Mouse ScrollWheel": return scroll;
				default: throw new ArgumentException("Input Axis " + axis + " is not setup");
			}
		}

		/// <summary>A KeyCode name or a key's name such as "r" or "left shift".</summary>
		public static KeyCode Key(string name) => Enum.Parse<KeyCode>(name.Replace(" ", ""), true);

		public static void SetButton(int button, bool down)
		{
			if (down && buttons.Add(button)) buttonsDown.Add(button);
			if (!down && buttons.Remove(button)) buttonsUp.Add(button);
		}

		public static void SetKey(KeyCode key, bool down)
		{
			if (down && keys.Add(key)) keysDown.Add(key);
			if (!down && keys.Remove(key)) keysUp.Add(key);
		}

		public static void Scroll(float delta) => scroll += delta;

		internal static void EndFrame()
		{
			buttonsDown.Clear(); buttonsUp.Clear(); keysDown.Clear(); keysUp.Clear();
			scroll = 0;
			inputString = "";
		}

		internal static void Clear()
		{
			EndFrame();
			buttons.Clear(); keys.Clear();
			mousePosition = Vector3.zero;
		}
	}

	public struct Resolution
	{
		public int width;
		public int height;
	}

	public static class Screen
	{
		static readonly Resolution display = new Resolution { width = 1280, height = 800 };

		public static int width { get; private set; }
		public static int height { get; private set; }
		public static bool fullScreen { get; private set; }
		public static Resolution currentResolution => display;

		/// <summary>
		/// A fixed list of four sizes, whatever the display. Unity lists the sizes the monitor
		/// supports.
		/// </summary>
		public static Resolution[] resolutions => new[] { new Resolution { width = 800, height = 600 }, new Resolution { width = 1024, height = 768 }, display, new Resolution { width = 1920, height = 1080 } };

		public static void SetResolution(int w, int h, bool full)
		{
			width = w;
			height = h;
			fullScreen = full;
		}

		internal static void Reset() => SetResolution(display.width, display.height, false);

		static Screen() => Reset();
	}

	public static class Application
	{
		/// <summary>
		/// Always reports LinuxPlayer, whatever the host. Quit only sets a flag on Engine, while
		/// Unity's Quit closes a built player.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

		public static void Quit() => Engine.QuitRequested = true;
	}

	// Kept in a file under the user's home folder, written at each change, so they survive a
	// restart.
	public static class PlayerPrefs
	{
		static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "engine-standin", "playerprefs.txt");

		static Dictionary<string, int> Read()
		{
			if (!File.Exists(FilePath)) return new Dictionary<string, int>();
			return File.ReadAllLines(FilePath).Select(l => l.Split('=')).Where(p => p.Length == 2).ToDictionary(p => p[0], p => int.Parse(p[1]));
		}

		public static bool HasKey(string key) => Read().ContainsKey(key);

		public static int GetInt(string key) => Read().GetValueOrDefault(key);

		public static void SetInt(string key, int value)
		{
			var prefs = Read();
			prefs[key] = value;
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllLines(FilePath, prefs.Select(p => p.Key + "=" + p.Value));
		}
	}
}
