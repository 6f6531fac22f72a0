// The player start: stands in for the engine's player program, which is not rebuilt here. It
// creates the one object holding Arc, runs frames of 0.02 s on the engine stand-in, passes typed
// input in and prints what a player would see. No part of the game.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static int Main()
	{
		Start();
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
			Execute(line, Console.Out);
		return 0;
	}

	public static void Start() => new GameObject("Arc").AddComponent<Arc>();

	static void Frames(int count)
	{
		for (int i = 0; i < count && !Engine.QuitRequested; i++) Engine.Frame();
	}

	/// <summary>
	/// Runs one command. Each input command runs the frame it acts in: click and key press in one
	/// frame and release in the next.
	/// </summary>
	public static void Execute(string line, TextWriter output)
	{
		string[] words = line.Trim().Split(' ', 2);
		string arg = words.Length > 1 ? words[1] : "";
		try
		{
			switch (words[0])
			{
				case "": break;
				case "frames": Frames(int.Parse(arg)); break;
				case "mouse":
					var xy = arg.Split(' ').Select(float.Parse).ToArray();
					Input.mousePosition = new Vector3(xy[0], xy[1], 0);
					break;
				case "click": Execute("press " + arg, output); Execute("release " + arg, output); break;
				case "press": Input.SetButton(int.Parse(arg), true); Frames(1); break;
				case "release": Input.SetButton(int.Parse(arg), false); Frames(1); break;
				case "key": Execute("hold " + arg, output); Execute("let " + arg, output); break;
				case "hold": Input.SetKey(Input.Key(arg), true); Frames(1); break;
				case "let": Input.SetKey(Input.Key(arg), false); Frames(1); break;
				case "scroll": Input.Scroll(float.Parse(arg)); Frames(1); break;
				case "type": Input.inputString = arg.Replace("\\b", "\b").Replace("\\n", "\n"); Frames(1); break;
				case "focus": Engine.Focus(arg == "1"); break;
				case "show": foreach (var item in Visible()) output.WriteLine(item); break;
				default: output.WriteLine("unknown command: " + words[0]); break;
			}
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
		{
			output.WriteLine("bad command: " + line);
		}
	}

	/// <summary>
	/// Each active text with its pixel position, then each active object with a box collider whose
	/// centre is on screen (the UI layers through the UI camera, the rest through the main one).
	/// </summary>
	public static IEnumerable<Shown> Visible()
	{
		foreach (var obj in Engine.Scene.ToArray())
		{
			var text = obj.GetComponent<GUIText>();
			if (text != null && text.enabled)
				yield return new Shown("text", text.text, obj.transform.position.x * Screen.width, obj.transform.position.y * Screen.height);
		}
		foreach (var obj in Engine.Scene.ToArray())
		{
			var collider = obj.GetComponent<BoxCollider2D>();
			Camera camera = obj.layer == 10 || obj.layer == 14 || obj.layer == 15 ? Arc.UICommand.UICam : Arc.CameraControl.MainCam;
			if (collider == null || camera == null) continue;
			Vector3 p = camera.WorldToScreenPoint(obj.GetComponent<Renderer>() is Renderer r ? r.bounds.center : obj.transform.position);
			if (p.x >= 0 && p.y >= 0 && p.x <= Screen.width && p.y <= Screen.height)
				yield return new Shown("object", obj.name, p.x, p.y);
		}
	}

	public record Shown(string Kind, string Name, float X, float Y)
	{
		public override string ToString() => $"{Kind} {X:0} {Y:0} {Name.Replace("\n", "\\n")}";
	}
}
