/*
 * Plays scenarios and skirmishes through the menus. It checks the objectives, the won and defeated
 * panels, and which mission follows. Check reads the checkbox sprite under an objective's object.
 * Scenario opens a scenario from the New Game menu and lets 100 frames pass. Wins and losses are
 * forced by adding resources or damaging buildings directly.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ScenarioTests
{
	/// <summary>
	/// Single needs exactly one Checkbox under the named objective; its sprite name is CheckboxFull
	/// or CheckboxEmpty.
	/// </summary>
	static string Check(string objective) => Engine.Scene.Single(o => o.name == "Checkbox" && o.transform.parent.gameObject.name == objective).GetComponent<SpriteRenderer>().sprite.name;

	static void Scenario(string name)
	{
		Game.Click("NewGame");
		Game.Click("Scenarios");
		Game.Click(name);
		Game.Click("Play");
		Game.Do("mouse 640 400", "frames 100");
	}

	[Fact]
	public void ScenariosListSelectWithDescriptionPlayOnTheirSeedAndBackClears()
	{
		Game.Start();
		Game.Click("NewGame");
		Game.Click("Scenarios");
		Assert.True(Game.Shows("Farmlands") && Game.Shows("Prepare for the hunt") && Game.Shows("Enemy Camps"));
		Game.Click("Enemy Camps");
		// Selecting Enemy Camps sets scenario 3 and shows its description, and Back resets the
		// selection to 0.
		Assert.Equal(3, Arc.ScenarioStructure.ScenarioSelected);
		Assert.True(Game.Shows("A small unit has encamped in the area surrounding us, defend the keep. Destroy the camps"));
		Game.Click("Back");
		Assert.Equal(0, Arc.ScenarioStructure.ScenarioSelected);
		Assert.True(Game.Shows("Skirmish"));

		Game.Click("Scenarios");
		Game.Click("Farmlands");
		Assert.True(Game.Shows(Arc.ScenarioStructure.ScenarioDescription));
		Game.Click("Play");
		Assert.Equal(GameState.Skirmish, Arc.GameCommand.CurrentState);
		// Farmlands plays on its fixed seed, not a random one.
		Assert.Equal(-23189, Arc.MapGen.mapSeed);
		foreach (var goal in new[] { "Collect 200 wood", "Collect 500 food", "Collect 50 stone", "5 citizens" })
			Assert.True(Game.Shows(goal), goal);
		Assert.False(Game.Shows("Destroy Enemy"));
		// Farmlands has no enemy objective and starts with no enemy buildings.
		Assert.Equal(0, Arc.EnemyBuildCommand.BuildCount);
	}

	[Fact]
	public void ObjectivesTickAsMetAndAllMetWinsWithNextMissionResumeAndMainMenu()
	{
		Game.Start();
		Scenario("Farmlands");
		// The first click on open land places the Keep.
		Game.ClickAt(Game.OpenLand(4, 4));
		Game.Do("key Escape");
		Game.Click("Resume");
		Arc.DataCommand.AddResource(0, 150);
		Game.Do("frames 1");
		// The starting 50 wood plus 150 makes 200, which meets the wood goal; the other goals stay
		// empty.
		Assert.Equal(new[] { "CheckboxFull", "CheckboxEmpty", "CheckboxEmpty", "CheckboxEmpty" }, new[] { "Wood", "Food", "Stone", "Citizen" }.Select(o => Check(o + "Objective")));
		Arc.DataCommand.AddResource(0, 20);
		Arc.DataCommand.AddResource(1, 480);
		Arc.DataCommand.AddResource(2, 40);
		Game.Do("frames 1");
		// Wood at 220, food at 530 and stone at 50 meet every resource goal, but the game does not
		// win yet.
		Assert.False(Arc.GameCommand.Paused);
		Game.Build("Labour", "House", Game.OpenLand(2, 2));
		Game.Do("frames 1");
		// Only after a House is built does the win pause the game.
		Assert.True(Arc.GameCommand.Paused);
		foreach (var caption in new[] { "You won!", "Next Mission", "Resume", "Main Menu" })
			Assert.True(Game.Shows(caption), caption);
		Assert.Contains(Engine.Playing, s => s.clip.name == "Victory");

		Game.Click("Resume");
		Game.Do("frames 20");
		Assert.False(Arc.GameCommand.Paused || Game.Shows("You won!"));
		// Resume keeps the won panel away; clearing ScenarioContinued brings it back on the next
		// frame, so Next Mission can be clicked.
		Arc.ScenarioStructure.ScenarioContinued = false;
		Game.Do("frames 1");
		Game.Click("Next Mission");
		Assert.Equal(GameState.MainMenu, Arc.GameCommand.CurrentState);
		// Next Mission goes back to the main menu with scenario 2 selected, whose description
		// starts with "Scouts".
		Assert.Equal(2, Arc.ScenarioStructure.ScenarioSelected);
		Assert.True(Game.Shows("Farmlands") && Game.Shows(Arc.ScenarioStructure.ScenarioDescription));
		Assert.StartsWith("Scouts", Arc.ScenarioStructure.ScenarioDescription);
	}

	[Fact]
	public void ASkirmishIsWonOnceEveryEnemyBuildingIsGone()
	{
		Game.Start();
		Game.PlaceKeep("Easy");
		Assert.Equal("CheckboxEmpty", Check("EnemyObjective"));
		while (Arc.EnemyBuildCommand.BuildCount > 0) Arc.EnemyBuildCommand.Buildings[0].Damage(100);
		Game.Do("frames 1");
		Assert.True(Arc.GameCommand.Paused && Game.Shows("You won!"));
		Game.Click("Main Menu");
		Assert.True(Game.Shows("NewGame"));
	}

	[Fact]
	public void LosingTheKeepShowsDefeatedWithRestartNextAndMainMenu()
	{
		Game.Start();
		Scenario("Prepare for the hunt");
		Game.ClickAt(Game.OpenLand(4, 4));
		Game.Buildings("Keep")[0].Damage(100);
		// Destroying the Keep pauses the game at once, with no frame passing.
		Assert.True(Arc.GameCommand.Paused);
		foreach (var caption in new[] { "Defeated", "Restart", "Next", "Main Menu" })
			Assert.True(Game.Shows(caption), caption);
		Assert.Contains(Engine.Playing, s => s.clip.name == "Defeat");

		Game.Click("Restart");
		Assert.False(Arc.GameCommand.Paused);
		// Restart plays scenario 2 again on its own seed and arms the Keep blueprint for placing.
		Assert.Equal(new[] { 2, -78988 }, new[] { Arc.ScenarioStructure.ScenarioSelected, Arc.MapGen.mapSeed });
		Assert.Equal("Keep", Arc.BuildCommand.CurrentBlueprint.FKType);

		Game.ClickAt(Game.OpenLand(4, 4));
		Game.Buildings("Keep")[0].Damage(100);
		Game.Click("Next");
		Assert.Equal(3, Arc.ScenarioStructure.ScenarioSelected);
		Assert.True(Game.Shows("Enemy Camps") && Game.Shows(Arc.ScenarioStructure.ScenarioDescription));

		Game.Click("Play");
		Game.Do("frames 100");
		Game.ClickAt(Game.OpenLand(4, 4));
		while (Arc.EnemyBuildCommand.BuildCount > 0) Arc.EnemyBuildCommand.Buildings[0].Damage(100);
		Game.Do("frames 1");
		// Enemy Camps offers no Next Mission when won, and no Next when defeated.
		Assert.True(Game.Shows("You won!") && Game.Shows("Resume"));
		Assert.False(Game.Shows("Next Mission"));
		Game.Click("Resume");
		Game.Buildings("Keep")[0].Damage(100);
		Assert.True(Game.Shows("Defeated"));
		Assert.False(Game.Shows("Next"));
		Game.Click("Main Menu");
		Assert.Equal(GameState.MainMenu, Arc.GameCommand.CurrentState);
		Assert.True(Game.Shows("NewGame"));
	}

	[Fact]
	public void AZeroGoalIsNoGoalAndASkirmishWithNoGoalsDoesNotWin()
	{
		Game.Start();
		Game.PlaceKeep("Peaceful");
		// A Peaceful skirmish has no goals: CheckScenario returns true, yet the game neither
		// pauses nor shows a win.
		Assert.True(Arc.ScenarioStructure.CheckScenario());
		Game.Do("frames 5");
		Assert.False(Arc.GameCommand.Paused || Game.Shows("You won!"));

		Game.Start();
		Scenario("Prepare for the hunt");
		Assert.True(Game.Shows("30 troops"));
		// This scenario has only a troop goal, so objectives with a zero goal are not shown, and
		// CheckScenario is false.
		Assert.DoesNotContain(Engine.Scene, o => o.name == "WoodObjective" || o.name == "CitizenObjective" || o.name == "EnemyObjective");
		Assert.False(Arc.ScenarioStructure.CheckScenario());
	}
}
