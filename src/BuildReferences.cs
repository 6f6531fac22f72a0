/*
 * Static tables list each category's buildings by name, with cost arrays and info strings at the
 * same index, and BuildButton reads them to create sub buttons. InitialActions runs for a new
 * building: it adds citizens for Keep and House, and a job when the fourth cost entry is positive.
 * RunningActions advances a citizen's work cycle at one building. Each stage sets a destination, a
 * timer or a resource gain, and the final stage resets WorkTarget and WorkStage to 0.
 */
using UnityEngine;

public class BuildReferences : MonoBehaviour
{
	public static string[] Labour = {"Woodcutter","Stonecutter","House"};
	/// <summary>
	/// Each cost array has four entries, charged in slot order by CheckCosts; InitialActions also
	/// reads the fourth entry to decide whether the building gets a job.
	/// </summary>
	public static int[][] LabourCosts = {new int[] {10,0,0,1},new int[] {20,0,0,2},new int[] {20,30,0,0}};
	public static string[] LabourInfo = {"Produces Wood","Produces Stone","Produces Citizens"};
	
	public static string[] Farming = {"Farm"};
	public static int[][] FarmingCosts = {new int[] {25,0,0,2}};
	public static string[] FarmingInfo = {"Produces food"};
	
	/// <summary>
	/// These names are also the sprite file names under the Defense folder and the FKType values.
	/// </summary>
	public static string[] Defense = {"Baracks","StoneWall", "Gate"};
	public static int[][] DefenseCosts = {new int[] {50,0,20,0},new int[] {0,0,1,0},new int[] {10,0,20,0}};
	public static string[] DefenseInfo = {"Produces Troops","Click & Drag","Press R to Rotate"};
	
	public static void InitialActions(FKBuild SentBuild)
	{
		switch(SentBuild.FKType)
		{
		case "Keep": 
			// Citizens are skipped while loading, but the job check below runs either way.
			if(!Arc.DataCommand.Loading)
			{
				Arc.CitizenCommand.Add(SentBuild);
				Arc.CitizenCommand.Add(SentBuild);
				Arc.CitizenCommand.Add(SentBuild);
			}
			break;	
		case "House":
			if(!Arc.DataCommand.Loading)
			{
				Arc.CitizenCommand.Add(SentBuild);
				Arc.CitizenCommand.Add(SentBuild);
				Arc.CitizenCommand.Add(SentBuild);
			}
			break;
		}
		
		// Of the listed buildings, Woodcutter, Stonecutter and Farm have a positive fourth entry
		// and get a job.
		if(SentBuild.BuildCosts[3] > 0)
			Arc.CitizenCommand.AddJob(SentBuild);
	}
	
