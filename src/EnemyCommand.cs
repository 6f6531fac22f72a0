/*
 * Holds up to 500 enemies in a fixed array and drives them with the three repeating timers started
 * in Init. Run moves each enemy along its path every 0.02 s. DistanceCheck, every 0.1 s, hides
 * enemies under fog and picks a target for each: the nearest troop, else the nearest citizen, else
 * the nearest building. It then either damages that target or sends the enemy toward it.
 * RunBuildings runs every enemy building every 2 s, and Update starts a raid on building 0 each
 * time game time passes AttackTimePeriod.
 */
using UnityEngine;

[System.Serializable]
public class EnemyCommand : MonoBehaviour{
	
	public GameObject EnemyParent;
	public FKEnemy[] Enemies;
	
	public int CurrentArmy;
	private int MaxArmy = 500;
	public int AttackTimePeriod;
	
	public virtual void Init()
	{
		CurrentArmy = 0;
		// Integer Random.Range excludes its upper bound, so the first attack threshold is 120 to
		// 179.
		AttackTimePeriod = Random.Range(120, 180);
		EnemyParent = new GameObject("EnemyParent");
		Enemies = new FKEnemy[MaxArmy];
		
		InvokeRepeating("Run", 0f, 0.02f);
		InvokeRepeating("DistanceCheck", 0f, 0.1f);
		InvokeRepeating("RunBuildings", 0f, 02.0f);
	}
	
	public virtual void Reset()
	{
		if (EnemyParent)
		{
			Destroy (EnemyParent);
			Enemies = null;
			
			CurrentArmy = 0;
		}
		
		
		// This runs even when there is no EnemyParent, so Reset always stops all three repeating
		// calls.
		CancelInvoke ();
	}
	
	public virtual void Update()
	{
		if(!Arc.GameCommand.Paused &&  
			Arc.GameCommand.CurrentState != GameState.MainMenu &&
				!(Arc.GameCommand.GameTime <= AttackTimePeriod))
			{
				// The threshold moves forward from its old value, not from GameTime, so the gaps
				// between attacks stay 120 to 179. For example, with a threshold of 150, GameTime
				// 151 sets the next one to between 270 and 329.
				AttackTimePeriod += Random.Range(120, 180);
				AttackDecision();
			}
	}
	
	public virtual void Add(FKEnemyBuild SentBuild)
	{
		if (CurrentArmy < MaxArmy)
		{
			// Each new enemy is given its slot number as its index. Calls made once MaxArmy is
			// reached are ignored.
			Enemies[CurrentArmy] = new FKEnemy(SentBuild, CurrentArmy);
			CurrentArmy++;
		}
	}
	
	public virtual void Remove(int SentCount)
	{
		//Destroy Enemy Model
		Destroy(Enemies[(SentCount)].GameObj);
		
		//Cut entry out of list
		int i = SentCount;
       	// Example: removing slot 2 from an army of 5 shifts entries 3 and 4 down to 2 and 3,
       	// renumbers them, nulls slot 4 and leaves 4 enemies.
       	for (; i < CurrentArmy - 1; i++) 
		{
       		//Assign next entry to this entry (indexes will be wrong here)
			Enemies[i] = Enemies[i + 1];
			
			//Correct index of these entries
			Enemies[i].EnemyIndex = i;
		}
		//Get rid of last reference to this enemy
		Enemies[i] = null;
		
		CurrentArmy --;
	}
	
	
	public virtual void AttackDecision()
	{
		if (!Arc.GameCommand.Paused)
		{
			// Only the building in slot 0 is ever targeted, and nothing happens if that slot is
			// null.
			for(int i = 0; i < CurrentArmy; i++)
				if (Arc.BuildCommand.Buildings[0] != null)
					Enemies[i].SetDest(Arc.BuildCommand.Buildings[0].Pos + Arc.BuildCommand.Buildings[0].Size / 2);

		}
			
	}
	
