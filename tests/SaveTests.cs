/*
 * Covers saving, loading, deleting and listing saves through the pause and main menus. It reads
 * the written files directly to check their '$'-separated sections. Save works the pause menu's
 * save dialog. Snapshot gathers, as one string, the state a load should bring back, so a save and
 * load round trip can be compared in one assertion.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SaveTests
{
	/// <summary>
	/// Tests read and write save files directly at this path, named as the save name plus _sav.dat.
	/// </summary>
	static string SaveFile(string name) => Path.Combine(Arc.DataCommand.SavePath, name + "_sav.dat");

	/// <summary>Save Game from the pause menu under the typed name; the list comes back.</summary>
	static void Save(string name)
	{
		// When the name field already shows, the save list is open and the menus are skipped;
		// otherwise Escape opens the pause menu if Save Game is not yet visible.
		if (!Game.Shows("Enter Save Name"))
		{
			if (!Game.Shows("Save Game")) Game.Do("key Escape");
			Game.Click("Save Game");
		}
		Game.Click("Enter Save Name");
		// The typed backslash-n ends name entry before Save is clicked.
		Game.Do("type " + name, "type \\n");
		Game.Click("Save");
	}

	[Fact]
	public void EscapePausesAndStopsUnitsEscapeOrResumeContinuesAndLosingFocusPauses()
	{
		Game.Start();
		Game.PlaceKeep();
		Game.Do("key Escape");
		// Pausing also sets MouseLocked on the camera, and Escape again clears both.
		Assert.True(Arc.GameCommand.Paused && Arc.CameraControl.MouseLocked);
		foreach (var caption in new[] { "Resume", "Save Game", "Load Game", "Main Menu" })
			Assert.True(Game.Shows(caption), caption);
		var positions = Arc.CitizenCommand.Citizens.Take(3).Select(c => c.MovePos).ToArray();
		float time = Arc.GameCommand.GameTime;
		Game.Do("frames 300");
		// While paused, 300 frames leave the first three citizens' move targets and the game time
		// unchanged.
		Assert.Equal(positions, Arc.CitizenCommand.Citizens.Take(3).Select(c => c.MovePos).ToArray());
		Assert.Equal(time, Arc.GameCommand.GameTime);

		Game.Do("key Escape");
		Assert.False(Arc.GameCommand.Paused || Arc.CameraControl.MouseLocked || Game.Shows("Resume"));
		// Losing focus with focus 0 pauses and shows the pause menu; focus is given back before
		// Resume is clicked.
		Game.Do("focus 0");
		Assert.True(Arc.GameCommand.Paused && Game.Shows("Resume"));
		Game.Do("focus 1");
		Game.Click("Resume");
		Assert.False(Arc.GameCommand.Paused || Game.Shows("Resume"));
		Game.Do("frames 300");
		// Once resumed, the same citizens have new move targets after 300 frames.
		Assert.NotEqual(positions, Arc.CitizenCommand.Citizens.Take(3).Select(c => c.MovePos).ToArray());

		Game.Do("key Escape");
		Game.Click("Main Menu");
		Assert.Equal(GameState.MainMenu, Arc.GameCommand.CurrentState);
		Assert.True(Game.Shows("NewGame"));
	}

	[Fact]
	public void SaveTakesATypedNameAsksBeforeOverwritingAndListsSavesNewestFirst()
	{
		Game.Start();
		Game.Skirmish();
		Game.Do("key Escape");
		Game.Click("Save Game");
		Game.Click("Enter Save Name");
		// Text typed before the field is clicked is dropped: "abc" is lost by going Back, and "zz"
		// typed without focus leaves the placeholder caption.
		Game.Do("type abc");
		Game.Click("Back");
		Game.Click("Save Game");
		Game.Do("type zz");
		Assert.True(Game.Shows("Enter Save Name"));
		Game.Click("Enter Save Name");
		// Clicking the field clears it to an empty caption.
		Assert.True(Game.Shows(""));
		// "first1", then a backspace and Enter, gives "first"; the x typed after Enter is not
		// added.
		Game.Do("type first1", "type \\b", "type \\n", "type x");
		Assert.True(Game.Shows("first"));
		Game.Click("Save");
		Assert.True(File.Exists(SaveFile("first")));
		// Nothing has been built in this skirmish, so section 5 of the file is empty.
		Assert.Equal("", File.ReadAllText(SaveFile("first")).Split('$')[5]);
		Assert.True(Game.Shows("first") && Game.Shows("Save"));

		Save("second");
		// Saves list newest first, so the later save sits higher, with a larger Y.
		Assert.True(Game.Find("second").Y > Game.Find("first").Y);
		Game.Click("second");
		Game.Click("first");
		// Picking an existing entry keeps the game paused and shows that save's time and date.
		Assert.True(Arc.GameCommand.Paused && Game.Shows("Save"));
		Assert.Contains(Program.Visible(), s => s.Name.StartsWith("Time Saved:\n") && s.Name.Contains("\n\nDate Saved:\n"));
		// Clicking the info panel leaves the save list open.
		Game.Click("SaveInfo");
		Assert.True(Game.Shows("Save"));

		// Wood goes from 50 to 1050, so the file shows whether it was rewritten.
		Arc.DataCommand.AddResource(0, 1000);
		Game.Click("Save");
		Assert.True(Game.Shows("Overwrite?") && Game.Shows("Yes") && Game.Shows("Cancel"));
		Game.Click("Cancel");
		// Cancel leaves the file as it was, with section 4 still reading wood/food/stone as
		// 50/50/10.
		Assert.Equal("50/50/10", File.ReadAllText(SaveFile("first")).Split('$')[4]);
		Assert.True(Game.Shows("first") && Game.Shows("Save"));
		Game.Click("Save");
		Game.Click("Yes");
		Assert.True(Game.Shows("first") && Game.Shows("second"));
		// Overwriting makes "first" the newest save again, so it moves back above "second".
		Assert.True(Game.Find("first").Y > Game.Find("second").Y);
		Assert.Equal("1050/50/10", File.ReadAllText(SaveFile("first")).Split('$')[4]);
		Assert.Empty(Engine.Errors);
	}

	/// <summary>What a save holds, read from the running game.</summary>
	static string Snapshot()
	{
		// Only trees and rocks whose GameObj is gone are listed, which records what was cleared.
		// Each part sits on its own line, so a failed comparison shows which part differs.
		var map = Arc.MapGen;
		var parts = new[]
		{
			$"{Arc.CameraControl.newPos} {Arc.CameraControl.newSize} {map.mapSeed}",
			string.Join(" ", map.Trees.Take(map.TreeCount).Where(t => !t.GameObj).Select(t => t.Pos)),
			string.Join(" ", map.Rocks.Take(map.RockCount).Where(t => !t.GameObj).Select(t => t.Pos)),
			string.Join(" ", Arc.DataCommand.GameResources),
			string.Join(" ", Arc.BuildCommand.Buildings.Take(Arc.BuildCommand.BuildCount).Select(b => $"{b.FKType}/{b.FKCategory}{b.Pos}{string.Join(",", b.BuildCosts)}w{b.Workers}")),
			string.Join(" ", Arc.CitizenCommand.Citizens.Take(Arc.CitizenCommand.CurrentPopulation).Select(c => $"{c.Pos}{c.Home?.Pos}{c.Work?.Pos}")),
			string.Join(" ", Arc.TroopCommand.Troops.Take(Arc.TroopCommand.CurrentArmy).Select(t => t.FKType + t.Pos)),
			string.Join(" ", Arc.EnemyBuildCommand.Buildings.Take(Arc.EnemyBuildCommand.BuildCount).Select(b => b.FKType + b.Pos)),
			string.Join(" ", Arc.EnemyCommand.Enemies.Take(Arc.EnemyCommand.CurrentArmy).Select(e => e.Pos)),
			$"{Arc.ScenarioStructure.ScenarioSelected} {Arc.ScenarioStructure.ScenarioContinued} {Arc.BuildCommand.KeepPlaced} {Arc.EnemyCommand.AttackTimePeriod} {Arc.GameCommand.Difficulty}",
		};
		return string.Join("\n", parts);
	}

	[Fact]
	public void LoadFromTheMainOrPauseMenuRestoresTheSavedGame()
	{
		Game.Start();
		Game.PlaceKeep("Hard");
		Arc.DataCommand.AddResource(0, 100);
		Arc.DataCommand.AddResource(2, 30);
		Game.Build("Labour", "Woodcutter", Game.OpenLand(2, 2));
		Game.Build("Defense", "Baracks", Game.OpenLand(3, 3));
		Game.Do("click 1", "frames 1");
		// A removed tree and rock, an archer, an enemy and a moved camera give each Snapshot line
		// something that must come back.
		Arc.MapGen.Trees[3].RemoveObj();
		Arc.MapGen.Rocks[5].RemoveObj();
		Arc.TroopCommand.Add("Archer", Game.Buildings("Baracks")[0]);
		Arc.EnemyCommand.Add(Arc.EnemyBuildCommand.Buildings[0]);
		Arc.CameraControl.newPos += new Vector2(7, -5);
		// The game runs 200 frames and is then paused, so Snapshot and the save see the same
		// state.
		Game.Do("frames 200", "key Escape");
		var saved = Snapshot();
		Save("game");
		// Section 13 holds the game time, which the load must bring back to within 0.1.
		float time = float.Parse(File.ReadAllText(SaveFile("game")).Split('$')[13]);

		Game.Click("Back");
		Game.Click("Main Menu");
		Assert.Equal(GameState.MainMenu, Arc.GameCommand.CurrentState);
		Game.Click("Load Game");
		Game.Click("game");
		Game.Click("Load");
		Assert.Equal(saved, Snapshot());
		Assert.Equal(time, Arc.GameCommand.GameTime, 0.1);
		// The Hard difficulty is stored as 3.
		Assert.Equal(3, Arc.GameCommand.Difficulty);
		Assert.False(Arc.GameCommand.Paused || Game.Shows("Load"));

		Arc.DataCommand.AddResource(1, 77);
		Game.Do("frames 20", "key Escape");
		Game.Click("Load Game");
		Game.Click("game");
		// From the pause menu, one click on a save only selects it and the game stays paused.
		Assert.True(Arc.GameCommand.Paused);
		Game.Click("game");
		// A second click on the same entry loads it, which undoes the 77 food added after saving;
		// only the resources line is compared.
		Assert.Equal(saved.Split('\n')[3], Snapshot().Split('\n')[3]);
		Assert.False(Arc.GameCommand.Paused);

		Game.Do("key Escape");
		Game.Click("Main Menu");
		Game.Click("NewGame");
		Game.Click("Scenarios");
		Game.Click("Farmlands");
		Game.Click("Play");
		// A scenario started after the load still plays on its own seed, so no loaded state
		// carries over.
		Assert.Equal(-23189, Arc.MapGen.mapSeed);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void DeleteAsksFirstCancelKeepsTheSaveAndYesRemovesIt()
	{
		Game.Start();
		Game.PlaceKeep();
		Save("doomed");
		Game.Click("doomed");
		Game.Click("Delete");
		// Delete asks first; Cancel keeps both the file and its entry in the list.
		Assert.True(Game.Shows("Delete?") && Game.Shows("Yes") && Game.Shows("Cancel"));
		Game.Click("Cancel");
		Assert.True(File.Exists(SaveFile("doomed")) && Game.Shows("doomed") && Game.Shows("Delete"));
		Game.Do("frames 20");
		Game.Click("doomed");
		Game.Click("Delete");
		Game.Click("Yes");
		// Yes removes the file and its entry, and the list stays open.
		Assert.False(File.Exists(SaveFile("doomed")) || Game.Shows("doomed"));
		Assert.True(Game.Shows("Delete"));
	}

	[Fact]
	public void MoreThanFifteenSavesScrollWithTheArrowsStoppingAtEitherEnd()
	{
		Game.Start();
		// Seventeen empty save files are written 10 ms apart, so their times order them and save16
		// is the newest.
		for (int i = 0; i < 17; i++)
		{
			File.WriteAllText(SaveFile("save" + i), "");
			System.Threading.Thread.Sleep(10);
		}
		Game.Click("Load Game");
		string[] Rows() => Program.Visible().Where(s => s.Kind == "text" && s.Name.StartsWith("save")).OrderByDescending(s => s.Y).Select(s => s.Name).ToArray();
		// Only 15 rows show, newest first, from save16 down to save2.
		Assert.Equal(Enumerable.Range(2, 15).Reverse().Select(i => "save" + i), Rows());
		// Each ▼ scrolls one row. The second press reaches save14 down to save0, and the third
		// changes nothing at the end.
		Game.Click("▼");
		Assert.Equal("save15", Rows()[0]);
		Game.Click("▼");
		Game.Click("▼");
		Assert.Equal(Enumerable.Range(0, 15).Reverse().Select(i => "save" + i), Rows());
		// ▲ works the same way back: one press puts save1 at the bottom, two bring save16 to the
		// top, and the third changes nothing.
		Game.Click("▲");
		Assert.Equal("save1", Rows()[14]);
		Game.Click("▲");
		Game.Click("▲");
		Assert.Equal("save16", Rows()[0]);
	}

	[Fact]
	public void LoadingSkipsEmptySectionsAndTheNoWorkMarks()
	{
		Game.Start();
		Game.PlaceKeep("Peaceful");
		Save("quiet");
		var sections = File.ReadAllText(SaveFile("quiet")).Split('$');
		// With only the Keep and no enemies on Peaceful, sections 2, 3, 7, 8 and 9 are written
		// empty.
		Assert.Equal(new[] { "", "", "", "", "" }, new[] { sections[2], sections[3], sections[7], sections[8], sections[9] });
		// Each of the three starting citizens is written with a -1/-1/ mark for having no work.
		Assert.Equal(3, System.Text.RegularExpressions.Regex.Matches(sections[6], "-1/-1/").Count);

		Game.Click("Back");
		Game.Click("Main Menu");
		Game.Click("Load Game");
		Game.Click("quiet");
		Game.Click("Load");
		var keep = Assert.Single(Game.Buildings("Keep"));
		Assert.Equal(3, Arc.CitizenCommand.CurrentPopulation);
		// After loading, the three citizens have no work and live in the Keep.
		Assert.All(Arc.CitizenCommand.Citizens.Take(3), c => Assert.True(c.Work == null && c.Home == keep));
		Assert.Equal(new[] { 0, 0, 0 }, new[] { Arc.TroopCommand.CurrentArmy, Arc.EnemyBuildCommand.BuildCount, Arc.EnemyCommand.CurrentArmy });
		Assert.All(Arc.MapGen.Trees.Take(Arc.MapGen.TreeCount), t => Assert.True(t.GameObj));
		Assert.Empty(Engine.Errors);
	}
}