	public static void RunningActions(FKBuild SentBuild, FKCitizen SentCitizen)
	{
		// WorkTarget always matches the stage being handled; the final stage sets both back to 0.
		SentCitizen.WorkTarget = SentCitizen.WorkStage;
		
		switch(SentBuild.FKType)
		{
		case "Woodcutter": 
	
			switch(SentCitizen.WorkStage)
			{
			case 1:
				float ClosestDist = -1;
				FKObj Closest=null;
				// Picks the nearest tree that still exists and has no worker; -1 marks "none found
				// yet", so the first candidate is always taken.
				for(int Count = 0; Count < Arc.MapGen.TreeCount;Count++)
				{
					if(Arc.MapGen.Trees[Count].GameObj && !Arc.MapGen.Trees[Count].Worker)
					if(Vector2.Distance(Arc.MapGen.Trees[Count].Pos,SentBuild.Pos)<ClosestDist || ClosestDist == -1)
					{
						Closest =  Arc.MapGen.Trees[Count];
						ClosestDist = Vector2.Distance(Arc.MapGen.Trees[Count].Pos,SentBuild.Pos);
					}
				}
				
				// If no free tree exists, Closest stays null and the cycle starts again.
				SentCitizen.ActionObj = Closest;
				if(Closest == null) { SentCitizen.WorkTarget=0; SentCitizen.WorkStage=0; break; }
				// Marking the tree as worked stops other citizens from choosing it until stage 4
				// releases it.
				SentCitizen.ActionObj.Worker = true;
				SentCitizen.Dest = SentCitizen.GetClosest(Closest.Pos);
				
				SentCitizen.Pathing.Path = null;
				
				break;
				
			case 2:
				
				// Stages 2 to 4 each set a timer of 100 and call the tree's RunningActions once,
				// so each cycle makes three calls.
				SentCitizen.WorkTimer =100;
					
					SentCitizen.ActionObj.RunningActions();
				break;
			
			case 3:
				
				SentCitizen.WorkTimer =100;
					
					SentCitizen.ActionObj.RunningActions();
				break;
				
			case 4:
				
				SentCitizen.WorkTimer =100;
					
					SentCitizen.ActionObj.RunningActions();
					SentCitizen.ActionObj.Worker = false;
					// Sends the citizen back toward the building it works at, and the path is
					// cleared for the new destination.
					SentCitizen.Dest = SentCitizen.GetClosest(SentCitizen.Work.Pos);
				SentCitizen.Pathing.Path =null;
				break;
			
			case 5:

				// A full woodcutter cycle adds 6 to resource slot 0; Stonecutter adds 5 to slot 2
				// and Farm adds 5 to slot 1.
				Arc.DataCommand.AddResource(0,6);
				
				SentCitizen.WorkTarget=0;
				SentCitizen.WorkStage=0;

				break;
			}
			break;
			
//Stonecutter

		case "Stonecutter": 
	
			switch(SentCitizen.WorkStage)
			{
			case 1:
				float ClosestDist = -1;
				FKObj Closest=null;
				for(int Count = 0; Count < Arc.MapGen.RockCount;Count++)
				{
					if(Arc.MapGen.Rocks[Count].GameObj && !Arc.MapGen.Rocks[Count].Worker)
					if(Vector2.Distance(Arc.MapGen.Rocks[Count].Pos,SentBuild.Pos)<ClosestDist || ClosestDist == -1)
					{
						Closest =  Arc.MapGen.Rocks[Count];
						ClosestDist = Vector2.Distance(Arc.MapGen.Rocks[Count].Pos,SentBuild.Pos);
					}
				}
				
				SentCitizen.ActionObj = Closest;
				if(Closest == null) { SentCitizen.WorkTarget=0; SentCitizen.WorkStage=0; break; }
				SentCitizen.ActionObj.Worker = true;
				SentCitizen.Dest = SentCitizen.GetClosest(Closest.Pos);
				SentCitizen.Pathing.Path = null;
				
				break;
				
			case 2:
				
				// Same cycle as the woodcutter, with a timer of 200 instead of 100.
				SentCitizen.WorkTimer =200;
				
				SentCitizen.ActionObj.RunningActions();

				break;
				
				case 3:
				
				SentCitizen.WorkTimer =200;
				
					SentCitizen.ActionObj.RunningActions();
				break;
				
				case 4:
				
				SentCitizen.WorkTimer =200;
				
					SentCitizen.ActionObj.RunningActions();
					SentCitizen.ActionObj.Worker = false;
					SentCitizen.Dest = SentCitizen.GetClosest(SentCitizen.Work.Pos);
				
				SentCitizen.Pathing.Path =null;
				break;
				
				case 5:

				Arc.DataCommand.AddResource(2,5);
				
				SentCitizen.WorkTarget=0;
				SentCitizen.WorkStage=0;
				
				break;
			}
			break;
			
//Farm
		case "Farm": 
	
			switch(SentCitizen.WorkStage)
			{
				case 1:
				// The destination is a random whole-unit offset within the farm's size: size 3 by
				// 3 gives offsets 0 to 3 on each axis.
				SentCitizen.Dest = SentBuild.Pos+new Vector2(Mathf.Round(Random.Range(0,SentBuild.Size.x)),Mathf.Round(Random.Range(0,SentBuild.Size.y)));
				SentCitizen.Pathing.Path = null;
				break;
				
				case 2:

				// The farm cycle has three stages: walk to a spot, wait 500, then collect.
				SentCitizen.WorkTimer =500;

				break;
				
				case 3:
				
				Arc.DataCommand.AddResource(1,5);
				
				SentCitizen.WorkTarget=0;
				SentCitizen.WorkStage=0;

				break;
			}
			break;
		}		
	}
}
