/*
 * Tests the building side of a skirmish end to end. Each scenario begins with Game.Start, drives
 * the game with menu clicks, map clicks, drags and key commands, advances frames, and then checks
 * the state exposed under Arc: resources, the held blueprint, building lists, citizens and the
 * map's Tileset. Resources are read both as the three strings the game shows and as the
 * DataCommand array. Several tests end by asserting that Engine.Errors is empty, so no error was
 * logged during play. Some steps bypass the UI and call BuildCommand or MapGen directly to reach
 * states that clicks cannot reach quickly.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BuildTests
{
	/// <summary>
	/// Only the first BuildCount entries of Buildings are live, so slots past that count are left
	/// out of the tally.
	/// </summary>
	static int Crypts => Enumerable.Range(0, Arc.EnemyBuildCommand.BuildCount).Count(i => Arc.EnemyBuildCommand.Buildings[i].FKType == "Crypt");

	[Fact]
	public void ADifficultyStartsASkirmishWithBarsObjectiveCryptsAndAKeepBlueprint()
	{
		Game.Start();
		Game.Click("NewGame");
		Game.Click("Skirmish");
		foreach (var caption in new[] { "Peaceful", "Easy", "Normal", "Hard", "Back" })
			Assert.True(Game.Shows(caption), caption);
		// Set before the difficulty click, because the skirmish map is generated on that click. A
		// fixed seed keeps that map the same on every run.
		Arc.MapGen.customSeed = true;
		Arc.MapGen.mapSeed = 1234;
		Game.Click("Hard");
		Game.Do("frames 10");

		Assert.Equal(GameState.Skirmish, Arc.GameCommand.CurrentState);
		// Hard opens with 50, 50 and 10 in the three resource slots.
		Assert.Equal(new[] { "50", "50", "10" }, Game.Resources);
		Assert.True(Game.Shows("Labour Build Sprite") && Game.Shows("Farming Build Sprite") && Game.Shows("Defense Build Sprite"));
		Assert.True(Game.Shows("Destroy Enemy"));
		Assert.True(Crypts >= 6);
		// Four hundred frames give the ambient theme time to start and let the Keep blueprint
		// become the held one.
		Game.Do("frames 400");
		Assert.Contains(Engine.Playing, s => s.clip.name == "FK Theme (Ambient)");
		Assert.Equal("Keep", Arc.BuildCommand.CurrentBlueprint.FKType);
		// The Keep blueprint sits two tiles down and left of the pointed tile: pointing at 120,
		// 130 puts its Pos at 118, 128, which centres the four by four Keep on the pointer.
		Game.Point(new Vector2(120, 130));
		Game.Do("frames 1");
		Assert.Equal(new Vector2(118, 128), Arc.BuildCommand.CurrentBlueprint.Pos);

		// A second Game.Start begins a fresh scenario. Peaceful must give no enemy objective and
		// no crypts.
		Game.Start();
		Game.Skirmish("Peaceful");
		Assert.False(Game.Shows("Destroy Enemy"));
		Assert.Equal(0, Crypts);
		Assert.Empty(Engine.Errors);

		// Room for fewer crypts than Easy asks for: the map is made with as many as fit.
		Game.Start();
		// Capping the enemy list at one slot before Easy is chosen leaves room for a single
		// building, and that building must be a crypt.
		Arc.EnemyBuildCommand.MaxBuildings = 1;
		Game.Click("NewGame");
		Game.Click("Skirmish");
		Game.Click("Easy");
		Assert.Equal("Crypt", Assert.Single(Arc.EnemyBuildCommand.Buildings).FKType);
	}

	[Fact]
	public void AClickOnOpenLandPlacesTheKeepWithThreeCitizensButNotOnWater()
	{
		Game.Start();
		Game.Skirmish();
		// A click on water must neither place the Keep nor add citizens.
		var water = Game.Water();
		Game.View(water);
		Game.ClickAt(water);
		Assert.False(Arc.BuildCommand.KeepPlaced);
		Assert.Equal(0, Arc.CitizenCommand.CurrentPopulation);

		// A four by four patch of open land is requested. The Keep lands two tiles down and left
		// of the clicked point, and its three starting citizens appear within 5 of that point.
		var keep = Game.OpenLand(4, 4);
		Game.ClickAt(keep);
		Assert.True(Arc.BuildCommand.KeepPlaced);
		Assert.Null(Arc.BuildCommand.CurrentBlueprint);
		Assert.Equal(keep - new Vector2(2, 2), Game.Buildings("Keep")[0].Pos);
		Assert.Equal(3, Arc.CitizenCommand.CurrentPopulation);
		Assert.All(Arc.CitizenCommand.Citizens.Take(3), c => Assert.True(Vector2.Distance(c.Pos, keep) < 5));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void BuildBarCategoriesHoverSelectPlaceSpendQueueRefuseCancelAndClose()
	{
		Game.Start();
		// PlaceKeep returns the Keep's clicked point, used later to try a click on an occupied
		// tile.
		var keep = Game.PlaceKeep();
		Game.Click("Labour Build Sprite");
		Assert.True(Game.Shows("Woodcutter Build Sprite") && Game.Shows("Stonecutter Build Sprite") && Game.Shows("House Build Sprite"));
		var woodcutterButton = Game.Find("Woodcutter Build Sprite");
		// Moving the mouse over the button and running a frame brings up the tooltip with the name
		// and cost.
		Game.Do($"mouse {woodcutterButton.X} {woodcutterButton.Y}", "frames 1");
		Assert.True(Game.Shows("Woodcutter\n10 Wood"));

		Game.Click("Woodcutter Build Sprite");
		Assert.Equal("Woodcutter", Arc.BuildCommand.CurrentBlueprint.FKType);
		var site = Game.OpenLand(2, 2);
		Game.Point(site);
		Game.Do("frames 1");
		Assert.True(Game.Shows("Produces Wood"));
		// Placing spends 10 of the first resource, 50 to 40. The Woodcutter blueprint stays held
		// and unplaced, so another can be placed straight away.
		Game.ClickAt(site);
		Assert.Single(Game.Buildings("Woodcutter"));
		Assert.Equal(new[] { "40", "50", "10" }, Game.Resources);
		Assert.Equal("Woodcutter", Arc.BuildCommand.CurrentBlueprint.FKType);
		Assert.False(Arc.BuildCommand.CurrentBlueprint.Placed);

		// A second Woodcutter on the Keep's tile is refused, and nothing is spent.
		Game.ClickAt(keep);
		Assert.Single(Game.Buildings("Woodcutter"));
		Assert.Equal("40", Game.Resources[0]);

		// A House costs 20 of the first resource and 30 of the second, so 40, 50 becomes 20, 20.
		// The next House needs 30 of the second but only 20 is left, so that click places nothing
		// and the counts stay.
		Game.Click("House Build Sprite");
		Game.ClickAt(Game.OpenLand(2, 2));
		Assert.Equal(new[] { "20", "20", "10" }, Game.Resources);
		Game.ClickAt(Game.OpenLand(2, 2));
		Assert.Single(Game.Buildings("House"));
		Assert.Equal(new[] { "20", "20", "10" }, Game.Resources);

		// Button 1 drops the held blueprint while the Labour category stays open. Clicking the
		// category's sprite again closes it.
		Game.Do("click 1", "frames 1");
		Assert.Null(Arc.BuildCommand.CurrentBlueprint);
		Assert.True(Game.Shows("House Build Sprite"));
		Game.Click("Labour Build Sprite");
		Assert.False(Game.Shows("House Build Sprite"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void DraggingAStoneWallPlacesOneWallATileAlongTheLongerAxisAndAClickPlacesOne()
	{
		// A drag spanning 4 along x and 1 along y follows the longer axis. It places four walls in
		// one row at y = start.y - 1, with x from start.x - 1 to start.x + 2. Each wall costs 1 of
		// the third resource (10 to 6) and writes 6 into the tileset beneath it.
		Game.Start();
		Game.PlaceKeep();
		var start = Game.OpenLand(9, 3);
		Game.Click("Defense Build Sprite");
		Game.Click("StoneWall Build Sprite");
		Game.Drag(start, start + new Vector2(4, 1));
		var walls = Game.Buildings("StoneWall").Select(w => w.Pos).OrderBy(p => p.x).ToArray();
		Assert.Equal(Enumerable.Range(0, 4).Select(i => start + new Vector2(i - 1, -1)).ToArray(), walls);
		Assert.Equal("6", Game.Resources[2]);
		Assert.All(walls, w => Assert.Equal(6, Arc.MapGen.Tileset[(int)w.x, (int)w.y]));

		// A plain click while the wall blueprint is still held places a fifth wall for 1 more, and
		// the blueprint is kept.
		Game.ClickAt(start + new Vector2(0, 3));
		Assert.Equal(5, Game.Buildings("StoneWall").Length);
		Assert.Equal("5", Game.Resources[2]);
		Assert.Equal("StoneWall", Arc.BuildCommand.CurrentBlueprint.FKType);
	}

	[Fact]
	public void RSwapsTheGateBlueprintAndAGateReplacesTheWallsUnderIt()
	{
		Game.Start();
		Game.PlaceKeep();
		// Extra first and third resources make five walls and the gate affordable.
		Arc.DataCommand.AddResource(0, 50);
		Arc.DataCommand.AddResource(2, 50);
		var start = Game.OpenLand(9, 3);
		Game.Click("Defense Build Sprite");
		Game.Click("StoneWall Build Sprite");
		Game.Drag(start, start + new Vector2(5, 0));
		Assert.Equal(5, Game.Buildings("StoneWall").Length);

		Game.Click("Gate Build Sprite");
		Assert.Equal("Gate", Arc.BuildCommand.CurrentBlueprint.FKType);
		Game.Point(start + new Vector2(2, 0));
		// Each R press swaps Gate and GateRight; GateRight is one tile wide and three tall.
		Game.Do("key r", "frames 1");
		Assert.Equal("GateRight", Arc.BuildCommand.CurrentBlueprint.FKType);
		Assert.Equal(new Vector2(1, 3), Arc.BuildCommand.CurrentBlueprint.Size);
		Game.Do("key r", "frames 1");
		Assert.Equal("Gate", Arc.BuildCommand.CurrentBlueprint.FKType);

		// Placed at start + (2, 0), the gate gets Pos start - (1, 1), the row and first column of
		// the five walls, and it removes them all. The five tiles it covers then read 15, 15, 17,
		// 15, 15.
		Game.ClickAt(start + new Vector2(2, 0));
		var gate = Assert.Single(Game.Buildings("Gate"));
		Assert.Equal(start - Vector2.one, gate.Pos);
		Assert.Empty(Game.Buildings("StoneWall"));
		int x = (int)gate.Pos.x, y = (int)gate.Pos.y;
		Assert.Equal(new[] { 15, 15, 17, 15, 15 }, Enumerable.Range(x, 5).Select(i => Arc.MapGen.Tileset[i, y]).ToArray());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void PlacingAHouseAddsThreeCitizens()
	{
		Game.Start();
		Game.PlaceKeep();
		// The Keep already brought three citizens, so there are six after the House, and exactly
		// three of the first six name the House as Home.
		Game.Build("Labour", "House", Game.OpenLand(2, 2));
		var house = Assert.Single(Game.Buildings("House"));
		Assert.Equal(6, Arc.CitizenCommand.CurrentPopulation);
		Assert.Equal(3, Arc.CitizenCommand.Citizens.Take(6).Count(c => c.Home == house));
	}

	[Fact]
	public void ABuildingWindowOffersItsActionsAndDismantleRefundsThreeQuarters()
	{
		Game.Start();
		var keep = Game.PlaceKeep();
		// After these additions the resources are 150, 50, 40. Two Woodcutters at 10 each and a
		// Baracks at 50 of the first and 20 of the third leave the 80, 50, 20 checked below.
		Arc.DataCommand.AddResource(0, 100);
		Arc.DataCommand.AddResource(2, 30);
		Game.Build("Labour", "Woodcutter", Game.OpenLand(2, 2));
		// The Woodcutter blueprint is still held, so this click places a second one.
		Game.ClickAt(Game.OpenLand(2, 2));
		Game.Build("Defense", "Baracks", Game.OpenLand(3, 3));
		Game.Do("click 1", "frames 1");
		var baracks = Assert.Single(Game.Buildings("Baracks"));
		Game.ClickAt(baracks.Pos);
		Assert.True(Game.Shows("Dismantle Sub") && Game.Shows("Build Troop Sub") && Game.Shows("Build Archer Sub"));
		// Hovering over Build Troop shows its cost of 5 Food and 1 Stone.
		var troop = Game.Find("Build Troop Sub");
		Game.Do($"mouse {troop.X} {troop.Y}", "frames 1");
		Assert.True(Game.Shows("Build Troop\n5 Food\n1 Stone"));
		// A click 8 tiles below the Baracks closes its window. Reopening it and then clicking the
		// Keep leaves no Dismantle shown either.
		Game.ClickAt(baracks.Pos + new Vector2(0, -8));
		Assert.False(Game.Shows("Dismantle Sub"));
		Game.ClickAt(baracks.Pos);
		Game.ClickAt(keep);
		Assert.False(Game.Shows("Dismantle Sub"));

		var woodcutters = Game.Buildings("Woodcutter");
		Assert.Equal(new[] { "80", "50", "20" }, Game.Resources);
		Game.ClickAt(woodcutters[0].Pos);
		Assert.True(Game.Shows("Dismantle Sub"));
		Assert.False(Game.Shows("Build Troop Sub"));
		// Dismantling refunds three quarters of the cost: 7.5 of the Woodcutter's 10 comes back as
		// 8 (80 to 88), and its tile reads 0 again.
		Game.Click("Dismantle Sub");
		Assert.Equal(new[] { woodcutters[1] }, Game.Buildings("Woodcutter"));
		Assert.Equal(new[] { "88", "50", "20" }, Game.Resources);
		Assert.Equal(0, Arc.MapGen.Tileset[(int)woodcutters[0].Pos.x, (int)woodcutters[0].Pos.y]);
		Assert.False(Game.Shows("Dismantle Sub"));
		Game.ClickAt(woodcutters[1].Pos);
		Game.Click("Dismantle Sub");
		Game.Build("Farming", "Farm", Game.OpenLand(4, 4));
		Game.Do("click 1", "frames 1");
		// The Baracks refund shows in the third slot: 15 of its 20 brings 20 to 35.
		Game.ClickAt(baracks.Pos);
		Game.Click("Dismantle Sub");
		Assert.Empty(Game.Buildings("Baracks"));
		Assert.Single(Game.Buildings("Farm"));
		Assert.Equal(new[] { "109", "50", "35" }, Game.Resources);
		// With both Woodcutters gone, none of the first three citizens still works at one after
		// 600 frames.
		Game.Do("frames 600");
		Assert.DoesNotContain(Arc.CitizenCommand.Citizens.Take(3), c => c.Work?.FKType == "Woodcutter");

		// Walls on the open tiles nearest the view fill the list to its 1000, then one goes.
		var centre = (Vector2)Arc.CameraControl.MainCam.transform.position;
		// Index i covers the 256 by 256 map with x = i % 256 and y = i / 256. Only tiles reading 0
		// are kept, nearest the camera first, and just enough of them to bring BuildCount to 1000.
		var tiles = Enumerable.Range(0, 256 * 256).Select(i => new Vector2(i % 256, i / 256)).Where(t => Arc.MapGen.Tileset[(int)t.x, (int)t.y] == 0)
			.OrderBy(t => Vector2.Distance(t, centre)).Take(1000 - Arc.BuildCommand.BuildCount).ToArray();
		foreach (var tile in tiles)
		{
			// Each wall becomes the held blueprint and is set down with SetInitPos one tile up and
			// right of the tile, so its Pos is the tile itself. It is then released so the next
			// Add does not replace it.
			Arc.BuildCommand.Add("StoneWall", "Defense", new[] { 0, 0, 1, 0 });
			Arc.BuildCommand.CurrentBlueprint.SetInitPos((int)tile.x + 1, (int)tile.y + 1);
			Arc.BuildCommand.CurrentBlueprint = null;
		}
		Game.ClickAt(tiles[0]);
		Game.Click("Dismantle Sub");
		// Dismantling the wall on the nearest tile leaves 999 buildings, exactly one listed tile
		// back at 0, and no wall on that tile.
		Assert.Equal(999, Arc.BuildCommand.BuildCount);
		var gone = Assert.Single(tiles, t => Arc.MapGen.Tileset[(int)t.x, (int)t.y] == 0);
		Assert.DoesNotContain(Game.Buildings("StoneWall"), w => w.Pos == gone);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TilesetChecksTakeOpenLandRefuseWaterAndEdgesAndLetOnlyGatesOverWalls()
	{
		Game.Start();
		Game.PlaceKeep();
		var map = Arc.MapGen;
		var corner = Game.OpenLand(1, 3) - new Vector2(1, 2);
		// An open one by three column passes with code 4. A three by three box at x 254 would run
		// past the 256-wide map and fails, and water fails even with 15.
		Assert.True(map.CheckTileset(corner, new Vector2(1, 3), 4));
		Assert.False(map.CheckTileset(new Vector2(254, 100), new Vector2(3, 3), 4));
		var water = Game.Water();
		Assert.False(map.CheckTileset(water, Vector2.one, 15));

		// Three walls are stacked up the same column, placed as in the dismantle test.
		for (int i = 0; i < 3; i++)
		{
			Arc.BuildCommand.Add("StoneWall", "Defense", new[] { 0, 0, 1, 0 });
			Arc.BuildCommand.CurrentBlueprint.SetInitPos((int)corner.x + 1, (int)corner.y + 1 + i);
			Arc.BuildCommand.CurrentBlueprint = null;
		}
		// With walls underneath, code 4 is refused while 15 and 16 are accepted. Writing 16 over
		// the column gives 16, 17, 16 and removes the walls.
		Assert.False(map.CheckTileset(corner, new Vector2(1, 3), 4));
		Assert.True(map.CheckTileset(corner, new Vector2(1, 3), 15) && map.CheckTileset(corner, new Vector2(1, 3), 16));

		map.UpdateTileset(corner, new Vector2(1, 3), 16);
		Assert.Equal(new[] { 16, 17, 16 }, Enumerable.Range(0, 3).Select(i => map.Tileset[(int)corner.x, (int)corner.y + i]).ToArray());
		Assert.Empty(Game.Buildings("StoneWall"));
	}

	[Fact]
	public void CostsAreCheckedWithoutSpendingSpentAllOrNothingAndOneBlueprintIsHeld()
	{
		Game.Start();
		Game.PlaceKeep();
		var build = Arc.BuildCommand;
		// With false the costs are only compared. With true, a shortfall in any slot (here 51
		// against 50) spends nothing. When every slot is covered, all are spent: 50 - 10, 50 - 20
		// and 10 - 5.
		Assert.True(build.CheckCosts(new[] { 50, 50, 10, 0 }, false));
		Assert.False(build.CheckCosts(new[] { 10, 51, 0, 0 }, true));
		Assert.Equal(new[] { 50, 50, 10 }, Arc.DataCommand.GameResources);
		Assert.True(build.CheckCosts(new[] { 10, 20, 5, 2 }, true));
		Assert.Equal(new[] { 40, 30, 5 }, Arc.DataCommand.GameResources);

		// Adding a Farm while a House blueprint is held replaces the House. The count grows by
		// one, not two, the Farm takes the House's slot, and after a frame the House's object is
		// gone. RemoveBlueprint then drops the held Farm and frees its slot.
		int count = build.BuildCount;
		build.Add("House", "Labour", BuildReferences.LabourCosts[2]);
		var house = build.CurrentBlueprint;
		build.Add("Farm", "Farming", BuildReferences.FarmingCosts[0]);
		Assert.Equal(count + 1, build.BuildCount);
		Assert.Equal("Farm", build.Buildings[count].FKType);
		Game.Do("frames 1");
		Assert.False(house.GameObj);
		build.RemoveBlueprint();
		Assert.Equal(count, build.BuildCount);
		Assert.Null(build.CurrentBlueprint);
	}
}
