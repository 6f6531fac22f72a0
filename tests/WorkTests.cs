using System.Linq;
using UnityEngine;
using Xunit;

public class WorkTests
{
	/// <summary>
	/// Snapshot of only the live citizens: the first CurrentPopulation entries, rebuilt on every
	/// access so later reads see current state.
	/// </summary>
	static FKCitizen[] Citizens => Arc.CitizenCommand.Citizens.Take(Arc.CitizenCommand.CurrentPopulation).ToArray();

	[Fact]
	public void WorkplacesTakeTheNearestIdleCitizensWhoWorkAndBringResourcesBack()
	{
		Game.Start();
		var keep = Game.PlaceKeep();
		// Start positions are stored so the next checks can prove at least one citizen moved while
		// all stayed within 16 units of the keep.
		var starts = Citizens.Select(c => c.Pos).ToArray();
		Game.Do("frames 400");
		Assert.Contains(Citizens, c => !starts.Contains(c.Pos));
		Assert.All(Citizens, c => Assert.True(Vector2.Distance(c.Pos, keep) < 16));

		Arc.DataCommand.AddResource(0, 100);
		Game.Build("Labour", "House", Game.OpenLand(2, 2));
		Game.Build("Labour", "Woodcutter", Game.OpenLand(2, 2));
		Game.Build("Labour", "Stonecutter", Game.OpenLand(3, 3));
		Game.Build("Farming", "Farm", Game.OpenLand(4, 4));
		// Clicking confirms the last build, and two frames let jobs be handed out: one woodcutter,
		// two stonecutters and two farmers, each checked by job type and tint.
		Game.Do("click 1", "frames 2");
		Assert.Equal(1, Citizens.Count(c => c.Work?.FKType == "Woodcutter" && c.FKRenderer.color == new Color(175 / 255f, 1, 0, 1)));
		Assert.Equal(2, Citizens.Count(c => c.Work?.FKType == "Stonecutter" && c.FKRenderer.color == new Color(1, 185 / 255f, 165 / 255f, 1)));
		Assert.Equal(2, Citizens.Count(c => c.Work?.FKType == "Farm"));
		// Resources are read as strings and parsed; index 0 is reported as wood, 1 as food and 2
		// as stone.
		var before = Game.Resources.Select(int.Parse).ToArray();

		var cutter = Citizens.First(c => c.Work?.FKType == "Woodcutter");
		Game.Do("frames 150");
		Assert.NotNull(cutter.ActionObj);
		Assert.NotNull(cutter.Pathing.Path);
		Game.Do("frames 1400");
		var after = Game.Resources.Select(int.Parse).ToArray();
		// Each gain must be a whole number of loads, checked by remainder: wood in sixes, food and
		// stone in fives.
		Assert.True(after[0] > before[0] && (after[0] - before[0]) % 6 == 0, "wood " + after[0]);
		Assert.True(after[1] > before[1] && (after[1] - before[1]) % 5 == 0, "food " + after[1]);
		Assert.True(after[2] > before[2] && (after[2] - before[2]) % 5 == 0, "stone " + after[2]);

		// The trees and rocks at work are cut and all others claimed: the workers wait, then take one freed.
		var map = Arc.MapGen;
		// The objects now being worked are removed, and every remaining tree and rock is marked
		// claimed, so no worker can find a new one.
		foreach (var c in Citizens.Where(c => c.ActionObj != null)) c.ActionObj.RemoveObj();
		foreach (var obj in map.Trees.Take(map.TreeCount).Concat(map.Rocks.Take(map.RockCount))) obj.Worker = true;
		// Up to 2000 single frames run until no citizen holds an action object.
		for (int i = 0; i < 2000 && Citizens.Any(c => c.ActionObj != null); i++) Game.Do("frames 1");
		Assert.Empty(Engine.Errors);
		// First tree and rock whose GameObj still exists; freeing them should let the waiting
		// workers take them within five frames.
		var tree = map.Trees.First(t => t.GameObj);
		var rock = map.Rocks.First(r => r.GameObj);
		tree.Worker = rock.Worker = false;
		Game.Do("frames 5");
		Assert.Contains(Citizens, c => c.Work?.FKType == "Woodcutter" && c.ActionObj == tree);
		Assert.Contains(Citizens, c => c.Work?.FKType == "Stonecutter" && c.ActionObj == rock);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TreesAndRocksLoseFiveAHitAndGoAtZeroFreeingTheirTiles()
	{
		Game.Start();
		Game.Skirmish();
		var tree = Arc.MapGen.Trees[0];
		// Nineteen hits leave the tree standing with its tile still 2; the twentieth fells it, and
		// after a frame the tile reads 0.
		for (int i = 0; i < 19; i++) tree.RunningActions();
		Assert.Contains(Engine.Playing, s => s.clip.name == "Wood Chop");
		Assert.Equal(2, Arc.MapGen.Tileset[(int)tree.Pos.x, (int)tree.Pos.y]);
		tree.RunningActions();
		// A frame is needed because the GameObj is only gone after the frame ends.
		Game.Do("frames 1");
		Assert.False(tree.GameObj);
		Assert.Equal(0, Arc.MapGen.Tileset[(int)tree.Pos.x, (int)tree.Pos.y]);

		var rock = Arc.MapGen.Rocks[0];
		// A rock survives 99 hits and goes on the hundredth.
		for (int i = 0; i < 99; i++) rock.RunningActions();
		Game.Do("frames 1");
		Assert.True(rock.GameObj);
		rock.RunningActions();
		Game.Do("frames 1");
		Assert.False(rock.GameObj);
	}

	[Fact]
	public void ResourceChangesSendThatManyParticlesFromTheirIcon()
	{
		Game.Start();
		Game.PlaceKeep();
		Game.Build("Labour", "Woodcutter", Game.OpenLand(2, 2));
		Arc.DataCommand.AddResource(1, 5);
		Game.Do("frames 25");
		var wood = Engine.Scene.First(o => o.name == "Wood Resource Icon").transform.position;
		var food = Engine.Scene.First(o => o.name == "Food Resource Icon").transform.position;
		var costs = Engine.Scene.Where(o => o.name == "ResourceCost0").ToArray();
		// The Woodcutter cost sends 10 ResourceCost0 particles from the wood icon, and adding 5
		// food sends five Resource1 particles from the food icon; all are gone 60 frames later.
		Assert.Equal(10, costs.Length);
		Assert.All(costs, p => Assert.Equal((Vector2)wood, (Vector2)p.transform.position));
		Assert.Equal(5, Engine.Scene.Count(o => o.name == "Resource1" && (Vector2)o.transform.position == (Vector2)food));
		Game.Do("frames 60");
		Assert.DoesNotContain(Engine.Scene, o => o.name == "ResourceCost0" || o.name == "Resource1");
	}

	[Fact]
	public void PathsGoRoundObstaclesAndNoPathReachesAClosedInTile()
	{
		Game.Start();
		Game.PlaceKeep();
		var map = Arc.MapGen;
		var corner = Game.OpenLand(13, 13) - new Vector2(6, 6);
		// A 1-by-9 wall of tile value 6 splits the area between start and destination, so a valid
		// path must pass above or below its ends.
		map.UpdateTileset(corner + new Vector2(6, 2), new Vector2(1, 9), 6);
		var pathing = new Pathing { Pos = corner + new Vector2(2, 6), Dest = corner + new Vector2(10, 6) };
		Assert.True(pathing.CreatePath(7));
		Assert.Equal(pathing.Dest, pathing.Path.Last().Pos);
		Assert.All(pathing.Path, n => Assert.True(map.CheckPath(7, (int)n.Pos.x, (int)n.Pos.y)));
		Assert.Contains(pathing.Path, n => n.Pos.y < corner.y + 2 || n.Pos.y > corner.y + 10);

		// A 3-by-3 block around the destination, with only its centre reset to 0, leaves the
		// destination open but enclosed, so CreatePath fails and clears Path.
		map.UpdateTileset(corner + new Vector2(9, 5), new Vector2(3, 3), 6);
		map.UpdateTileset(corner + new Vector2(10, 6), Vector2.one, 0);
		Assert.False(pathing.CreatePath(7));
		Assert.Null(pathing.Path);
	}

	[Fact]
	public void JobsGoToTheNearestIdleCitizensAndRemovedJobsAreNoLongerHandedOut()
	{
		Game.Start();
		var keep = Game.PlaceKeep();
		Arc.DataCommand.AddResource(0, 100);
		Game.Build("Labour", "Stonecutter", Game.OpenLand(3, 3));
		Game.Do("click 1", "frames 1");
		var stonecutter = Game.Buildings("Stonecutter")[0];
		var workers = Citizens.Where(c => c.Work == stonecutter).ToArray();
		Assert.Equal(2, workers.Length);
		Assert.Equal(2, stonecutter.Workers);
		var idle = Citizens.Single(c => c.Work == null);
		// Exactly one citizen stays idle, and both stonecutters must be at least as close to the
		// building as that citizen.
		Assert.All(workers, w => Assert.True(Vector2.Distance(w.Pos, stonecutter.Pos) <= Vector2.Distance(idle.Pos, stonecutter.Pos)));

		Arc.BuildCommand.Add("Woodcutter", "Labour", BuildReferences.LabourCosts[0]);
		// The blueprint is taken and cleared from the build command so it is never placed, then
		// added and removed as a job along with the stonecutter's job; the idle citizen must stay
		// unassigned.
		var woodcutter = Arc.BuildCommand.CurrentBlueprint;
		Arc.BuildCommand.CurrentBlueprint = null;
		Arc.CitizenCommand.AddJob(woodcutter);
		Arc.CitizenCommand.RemoveJob(woodcutter);
		Arc.CitizenCommand.RemoveJob(stonecutter);
		Game.Do("frames 5");
		Assert.Null(idle.Work);
	}
}
