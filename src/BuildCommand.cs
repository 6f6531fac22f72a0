/*
 * Keeps every building in a fixed-size array in insertion order. While CurrentBlueprint is set,
 * the last entry is the blueprint being placed. Add appends a building and replaces any earlier
 * blueprint, Remove compacts the array and renumbers BuildIndex, and CheckCosts tests resources
 * and can also charge them. Wall blueprints live in a separate array built by AddWall and turned
 * into buildings by PlacWalls. Init must run before Add.
 */
using UnityEngine;

public class BuildCommand : MonoBehaviour
{
	public GameObject BuildingParent;
	public FKBuild[] Buildings;
	public int BuildCount=0;
	public bool KeepPlaced =false;
	
	FKBuild[] WallBlueprints=null;
	public bool PlacingWall=false;
	
	public FKBuild CurrentBlueprint = null;
	
	/// <summary>
	/// Add does nothing once BuildCount reaches this cap.
	/// </summary>
	int MaxBuildings = 1000;
	
	public void Init ()
	{
		BuildingParent = new GameObject ("BuildingParent");
		Buildings = new FKBuild[MaxBuildings];
	}
	
	public void Reset()
	{
		if(BuildingParent)
		{
			Destroy(BuildingParent);
			CurrentBlueprint = null;
			Buildings = null;
			BuildCount =0;
			KeepPlaced = false;
			PlacingWall = false;
		}
	}
	
	public virtual void Add(string SentType, string SentCategory, int[] SentCosts)
	{
		if (BuildCount < MaxBuildings) {
			FKBuild NewBuild = new FKBuild (SentType, SentCategory);

			NewBuild.BuildIndex = BuildCount;
			NewBuild.BuildCosts = SentCosts;

			if (CurrentBlueprint != null) 
			{
				// The blueprint is always the last entry, so removing it lowers BuildCount by one;
				// the new building's index is written again when it is stored.
				Remove (BuildCount - 1);
			}

			Buildings [BuildCount] = NewBuild;
			Buildings [BuildCount].BuildIndex = BuildCount;
			BuildCount++;

			CurrentBlueprint = NewBuild;
		}
	}
	
	public void AddWall(Vector2 SentStartPos, Vector2 SentEndPos, int[] SentCosts)
	{
		if(WallBlueprints!=null)
		{
			for(int Count=0;Count<WallBlueprints.Length;Count++)
			{
				Destroy(WallBlueprints[Count].GameObj);
				WallBlueprints[Count] = null;
			}
		}	
		
		// One segment per whole unit along the longer axis, truncated: (0,0) to (5.7,2) gives 5
		// segments.
		WallBlueprints = new FKBuild[(int)Mathf.Max(Mathf.Abs(SentStartPos.x - SentEndPos.x),Mathf.Abs(SentStartPos.y - SentEndPos.y))];
	
		// The wall runs horizontally when the x span is larger, and vertically otherwise,
		// including ties. For (0,0) to (5,2) the segments sit at x 0, 1, 2, 3, 4 with y 0.
		if(Mathf.Abs(SentStartPos.x - SentEndPos.x)>Mathf.Abs(SentStartPos.y - SentEndPos.y))
		{
			for(int Count=0;Count<WallBlueprints.Length;Count++)
			{
				FKBuild Temp = new FKBuild("StoneWall","Defense");
				Temp.BuildCosts = SentCosts;
				Temp.SetBlueprintPos((int)(SentStartPos.x + (SentEndPos.x-SentStartPos.x)/WallBlueprints.Length*Count),(int)SentStartPos.y);
				
				WallBlueprints[Count]= Temp;
			}
		}
		
		else
		{
			for(int Count=0;Count<WallBlueprints.Length;Count++)
			{
				FKBuild Temp = new FKBuild("StoneWall","Defense");
				Temp.BuildCosts = SentCosts;
				Temp.SetBlueprintPos((int)SentStartPos.x,(int)(SentStartPos.y + (SentEndPos.y-SentStartPos.y)/WallBlueprints.Length*Count));
	
				WallBlueprints[Count]= Temp;
			}
		}
	}

