using UnityEngine;

[System.Serializable]
public class CitizenCommand : MonoBehaviour{

	public GameObject CitizenParent;
	public FKCitizen[] Citizens;
	
	FKBuild[] Jobs;
	
	public int CurrentPopulation;
	int CurrentJobs;
	int MaxCitizens = 500;
	
	public virtual void Init()
	{
		// Reset first destroys any earlier parent and cancels its invokes, so calling Init again
		// does not stack a second Run loop.
		Reset();
		CurrentPopulation = 0;
		CurrentJobs = 0;
		
		CitizenParent = new GameObject ("CitizenParent");
		Citizens = new FKCitizen[MaxCitizens];
		Jobs = new FKBuild[MaxCitizens];
		
		// Run fires every 0.02 s (50 times a second), so the 0.1 step per call moves a citizen
		// about 5 units a second.
		InvokeRepeating("Run", 0f, 0.02f);
	}
	
	public virtual void Reset()
	{
		if (CitizenParent)
		{
			CancelInvoke ();
			
			Destroy(CitizenParent);
			Citizens = null;
			Jobs = null;
			
			CurrentPopulation = 0;
			CurrentJobs = 0;
		}
		
	}
	
	public virtual void Add(FKBuild SentHome)
	{
		// At MaxCitizens (500) further citizens are silently dropped.
		if (CurrentPopulation < MaxCitizens)
		{
			Citizens[CurrentPopulation] = new FKCitizen(SentHome, CurrentPopulation);
			CurrentPopulation++;
		}
	}

	public virtual void Remove(int SentCount)
	{	
		//Set for removal of Home
		if (Citizens[(SentCount)].Home != null)
			Citizens[(SentCount)].Home = null;
		
		//Set for removal of Work
		if (Citizens[(SentCount)].Work != null)
		{
			// Frees the worker slot on the building so Run can hand the job to another idle
			// citizen.
			Citizens[(SentCount)].Work.Workers = Citizens[(SentCount)].Work.Workers - 1;
			Citizens[(SentCount)].Work = null;	
		}
			
		
		//Destroy Citizen Model
		Destroy(Citizens[(SentCount)].GameObj);
		
		//Cut entry out of list
		int i = SentCount;
       	// Shifting down keeps slots 0..CurrentPopulation-1 packed and each CitizenIndex equal to
       	// its slot.
       	for (; i < CurrentPopulation - 1; i++) 
		{
       		//Assign next entry to this entry (indexes will be wrong here)
			Citizens[i] = Citizens[i + 1];
			
			//Correct index of these entries
			Citizens[i].CitizenIndex = i;
		}
		//Get rid of last reference to this citizen
		Citizens[i] = null;

		CurrentPopulation --;
			
			

	}
	
	public virtual void AddJob(FKBuild SentWork)
	{
		Jobs[CurrentJobs++] = SentWork;
	}
	
	public virtual void RemoveJob(FKBuild SentBuild)
	{
		bool FoundBuild = false;
		for (int i = 0; i < CurrentJobs; i++)
		{
			if (SentBuild == Jobs[i])
				FoundBuild = true;
			
			if (FoundBuild && Jobs[i+1] != null)
				Jobs[i] = Jobs[i+1];
			
			else if (FoundBuild)
				Jobs[i] = null;
		}
		if (FoundBuild)
			CurrentJobs--;
	}
	
	
	public virtual void Run()
	{
		if (!Arc.GameCommand.Paused)
		{			
			//While jobs are open
			for(int i = 0; i < CurrentJobs; i++)
				//If Job Workers is less than max
				if (Jobs[i].BuildCosts[3] - Jobs[i].Workers> 0)
				{	
					//Find Closest worker
					FKCitizen Candidate = null;
					// -1 marks that no idle citizen has been measured yet, so the first one found
					// always becomes the candidate.
					float ClosestDist = -1.0f;
					for (int j = 0; j < CurrentPopulation; j++)
						if (Citizens[j].Work == null)
							//closer than last
							//Or no closer citizen found
							if (Vector2.Distance(Jobs[i].Pos, Citizens[j].Pos) < ClosestDist || ClosestDist == -1.0f)
							{
								ClosestDist = Vector2.Distance(Jobs[i].Pos, Citizens[j].Pos);
								Candidate = Citizens[j];
							}
					
					//Assign Work to citizen
					if (Candidate != null)
					{
						Candidate.AddWork(Jobs[i]);
						
						Candidate.Work = Jobs[i];
						
						// -Vector2.one is the "no destination" marker; clearing it and the path
						// makes the citizen route afresh to the new work.
						Candidate.Dest = -Vector2.one;
						Candidate.Pathing.Path = null;
						
						Jobs[i].Workers++;
					}
				}
			
			
			//While Citizens exist
			for(int i = 0; i < CurrentPopulation; i++)
			{
				//If Citizen has a home
				if (Citizens[i].Home.GameObj)
				{
					//If they haven't arrived at their destination
					if (Citizens[i].Dest != -Vector2.one && Citizens[i].Pathing.Path != null && Citizens[i].Pathing.Path[Citizens[i].Waypoint] != null)
					{
						//Move this citizen towards their destination
						Citizens[i].SetMove(Citizens[i].MovePos +
						                    (Citizens[i].Pathing.Path[Citizens[i].Waypoint].Pos - Citizens[i].MovePos).normalized * 0.1f);
					}
					
					//They are not moving along a path
					else
					{
						//Count down the current work stage
						if (Citizens[i].WorkTimer > 0)
						{
							// The stage advances only on the tick the timer reaches zero; a timer
							// already at zero never advances it.
							Citizens[i].WorkTimer--;
							if (Citizens[i].WorkTimer == 0)
								Citizens[i].WorkStage++;
						}
						
						//Carry on working, or drop work whose building is gone
						if (Citizens[i].Work != null && Citizens[i].WorkStage != Citizens[i].WorkTarget)
						{
							// A destroyed building compares as false, so the citizen drops that
							// work instead of acting on it.
							if (Citizens[i].Work.GameObj)
								BuildReferences.RunningActions(Citizens[i].Work, Citizens[i]);
							else
								Citizens[i].RemoveWork();
						}
						
						Citizens[i].GetDest();
					}
				}
				else{
					// The next citizen moves down into slot i, so i is taken again.
					Remove (i--);	
				}
			}
		}
	}
}
