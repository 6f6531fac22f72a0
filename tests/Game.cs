using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is global, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game through the player start and drives it as a player does.</summary>
public static class Game
{
	public static string Home;

	/// <summary>A new start in a home folder of its own (or the given one), on the main menu.</summary>
	public static void Start(string home = null)
	{
		Engine.Reset();
		Home = home ?? Directory.CreateTempSubdirectory("game-test-").FullName;
		Environment.SetEnvironmentVariable("HOME", Home);
		Program.Start();
		Do("mouse 640 400", "frames 5");
	}

	public static void Do(params string[] commands)
	{
		foreach (var command in commands) Program.Execute(command, TextWriter.Null);
	}

	public static Program.Shown Find(string name) => Program.Visible().FirstOrDefault(s => s.Name == name);

	public static bool Shows(string name) => Find(name) != null;

	/// <summary>Clicks what shows the name (a caption or an object) and lets a frame pass.</summary>
	public static void Click(string name, int button = 0)
	{
		var shown = Find(name) ?? throw new Exception(name + " is not shown");
		Do($"mouse {shown.X} {shown.Y}", $"click {button}", "frames 1");
	}

	/// <summary>Points at a world position through the main camera.</summary>
	public static void Point(Vector2 world)
	{
		Vector3 p = Arc.CameraControl.MainCam.WorldToScreenPoint(world);
		Do($"mouse {p.x} {p.y}");
	}

	public static void ClickAt(Vector2 world, int button = 0)
	{
		Point(world);
		Do($"click {button}", "frames 1");
	}

	/// <summary>Presses the left button at one world position, moves to another and lets go.</summary>
	public static void Drag(Vector2 from, Vector2 to)
	{
		Point(from);
		Do("press 0");
		Point(to);
		Do("frames 2", "release 0", "frames 1");
	}

	/// <summary>New Game, Skirmish and a difficulty on a fixed map, then frames until the view settles.</summary>
	public static void Skirmish(string difficulty = "Normal", int seed = 1234)
	{
		Click("NewGame");
		Click("Skirmish");
		Arc.MapGen.customSeed = true;
		Arc.MapGen.mapSeed = seed;
		Click(difficulty);
		Do("mouse 640 400", "frames 100");
	}

	/// <summary>Builds the named building of the category at the cursor tile, with the bar's buttons.</summary>
	public static void Build(string category, string building, Vector2 cursor)
	{
		if (!Shows(building + " Build Sprite")) Click(category + " Build Sprite");
		if (Arc.BuildCommand.CurrentBlueprint?.FKType != building) Click(building + " Build Sprite");
		ClickAt(cursor);
	}

	public static FKBuild[] Buildings(string type) => Arc.BuildCommand.Buildings.Take(Arc.BuildCommand.BuildCount).Where(b => b.Placed && b.FKType == type).ToArray();

	/// <summary>The cursor tile over open land for a footprint of the size, nearest the view's centre.</summary>
	public static Vector2 OpenLand(int width, int height, int type = 4) => OpenLand(Arc.CameraControl.MainCam.transform.position, width, height, type);

	public static Vector2 OpenLand(Vector2 centre, int width, int height, int type = 4)
	{
		for (int range = 0; range < 20; range++)
			for (int y = -range; y <= range; y++)
				for (int x = -range; x <= range; x++)
				{
					var cursor = new Vector2(Mathf.Round(centre.x) + x * 3, Mathf.Round(centre.y) + y * 3);
					var corner = new Vector2((int)(cursor.x - width / 2f), (int)(cursor.y - height / 2f));
					if (Arc.MapGen.CheckTileset(corner - Vector2.one * 2, new Vector2(width + 4, height + 4), type)) return cursor;
				}
		throw new Exception("no open land in view");
	}

	/// <summary>A water tile away from the map's lower and left edges.</summary>
	public static Vector2 Water() => Enumerable.Range(0, 256 * 256).Select(i => new Vector2(i % 256, i / 256)).First(t => t.x > 20 && t.y > 20 && Arc.MapGen.Tileset[(int)t.x, (int)t.y] == 1);

	/// <summary>Moves the view to a map position, as a click on the minimap does, and lets it settle.</summary>
	public static void View(Vector2 world)
	{
		Arc.CameraControl.newPos = world;
		Do("frames 60");
	}

	/// <summary>Starts a skirmish and places the Keep on open land.</summary>
	public static Vector2 PlaceKeep(string difficulty = "Normal", int seed = 1234)
	{
		Skirmish(difficulty, seed);
		var keep = OpenLand(4, 4);
		ClickAt(keep);
		return keep;
	}

	/// <summary>The text shown by the named text object.</summary>
	public static string Text(string objectName) => Engine.Scene.First(o => o.name == objectName).GetComponent<GUIText>().text;

	public static string[] Resources => new[] { "Wood", "Food", "Stone" }.Select(r => Text(r + " Resource Text")).ToArray();
}
