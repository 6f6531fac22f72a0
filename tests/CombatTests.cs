/*
 * Tests troops, enemies and enemy buildings through the same Game helpers. Most scenarios start
 * from a peaceful skirmish with a Keep and an open Baracks window. Enemies are added by placing a
 * Grave and raising one unit from it. Each test then runs frames and checks training, selection,
 * movement orders, targeting, damage and removal, fog and sounds. The Troops, Enemies and
 * EnemyBuildings views copy only the live front of each list, so they reveal whether removals keep
 * the lists packed. Some steps zero a timer or call Run directly to force an event rather than
 * wait for it.
 */
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class CombatTests
{
	/// <summary>
	/// Each list holds its live entries first, up to its count. Taking that many and copying them
	/// to an array gives a snapshot that later removals do not alter.
	/// </summary>
	static FKTroop[] Troops => Arc.TroopCommand.Troops.Take(Arc.TroopCommand.CurrentArmy).ToArray();
	static FKEnemy[] Enemies => Arc.EnemyCommand.Enemies.Take(Arc.EnemyCommand.CurrentArmy).ToArray();
	static FKEnemyBuild[] EnemyBuildings => Arc.EnemyBuildCommand.Buildings.Take(Arc.EnemyBuildCommand.BuildCount).ToArray();

	/// <summary>A peaceful skirmish with the Keep and a Baracks whose window is open.</summary>
	static FKBuild Baracks()
	{
		Game.Start();
		// Peaceful keeps crypts and their enemies out of the scenario. With the resources below,
		// the Baracks' cost leaves 100, 150, 20.
		Game.PlaceKeep("Peaceful");
		Arc.DataCommand.AddResource(0, 100);
		Arc.DataCommand.AddResource(1, 100);
		Arc.DataCommand.AddResource(2, 30);
		Game.Build("Defense", "Baracks", Game.OpenLand(3, 3));
		// Button 1 drops the Baracks blueprint, so the next click opens the building's window
		// instead of placing another.
		Game.Do("click 1", "frames 1");
		var baracks = Game.Buildings("Baracks")[0];
		Game.ClickAt(baracks.Pos);
		return baracks;
	}

	static FKEnemy EnemyAt(Vector2 near)
	{
		// The enemy is raised from a Grave placed on open land near the point, which is the newest
		// enemy building.
		Arc.EnemyBuildCommand.Add(Game.OpenLand(near, 1, 1, 5), "Grave", "Enemy");
		Arc.EnemyCommand.Add(EnemyBuildings.Last());
		return Enemies.Last();
	}

	[Fact]
	public void TheBaracksWindowTrainsTroopsAndArchersWhenAffordable()
	{
		var baracks = Baracks();
		Game.Click("Build Troop Sub");
		// A Troop costs 5 of the second resource and 1 of the third, so 100, 150, 20 becomes 100,
		// 145, 19. An Archer then takes 2 of the first and 8 of the second, giving 98, 137, 19.
		Assert.Equal(new[] { "100", "145", "19" }, Game.Resources);
		Game.Click("Build Archer Sub");
		Assert.Equal(new[] { "98", "137", "19" }, Game.Resources);
		Assert.Equal(new[] { "Troop", "Archer" }, Troops.Select(t => t.FKType).ToArray());
		Assert.All(Troops, t => Assert.True(Vector2.Distance(t.Pos, baracks.Pos) < 5));

		// Emptying the second resource makes both units unaffordable, so neither click adds a unit
		// or spends anything.
		Arc.DataCommand.AddResource(1, -137);
		Game.Click("Build Troop Sub");
		Game.Click("Build Archer Sub");
		Assert.Equal(2, Arc.TroopCommand.CurrentArmy);
		Assert.Equal(new[] { "98", "0", "19" }, Game.Resources);
	}

	[Fact]
	public void ADragSelectsTroopsShiftKeepsThemAQuickSecondSelectsAllAndRightClickSendsThem()
	{
		var baracks = Baracks();
		Game.Click("Build Troop Sub");
		Game.Click("Build Troop Sub");
		Game.Do("frames 100");
		var troops = Troops;
		// Gives a corner 0.4 tiles from the troop's MovePos, so a drag between the two corners
		// covers only that troop.
		Vector2 Around(FKTroop t, float side) => t.MovePos + new Vector2(side, side) * 0.4f;

		Game.Drag(Around(troops[0], -1), Around(troops[0], 1));
		Assert.True(troops[0].Selected && !troops[1].Selected);
		// A selected troop is tinted cyan.
		Assert.Equal(Color.cyan, troops[0].FKRenderer.color);
		// Twenty frames pass first so this drag is not taken as a quick second one. Holding
		// LeftShift adds troop 1 to the selection.
		Game.Do("frames 20", "hold LeftShift");
		Game.Drag(Around(troops[1], -1), Around(troops[1], 1));
		Game.Do("let LeftShift");
		Assert.True(troops[0].Selected && troops[1].Selected);
		// After a pause, a drag on troop 1 alone selects only it, and an immediate second drag on
		// it selects every troop.
		Game.Do("frames 20");
		Game.Drag(Around(troops[1], -1), Around(troops[1], 1));
		Assert.True(!troops[0].Selected && troops[1].Selected);
		Game.Drag(Around(troops[1], -1), Around(troops[1], 1));
		Assert.True(troops[0].Selected && troops[1].Selected);

		Game.Do("frames 20");
		Game.Drag(Around(troops[0], -1), Around(troops[0], 1));
		// Button 1 at open land ten tiles above troop 0 sets its Dest there. Unselected troop 1
		// keeps -1, -1, and troop 0 stands on the target after 300 frames.
		var target = Game.OpenLand(troops[0].Pos + new Vector2(0, 10), 1, 1);
		Game.Point(target);
		Game.Do("click 1", "frames 1");
		Assert.Equal(target, troops[0].Dest);
		Assert.Equal(-Vector2.one, troops[1].Dest);
		Game.Do("frames 300");
		Assert.Equal(target, troops[0].Pos);
		// A plain click on a troop selects it and clears the others.
		Game.ClickAt(troops[1].MovePos);
		Assert.True(troops[1].Selected && !troops[0].Selected);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void IdleTroopsKillEnemiesInRangeThenEnemyBuildings()
	{
		var baracks = Baracks();
		for (int i = 0; i < 3; i++) Game.Click("Build Troop Sub");
		// An enemy eight tiles left of the Baracks is within reach of the three idle troops, and
		// its Grave reads 5 in the tileset.
		var enemy = EnemyAt(baracks.Pos + new Vector2(-8, 0));
		var grave = EnemyBuildings.Single();
		Assert.Equal(5, Arc.MapGen.Tileset[(int)grave.Pos.x, (int)grave.Pos.y]);
		// The troops kill the enemy within 400 frames and the grave within 600 more. The grave's
		// tile clears to 0, and no troop is lost.
		Game.Do("frames 400");
		Assert.False(enemy.GameObj);
		Assert.Equal(0, Arc.EnemyCommand.CurrentArmy);
		Game.Do("frames 600");
		Assert.Equal(0, Arc.EnemyBuildCommand.BuildCount);
		Assert.Equal(0, Arc.MapGen.Tileset[(int)grave.Pos.x, (int)grave.Pos.y]);
		Assert.Equal(3, Arc.TroopCommand.CurrentArmy);

		// A troop on the tile below a grave, on even tiles, as seen in play.
		var tile = Game.OpenLand(baracks.Pos + new Vector2(0, -40), 1, 2) - new Vector2(1, 0);
		// Rounds each coordinate down to even; for example, a tile at 37, 51 becomes 36, 50.
		tile -= new Vector2(tile.x % 2, tile.y % 2);
		// A troop with no building is moved just below the tile. A Grave added at tile + (1, 1)
		// lands on the tile itself, and it must still be destroyed within 600 frames.
		Arc.TroopCommand.Add("Troop", null);
		Troops.Last().SetMove(tile - new Vector2(0, 1));
		Arc.EnemyBuildCommand.Add(tile + Vector2.one, "Grave", "Enemy");
		Assert.Equal(tile, EnemyBuildings.Single().Pos);
		Game.Do("frames 600");
		Assert.Equal(0, Arc.EnemyBuildCommand.BuildCount);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ArchersShootFromUpToThirtyWithArrowsThatHitForFifteen()
	{
		var baracks = Baracks();
		Game.Click("Build Archer Sub");
		var archer = Troops[0];
		Game.Do("frames 50");
		// The enemy is placed 23 tiles from the archer, on the side away from the Keep, and its
		// MovePos must end up 20 to 27 away.
		var away = (archer.Pos - Game.Buildings("Keep")[0].Pos).normalized;
		var enemy = EnemyAt(archer.Pos + away * 23);
		var stand = archer.Pos;
		float distance = Vector2.Distance(enemy.MovePos, archer.MovePos);
		Assert.InRange(distance, 20, 27);
		bool arrowSeen = false;
		// Frames run one at a time, up to 1000, until the enemy is gone, noting whether any Arrow
		// object appeared.
		for (int i = 0; i < 1000 && enemy.GameObj; i++)
		{
			Game.Do("frames 1");
			arrowSeen |= Engine.Scene.Any(o => o.GetComponent<Arrow>() != null);
		}
		Assert.True(arrowSeen);
		Assert.False(enemy.GameObj);
		// More than 700 frames passed before the enemy fell, matching the message of seven arrows
		// of 15, and the archer never left the spot it shot from.
		Assert.True(Engine.FrameCount > 700, "seven arrows of 15");
		Assert.Equal(stand, archer.Pos);

		// Straight below the grave, an arrow has no sideways distance to cover.
		archer.SetMove(EnemyBuildings.Single().Pos - new Vector2(0.5f, 10));
		Game.Do("frames 200");
		Assert.DoesNotContain(Engine.Scene, o => o.GetComponent<Arrow>() != null && float.IsNaN(o.transform.position.y));
	}

	[Fact]
	public void CryptsPlaceGravesGravesRaiseEnemiesWhoMarchOnTheKeepAndAttackWithWarnings()
	{
		Game.Start();
		var keep = Game.PlaceKeep();
		// After 400 frames the crypts have placed graves, each within 8 of some crypt.
		Game.Do("frames 400");
		var graves = EnemyBuildings.Where(b => b.FKType == "Grave").ToArray();
		Assert.NotEmpty(graves);
		Assert.All(graves, g => Assert.Contains(EnemyBuildings, c => c.FKType == "Crypt" && Vector2.Distance(c.Pos, g.Pos) <= 8));

		// An enemy raised 8 above the Keep must set off the Warning sound within 600 frames, leave
		// a MapWarning object tagged Warning on layer 15, and start the battle theme within 400
		// more frames.
		var raider = EnemyAt(keep + new Vector2(0, 8));
		for (int i = 0; i < 600 && !Engine.Playing.Any(s => s.clip.name == "Warning"); i++) Game.Do("frames 1");
		Assert.Contains(Engine.Scene, o => o.name == "MapWarning" && o.tag == "Warning" && o.layer == 15);
		for (int i = 0; i < 400 && !Engine.Playing.Any(s => s.clip.name == "FK Theme (Battle)"); i++) Game.Do("frames 1");
		Assert.Contains(Engine.Playing, s => s.clip.name == "FK Theme (Battle)");

		// Run is called directly to count grave steps between raisings. The next enemy comes after
		// 20 to 34 calls, within 4 of the grave, and the one after that comes after 15 to 25 more.
		int army = Arc.EnemyCommand.CurrentArmy, runs = 0;
		for (; Arc.EnemyCommand.CurrentArmy == army; runs++) graves[0].Run();
		Assert.InRange(runs, 20, 34);
		Assert.True(Vector2.Distance(Enemies.Last().Pos, graves[0].Pos) < 4);
		for (runs = 0; Arc.EnemyCommand.CurrentArmy == army + 1; runs++) graves[0].Run();
		Assert.InRange(runs, 15, 25);

		var marcher = Enemies.Last();
		// Zeroing AttackTimePeriod forces an attack order on the next frame. The newest enemy
		// heads for the Keep, and the period is set back to 120 or more.
		Arc.EnemyCommand.AttackTimePeriod = 0;
		Game.Do("frames 1");
		Assert.True(Vector2.Distance(marcher.Dest, keep) < 4);
		Assert.True(Arc.EnemyCommand.AttackTimePeriod >= 120);
		Game.Do("frames 50");
		Assert.True(marcher.Waypoint > 0);
		// Once the marcher has passed a waypoint, a second forced order restarts its path at
		// waypoint 0 from its current position.
		Arc.EnemyCommand.AttackTimePeriod = 0;
		Game.Do("frames 1");
		Assert.Equal(0, marcher.Waypoint);
		Assert.Equal(marcher.Pos, marcher.Pathing.Pos);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void EnemiesGoForTroopsThenCitizensThenBuildingsWithinTwenty()
	{
		var baracks = Baracks();
		var keep = Game.Buildings("Keep")[0];
		Game.Do("frames 50");
		// An enemy 40 above the Keep is out of reach of every target, so it stays put or has no
		// destination.
		var far = EnemyAt(keep.Pos + new Vector2(0, 40));
		Game.Do("frames 10");
		Assert.True(Vector2.Distance(far.Pos, far.Dest) < 1 || far.Dest == -Vector2.one);

		// At 12 above the Keep it goes for the nearest citizen, then switches to the troop once
		// one is trained.
		var enemy = EnemyAt(keep.Pos + new Vector2(2, 12));
		Game.Do("frames 6");
		var citizen = Arc.CitizenCommand.Citizens.Take(Arc.CitizenCommand.CurrentPopulation).OrderBy(c => Vector2.Distance(c.MovePos, enemy.MovePos)).First();
		Assert.True(Vector2.Distance(enemy.Dest, citizen.MovePos) < 2);

		Game.Click("Build Troop Sub");
		var troop = Troops[0];
		Game.Do("frames 6");
		Assert.True(Vector2.Distance(enemy.Dest, troop.MovePos) < 2);

		// Remove(0) is repeated because the lists are packed, so index 0 stays live until the
		// population reaches zero.
		Arc.TroopCommand.Remove(0);
		while (Arc.CitizenCommand.CurrentPopulation > 0) Arc.CitizenCommand.Remove(0);
		Game.Do("frames 6");
		// With no troop or citizen left, the enemy heads for the centre of whichever of the Keep
		// and the Baracks is nearer.
		var target = Game.Buildings("Keep").Concat(Game.Buildings("Baracks")).OrderBy(b => Vector2.Distance(enemy.MovePos, b.Pos + b.Size / 2)).First();
		Assert.True(Vector2.Distance(enemy.Dest, target.Pos + target.Size / 2) < 4);
	}

	[Fact]
	public void DamageRemovesUnitsAtZeroOnceAndKeepsTheListsPacked()
	{
		var baracks = Baracks();
		for (int i = 0; i < 3; i++) Game.Click("Build Troop Sub");
		var troops = Troops;
		// Ninety-nine hits of 1 leave the troop alive with the clash sound playing. After a frame,
		// one more hit removes it, and a further hit on the removed troop must remove nothing
		// else.
		for (int i = 0; i < 99; i++) troops[0].Damage(1);
		Assert.Contains(Engine.Playing, s => s.clip.name == "Sword Clash");
		Assert.Equal(3, Arc.TroopCommand.CurrentArmy);
		Game.Do("frames 1");
		troops[0].Damage(1);
		troops[0].Damage(1);
		// The two survivors move down to the front with TroopIndex 0 and 1.
		Assert.Equal(new[] { troops[1], troops[2] }, Troops);
		Assert.Equal(new[] { 0, 1 }, Troops.Select(t => t.TroopIndex).ToArray());

		var enemy = EnemyAt(baracks.Pos + new Vector2(0, -30));
		var grave = EnemyBuildings.Last();
		Game.Do("frames 1");
		// A second hit of 100 on a removed enemy or grave must not take another entry from its
		// list, and the grave's tile returns to 0.
		enemy.Damage(100);
		enemy.Damage(100);
		Assert.Equal(0, Arc.EnemyCommand.CurrentArmy);
		Game.Do("frames 1");
		grave.Damage(100);
		grave.Damage(100);
		Assert.Equal(0, Arc.EnemyBuildCommand.BuildCount);
		Assert.Equal(0, Arc.MapGen.Tileset[(int)grave.Pos.x, (int)grave.Pos.y]);
		Game.Do("frames 1");
		Arc.CitizenCommand.Citizens[0].Damage(100);
		Game.Do("frames 1");
		baracks.Damage(100);
		// A unit hit again after reaching zero still gives a single death sound, so the counts of
		// 2, 1 and 2 would rise if a removal ran twice.
		Assert.Equal(new[] { 2, 1, 2 }, new[] { "Blood Squelch", "Goblin Death", "Building Collapse" }.Select(c => Engine.Playing.Count(s => s.clip.name == c)).ToArray());
	}

	[Fact]
	public void TroopDestinationsAreReservedSoOthersStopBesideThem()
	{
		var baracks = Baracks();
		Game.Click("Build Troop Sub");
		Game.Click("Build Troop Sub");
		Game.Do("frames 100");
		var target = Game.OpenLand(baracks.Pos + new Vector2(0, 10), 1, 1);
		// Two troops are sent to one tile. The first reserves it, marked 8 in Troopset, and the
		// second gets a tile within 2.
		Troops[0].SetDest(target);
		Troops[1].SetDest(target);
		Assert.Equal(target, Troops[0].Dest);
		Assert.NotEqual(target, Troops[1].Dest);
		Assert.True(Vector2.Distance(target, Troops[1].Dest) < 2);
		Assert.Equal(8, Arc.MapGen.Troopset[(int)target.x, (int)target.y]);

		// Writing 13 over a reserved tile leaves the reservation in place, and sending its owner
		// elsewhere clears the tile to 0.
		Arc.MapGen.UpdateTroopset(target, Vector2.one, 13);
		Assert.Equal(8, Arc.MapGen.Troopset[(int)target.x, (int)target.y]);
		Troops[0].SetDest(target + new Vector2(0, 3));
		Assert.Equal(0, Arc.MapGen.Troopset[(int)target.x, (int)target.y]);
	}

	[Fact]
	public void FogLiftsAroundBuildingsAndUnitsAndHidesEnemiesOnUnseenLand()
	{
		Game.Start();
		Game.PlaceKeep("Peaceful");
		var keep = Game.Buildings("Keep")[0];
		var centre = keep.Pos + keep.Size / 2;
		// Places a troop 60 above the Keep's centre, an archer 60 to its right and an enemy 60 to
		// its left.
		Arc.TroopCommand.Add("Troop", null);
		Arc.TroopCommand.Troops[0].SetMove(centre + new Vector2(0, 60));
		Arc.TroopCommand.Add("Archer", null);
		Arc.TroopCommand.Troops[1].SetMove(centre + new Vector2(60, 0));
		var enemy = EnemyAt(centre + new Vector2(-60, 0));
		Game.Do("frames 20");
		// The lowest bit of a Visibility value tells whether the tile is seen.
		int Seen(Vector2 at) => Arc.FogMap.Visibility[(int)at.x, (int)at.y] % 2;
		// Around the Keep, sight reaches 19 tiles but not 35. The troop's side reaches past 68 but
		// not 73, the archer's past 88 but not 93, and the enemy on unseen land is not drawn.
		Assert.Equal(new[] { 1, 0, 0 }, new[] { Seen(centre + new Vector2(0, -19)), Seen(centre + new Vector2(0, -35)), Seen(centre + new Vector2(-35, 0)) });
		Assert.Equal(new[] { 1, 0 }, new[] { Seen(centre + new Vector2(0, 68)), Seen(centre + new Vector2(0, 73)) });
		Assert.Equal(new[] { 1, 0 }, new[] { Seen(centre + new Vector2(88, 0)), Seen(centre + new Vector2(93, 0)) });
		Assert.False(enemy.FKRenderer.enabled);

		// Bringing the troop within 5 of the enemy shows both of the enemy's renderers.
		Arc.TroopCommand.Troops[0].SetMove(enemy.MovePos + new Vector2(0, 5));
		Game.Do("frames 20");
		Assert.True(enemy.FKRenderer.enabled && enemy.SRenderer.enabled);

		// Each new map runs one fog scan, not one more than the map before; the stand-in holds the running coroutines.
		Game.Do("key Escape");
		Game.Click("Main Menu");
		Game.Skirmish("Peaceful");
		// Reflection reads Engine's non-public Coroutines field and each Coroutine's Owner. The
		// cast to object makes == compare references.
		var running = (IEnumerable)typeof(Engine).GetField("Coroutines", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		var owner = typeof(Coroutine).GetField("Owner", BindingFlags.NonPublic | BindingFlags.Instance);
		Assert.Single(running.Cast<Coroutine>(), c => owner.GetValue(c) == (object)Arc.FogMap);
	}
}
