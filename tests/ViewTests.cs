/*
 * Checks how the view moves and zooms, where the minimap sits, what its texture shows and what a
 * click on it does. It also checks how music and sound volumes follow game events and settings.
 * Main is the main camera, and Music finds the playing theme whose clip name holds the given part.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ViewTests
{
	static Camera Main => Arc.CameraControl.MainCam;
	static AudioSource Music(string name) => Engine.Playing.FirstOrDefault(s => s.clip.name == "FK Theme (" + name + ")");

	[Fact]
	public void EdgesArrowsWheelAndMiddleDragMoveTheViewWithinTheMapOnlyInPlay()
	{
		Game.Start();
		Vector3 menu = Main.transform.position;
		Game.Do("mouse 1279 400", "frames 20");
		// On the main menu, a cursor at the screen's right edge does not move the view.
		Assert.Equal(menu, Main.transform.position);

		Game.Skirmish();
		Vector3 start = Main.transform.position;
		Game.Do("mouse 1279 400", "frames 20", "mouse 640 400", "frames 20");
		// In play, the right edge and the up arrow each move the view more than 5 units in 20
		// frames.
		Assert.True(Main.transform.position.x > start.x + 5);
		start = Main.transform.position;
		Game.Do("hold UpArrow", "frames 20", "let UpArrow", "frames 20");
		Assert.True(Main.transform.position.y > start.y + 5);

		Game.Do("scroll -10", "frames 100");
		// Zooming out stops at size 80, and zooming in stops at size 20.
		Assert.Equal(80, Main.orthographicSize, 0.5);
		Game.Do("scroll 10", "frames 100");
		Assert.Equal(20, Main.orthographicSize, 0.5);

		start = Main.transform.position;
		Game.Do("press 2", "mouse 540 400", "frames 20", "release 2", "frames 20");
		// Dragging 100 pixels left with the middle button moves the view 10/3 units right.
		Assert.Equal(start.x + 10 / 3f, Main.transform.position.x, 0.1);

		Game.Do("mouse 0 0", "frames 400", "mouse 640 400");
		Vector3 corner = Main.ScreenToWorldPoint(Vector3.zero);
		// Holding the cursor at the lower-left corner pushes the view only as far as the map
		// corner, where the screen's lower left meets world 0,0.
		Assert.Equal(0, corner.x, 0.1);
		Assert.Equal(0, corner.y, 0.1);

		Game.Do("key Escape", "mouse 1279 799", "frames 20");
		// While paused, edge scrolling does nothing.
		Assert.Equal(0, Main.ScreenToWorldPoint(Vector3.zero).x, 0.1);
	}

	[Fact]
	public void TheMinimapShowsTheMapFogBuildingsAndTheViewAndAClickMovesTheView()
	{
		Game.Start();
		var keep = Game.PlaceKeep("Peaceful");
		Game.Do("frames 30");
		var minimap = Engine.Scene.First(o => o.name == "MiniMap");
		var renderer = minimap.GetComponent<MeshRenderer>();
		Vector3 topRight = Arc.UICommand.UICam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 1));
		// The minimap's top-right corner lines up with the screen's top-right corner in the UI
		// camera.
		Assert.Equal(topRight.x, renderer.bounds.center.x + renderer.bounds.extents.x, 0.01);
		Assert.Equal(topRight.y, renderer.bounds.center.y + renderer.bounds.extents.y, 0.01);

		var texture = (Texture2D)renderer.material.mainTexture;
		var terrain = new[] { new Color(0.39f, 0.6f, 0.69f), new Color(0.5f, 0.69f, 0.76f), new Color(0.6f, 0.58f, 0.35f), new Color(0.62f, 0.68f, 0.37f), new Color(0.67f, 0.74f, 0.41f) };
		// Each texel covers two tiles, so tile x,y sits at x/2,y/2. The Keep has its own colour,
		// an unseen tile shows its terrain colour halved, and a tile 12 above the Keep is seen at
		// full colour.
		Assert.Equal(new Color(0.6f, 0.6f, 0.6f), texture.GetPixel((int)keep.x / 2, (int)keep.y / 2));
		Assert.Equal(terrain[Arc.MapGen.Heights[20, 20]] * 0.5f, texture.GetPixel(10, 10));
		var seen = keep + new Vector2(0, 12);
		Assert.Equal(terrain[Arc.MapGen.Heights[(int)seen.x, (int)seen.y]], texture.GetPixel((int)seen.x / 2, (int)seen.y / 2));

		Vector3 corner = renderer.bounds.center - renderer.bounds.extents;
		// Converts a box bar's world x into a map tile across the 256-tile width.
		float MapX(string bar) => (Engine.Scene.First(o => o.name == bar).transform.position.x - corner.x) / renderer.bounds.size.x * 256;
		float halfWidth = Main.orthographicSize * Main.aspect;
		Assert.Equal(Main.transform.position.x - halfWidth, MapX("LBox"), 0.5);
		Assert.Equal(Main.transform.position.x + halfWidth, MapX("RBox"), 0.5);

		var target = new Vector2(60, 190);
		Vector3 pixel = Arc.UICommand.UICam.WorldToScreenPoint(corner + (Vector3)(target / 256) * renderer.bounds.size.x);
		Game.Do($"mouse {pixel.x} {pixel.y}", "click 0", "mouse 640 400", "frames 60");
		// A click on the minimap at tile 60,190 centres the view there to within a unit.
		Assert.Equal(target.x, Main.transform.position.x, 1);
		Assert.Equal(target.y, Main.transform.position.y, 1);

		foreach (var place in new[] { keep, target, keep }) Arc.MiniMap.MapWarning(place);
		// Three warnings with one place repeated leave only two warning objects.
		Assert.Equal(2, Engine.Scene.Count(o => o.name == "MapWarning"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void MusicFadesFromMenuToAmbientFallsSilentAndBattlesAndSoundsFollowTheSettings()
	{
		Game.Start();
		Assert.NotNull(Music("Menu"));
		Game.Click("Options");
		Assert.Contains(Engine.Playing, s => s.clip.name == "ClickDown" && System.Math.Abs(s.volume - 0.4f) < 1e-4);
		Assert.Contains(Engine.Playing, s => s.clip.name == "ClickUp" && System.Math.Abs(s.volume - 0.2f) < 1e-4);
		Game.Click("Back");

		var keep = Game.PlaceKeep();
		// With the default sound of 8, the Thud volume must lie between 0.28 and 0.52.
		Assert.Contains(Engine.Playing, s => s.clip.name == "Thud" && s.volume >= 0.35f * 0.8f - 1e-4 && s.volume <= 0.65f * 0.8f + 1e-4);
		Game.Do("frames 700");
		Assert.Null(Music("Menu"));
		Assert.True(Music("Ambient").volume > 0.5f);
		Arc.DataCommand.UserMusic = 5;
		Game.Do("frames 1");
		// Setting music to 5 caps the ambient volume at 0.5 on the next frame.
		Assert.InRange(Music("Ambient").volume, 0.25f, 0.5f);
		Game.Do("frames 1200");
		// Left alone for 1200 more frames, the ambient music fades almost to silence.
		Assert.True(Music("Ambient").volume < 0.05f);

		Game.Buildings("Keep")[0].Damage(1);
		Assert.Contains(Engine.Playing, s => s.clip.name == "Warning");
		Game.Do("frames 100");
		// Damage to the Keep plays a warning and brings the battle theme within 100 frames;
		// ambient returns later and the battle theme stops.
		Assert.NotNull(Music("Battle"));
		Game.Do("frames 600");
		Assert.NotNull(Music("Ambient"));
		Game.Do("frames 300");
		Assert.Null(Music("Battle"));
	}

	[Fact]
	public void AMusicRequestDuringAFadeWaitsAndOnlyTheNewestIsKept()
	{
		Game.Start();
		Arc.AudioCommand.PlayMusic("Ambient");
		Arc.AudioCommand.PlayMusic("Battle");
		Game.Do("frames 10");
		// Battle is asked for while a fade is still going, so it waits; once it plays, Ambient is
		// gone.
		Assert.Null(Music("Battle"));
		Game.Do("frames 400");
		Assert.NotNull(Music("Battle"));
		Assert.Null(Music("Ambient"));
	}
}