	public virtual void DistanceCheck()
	{
		if (!Arc.GameCommand.Paused)
		{
			//For each enemy
			for(int i = 0; i < CurrentArmy; i++)
			{
				//Hide enemies that are under fog
				if (Arc.FogMap.Visibility[(int)Enemies[i].Pos.x, (int)Enemies[i].Pos.y] == 0)
				{
					// The enemy's position is truncated to a fog cell, and zero visibility hides
					// both renderers.
					Enemies[i].FKRenderer.GetComponent<Renderer>().enabled = false;
					Enemies[i].SRenderer.GetComponent<Renderer>().enabled = false;
				}
				else
				{
					Enemies[i].FKRenderer.GetComponent<Renderer>().enabled = true;
					Enemies[i].SRenderer.GetComponent<Renderer>().enabled = true;
				}
				
				FKTroop TC = null;
				// A distance of 20 acts as the search radius. Citizens are searched only if no
				// troop is inside it, and buildings only if no citizen is, so each stage still
				// starts from 20.
				float ClosestTarget = 20;
				for(int j = 0; j < Arc.TroopCommand.CurrentArmy; j++)
					if (Vector2.Distance(Enemies[i].MovePos, Arc.TroopCommand.Troops[j].MovePos) < ClosestTarget)
					{
						TC = Arc.TroopCommand.Troops[j];
						ClosestTarget = Vector2.Distance(Enemies[i].MovePos, Arc.TroopCommand.Troops[j].MovePos);
						
					}
				if (TC != null)
				{
					// Within 2 units the troop takes 1 damage per check, which is ten times a
					// second; otherwise the enemy chases it.
					if (Vector2.Distance(Enemies[i].MovePos, TC.MovePos) < 2)
						TC.Damage(1);
					else
						Enemies[i].SetDest(TC.MovePos);
				}
				else
				{
					FKCitizen CC = null;
					for(int j = 0; j < Arc.CitizenCommand.CurrentPopulation; j++)
						if (Vector2.Distance(Enemies[i].MovePos, Arc.CitizenCommand.Citizens[j].MovePos) < ClosestTarget)
						{
							CC = Arc.CitizenCommand.Citizens[j];
							ClosestTarget = Vector2.Distance(Enemies[i].MovePos, Arc.CitizenCommand.Citizens[j].MovePos);
						}
					
					if (CC != null)
						if (Vector2.Distance(Enemies[i].MovePos, CC.MovePos) < 2)
							CC.Damage(1);
						else
							Enemies[i].SetDest(CC.MovePos);
					else
					{
						FKBuild BC = null;
						// Distance is measured to the building's centre. Stone walls are chosen
						// only when the enemy's Obstruction flag is set.
						for(int j = 0; j < Arc.BuildCommand.BuildCount; j++)
							if (Vector2.Distance(Enemies[i].MovePos, Arc.BuildCommand.Buildings[j].Pos + Arc.BuildCommand.Buildings[j].Size/2) < ClosestTarget)
								if (Enemies[i].Obstruction || Arc.BuildCommand.Buildings[j].FKType != "StoneWall")
								{
									BC = Arc.BuildCommand.Buildings[j];
									ClosestTarget = Vector2.Distance(Enemies[i].MovePos, Arc.BuildCommand.Buildings[j].Pos + Arc.BuildCommand.Buildings[j].Size/2);
								}
						
						// Attack range grows with building size; a 3×2 building is attacked from
						// within 4 units.
						if (BC != null)
							if (Vector2.Distance(Enemies[i].MovePos, BC.Pos + BC.Size/2) < 1 + Mathf.Max(BC.Size.x, BC.Size.y))
								BC.Damage(1);
							else
								Enemies[i].SetDest(BC.Pos + BC.Size/2);
					}
				}
			}
		}
	}
	
	public virtual void Run()
	{
		if (!Arc.GameCommand.Paused)
		{
			//For each enemy
			for(int i = 0; i < CurrentArmy; i++)
			{
				//If they havent arrived at their destination
				if (Enemies[i].Dest != -Vector2.one && Enemies[i].Pathing.Path != null && Enemies[i].Pathing.Path[Enemies[i].Waypoint] != null)
				{
					// The enemy steps a fixed 0.1 toward its current waypoint. A Dest of
					// -Vector2.one means it has no destination.
					Enemies[i].SetMove(Enemies[i].MovePos +
					                    (Enemies[i].Pathing.Path[Enemies[i].Waypoint].Pos - Enemies[i].MovePos).normalized * 0.1f);
				}
			}
		}
	}
	
	public virtual void RunBuildings()
	{
		if (!Arc.GameCommand.Paused)
			for (int i = 0; i < Arc.EnemyBuildCommand.BuildCount; i ++)
				Arc.EnemyBuildCommand.Buildings[i].Run ();
	}
}