	public void PlaceWalls ()
	{
		PlacingWall = false;

		if (WallBlueprints != null && WallBlueprints.Length > 0) 
		{

			for (int Count = 0; Count<WallBlueprints.Length; Count++) 
			{
				// A segment is built only if SetBlueprintPos accepts its position plus size and
				// resources cover its cost; other segments are skipped.
				if((WallBlueprints[Count].SetBlueprintPos(
						(int)(WallBlueprints[Count].Pos.x+WallBlueprints[Count].Size.x)
						,(int)(WallBlueprints[Count].Pos.y+WallBlueprints[Count].Size.y)))
					&& Arc.BuildCommand.CheckCosts(WallBlueprints[Count].BuildCosts,false))
				{

					Arc.BuildCommand.Add(WallBlueprints[Count].FKType,WallBlueprints[Count].FKCategory,WallBlueprints[Count].BuildCosts);
					// Costs are charged once the building exists. Clearing CurrentBlueprint keeps
					// the next Add from removing the placed wall.
					Arc.BuildCommand.CheckCosts(Arc.BuildCommand.CurrentBlueprint.BuildCosts,true);
					Arc.BuildCommand.CurrentBlueprint.SetInitPos(
						(int)(WallBlueprints[Count].Pos.x+WallBlueprints[Count].Size.x)
					   ,(int)(WallBlueprints[Count].Pos.y+WallBlueprints[Count].Size.y));
					Arc.BuildCommand.CurrentBlueprint = null;
				}
			}

			// Leaves a fresh wall blueprint as CurrentBlueprint after placing the segments.
			Arc.BuildCommand.Add(WallBlueprints[0].FKType,WallBlueprints[0].FKCategory,WallBlueprints[0].BuildCosts);

            for (int Count = 0; Count<WallBlueprints.Length; Count++) 
			{
				Destroy(WallBlueprints[Count].GameObj);
				WallBlueprints[Count] = null;
			}

			WallBlueprints = null;
		}
	}
	
	public virtual void Remove(int SentCount)
	{
		if(Buildings[SentCount].Placed)
			Buildings[SentCount].Remove();
		
		Destroy(Buildings[SentCount].GameObj);
		
		Buildings[SentCount] = null;
		
		int Count=SentCount;
		// Shifts later entries down one slot and renumbers each; the old last slot is cleared
		// after the loop.
		for(;Count<BuildCount - 1;Count++)
		{
			if(Buildings[Count+1] != null)
			{
				Buildings[Count] = Buildings[Count+1];
				Buildings[Count].BuildIndex = Count;
			}
		}
		
		Buildings[BuildCount - 1] = null;
		
		BuildCount--;
	}

	public void RemoveBlueprint()
	{
		if (CurrentBlueprint != null) 
		{
			Remove (BuildCount - 1);
			CurrentBlueprint = null;
		}
	}
	
	public virtual bool CheckCosts(int[] SentCosts, bool SetCosts)
	{
		bool success=false;
		
		// Both loops run over the GameResources length, so SentCosts needs at least that many
		// entries. While loading, a shortage does not fail the check; otherwise any shortfall
		// returns false before anything is charged.
		for(int Count=0;Count<Arc.DataCommand.GameResources.Length;Count++)
		{
			if(SentCosts[Count] > Arc.DataCommand.GameResources[Count] &&!Arc.DataCommand.Loading)
			{
				return success;
			}
		}
		
		for(int Count=0;Count<Arc.DataCommand.GameResources.Length;Count++)
		{
			if(SetCosts)
				Arc.DataCommand.AddResource(Count,-SentCosts[Count]);
		}
		
		success = true;
		return success;
	}
}
