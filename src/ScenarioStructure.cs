using UnityEngine;

[System.Serializable]
public class ScenarioStructure : MonoBehaviour {

	/* General Data Requirements */
	private bool EnemySpawned;				//Keep track of the enemy being spawned
	public bool SpawnEnemy;					//Stae if the enemy is being spawned in or not on game start

	/* Scenario Win Requirements */
	public bool DestroyEnemy;			//Destroy Enemy Objective

	private int[] ResourceRequirements;	//Keep Track of the Scenarios resource requirements
	private int CitizenRequirements;	//Keep Track of the Scenarios Citizen requirements
	private int TroopRequirements;		//Keep Track of the Scenarios Troop requirements

	public int ScenarioSeed;			//Seed for the scenario when looking for random data
	public string ScenarioName;			// Name and Description
	public string ScenarioDescription;
	public bool ScenarioContinued;		//Allow you to stay in the scenario after you have completed the win requirements

	public int ScenarioSelected;
	public int ScenarioCount;

	#region Objectives Data

	public GameObject ObjectivesParent;	//Hold the objectives for scenarios

	//Resources
	private GameObject WoodObjective;
	private GameObject FoodObjective;
	private GameObject StoneObjective;

	// Citizens
	private GameObject CitizenObjective;

	//Troops
	private GameObject TroopObjective;
	
	//Destory Enemy
	private GameObject EnemyObjective;

	#endregion

	public ScenarioStructure() {
		//Set the Scenario count
		ScenarioCount = 4;
	}

	/// <summary>
	/// InitScenario reads ResourceRequirements, so Reset or SelectScenario must run first or the
	/// array is null.
	/// </summary>
	public virtual void InitScenario() {
		//Clear any current scenarios
		ClearScenario();

		//Create the Objective Parent
		ObjectivesParent = new GameObject ("ObjectivesParent");

		/* Reserve a Objective number */
		int ObjectivePos = 0;

		// A zero requirement means no goal: no checkbox is made, and CheckScenario skips it.
		if (ResourceRequirements[0] != 0) {
			WoodObjective = new GameObject("WoodObjective");
			ScenarioCheckbox Wood = WoodObjective.AddComponent<ScenarioCheckbox>();
			Wood.Init("Collect " + ResourceRequirements[0].ToString() + " wood", ObjectivePos++);
		}
		if (ResourceRequirements[1] != 0) {
			FoodObjective = new GameObject("FoodObjective");
			ScenarioCheckbox Food = FoodObjective.AddComponent<ScenarioCheckbox>();
			Food.Init("Collect " + ResourceRequirements[1].ToString() + " food", ObjectivePos++);
		}
		if (ResourceRequirements[2] != 0) {
			StoneObjective = new GameObject("StoneObjective");
			ScenarioCheckbox Stone = StoneObjective.AddComponent<ScenarioCheckbox>();
			Stone.Init("Collect " + ResourceRequirements[2].ToString() + " stone" ,ObjectivePos++);
		}


		if (CitizenRequirements != 0) {
			CitizenObjective = new GameObject("CitizenObjective");
			ScenarioCheckbox Citizens = CitizenObjective.AddComponent<ScenarioCheckbox>();
			Citizens.Init(CitizenRequirements.ToString() + " citizens", ObjectivePos++);
		}

		if (TroopRequirements != 0) {
			TroopObjective = new GameObject("TroopObjective");
			ScenarioCheckbox Troops = TroopObjective.AddComponent<ScenarioCheckbox>();
			Troops.Init(TroopRequirements.ToString() + " troops", ObjectivePos++);
		}

		if (DestroyEnemy == true) {
			EnemyObjective = new GameObject("EnemyObjective");
			ScenarioCheckbox EnemyCheckbox= EnemyObjective.AddComponent<ScenarioCheckbox>();
			EnemyCheckbox.Init("Destroy Enemy", ObjectivePos++);
		}

	}

	public virtual void Reset() {
		//Clear the current Scenario
		ClearScenario();

		ScenarioSeed = 0;
		ScenarioSelected = 0;

		ScenarioName = string.Empty;
		ScenarioDescription = string.Empty;
		ScenarioContinued = false;
		EnemySpawned = false;

		//Game Requirements
		SpawnEnemy = false;
		DestroyEnemy = false;
		// A zeroed array of length 3 keeps the index checks working when no goals are set.
		ResourceRequirements = new int[3];
		CitizenRequirements = 0;
		TroopRequirements = 0;
	}

	//Clear the objectives 
	public virtual void ClearScenario() {
		//Destroy the Objectives Parent
		if (ObjectivesParent)
			UnityEngine.Object.Destroy(ObjectivesParent);
	}

	/// <summary>
	/// Every goal that is present must be met for the result to be true; with no goals it stays
	/// true.
	/// </summary>
	public virtual bool CheckScenario() {
		/* Check the Objectives every update */
		bool CanComplete = true;
	
		// Resource Check
		if (ResourceRequirements[0] != 0) {
			// This holds when the stock has reached the target: 200 wood against a goal of 200
			// counts as met.
			if (Arc.DataCommand.GameResources[0] - ResourceRequirements[0] >= 0) {
				//Set the requirement to true
				WoodObjective.GetComponent<ScenarioCheckbox>().Completed(true);
			} else {
				CanComplete = false;
				WoodObjective.GetComponent<ScenarioCheckbox>().Completed(false);
			}
		}
		if (ResourceRequirements[1] != 0) {
			//Check Food requirements
			if (Arc.DataCommand.GameResources[1] - ResourceRequirements[1] >= 0) {
				//Set the requirement to true
				FoodObjective.GetComponent<ScenarioCheckbox>().Completed(true);
			} else {
				CanComplete = false;
				FoodObjective.GetComponent<ScenarioCheckbox>().Completed(false);
			}
		}
		if (ResourceRequirements[2] != 0) {
			//Check Stone requirements
			if (Arc.DataCommand.GameResources[2] - ResourceRequirements[2] >= 0) {
				//Set the requirement to true
				StoneObjective.GetComponent<ScenarioCheckbox>().Completed(true);
			} else {
				CanComplete = false;
				StoneObjective.GetComponent<ScenarioCheckbox>().Completed(false);
			}
		}
		//Check if the Player has enough Citizens 
		if (CitizenRequirements != 0) {
			if (Arc.CitizenCommand.CurrentPopulation - CitizenRequirements >= 0) {
				CitizenObjective.GetComponent<ScenarioCheckbox>().Completed(true);
			} else {
				CanComplete = false;
				CitizenObjective.GetComponent<ScenarioCheckbox>().Completed(false);
			}
		}
		//Check if the Player has enough Troops 
		if (TroopRequirements != 0) {
			if (Arc.TroopCommand.CurrentArmy - TroopRequirements >= 0) {
				TroopObjective.GetComponent<ScenarioCheckbox>().Completed(true);
			} else {
				CanComplete = false;
				TroopObjective.GetComponent<ScenarioCheckbox>().Completed(false);
			}
		}
		//Check if the enemy buildings are all destroyed 
		if (DestroyEnemy == true) {
			// Any remaining enemy building fails this goal; a count of zero completes it.
			if (Arc.EnemyBuildCommand.BuildCount > 0) {
				CanComplete = false;
				EnemyObjective.GetComponent<ScenarioCheckbox>().Completed(false);
			} else {
				EnemyObjective.GetComponent<ScenarioCheckbox>().Completed(true);
			}
		}

		//Endgame Call
		if (CanComplete == true && !ScenarioContinued) {
			// Skirmish has no goals except destroying the enemy, so this check stops an empty goal
			// list from winning at once.
			if (ScenarioSelected != 0 || DestroyEnemy == true) {
				//Pause The game
				Arc.GameCommand.PauseGame(true);
				Arc.MenusCommand.MenuStructure.ShowWin();
			}
		}
	
		return CanComplete;
	}

	/// <summary>
	/// Reset runs first so that the values of a previously chosen scenario do not carry over.
	/// </summary>
	public virtual void SelectScenario(int SentState) {
		//Reset to clear everything
		Reset();

		// Set the Scenario Selected
		ScenarioSelected = SentState;

		//Set the difficulty to medium
		Arc.GameCommand.Difficulty = 2;
		
		/* Assign the Value based on the scenario selected */
		switch (SentState) {
		// The cases give the only valid values, 0 to 3, which matches ScenarioCount; any other
		// value leaves the reset defaults.
		case 0:         //Skirmish
			//Set the seed to the preset value
			ScenarioSeed = 0;  //Random Scenario
			
			//Set the game start requirement
			SpawnEnemy = true;
			
			//Set the Win Requirements
			DestroyEnemy = true;
			// Zero entries mean there is no resource goal; the array still needs three entries for
			// the indexing.
			ResourceRequirements = new int[]{0,0,0};
			CitizenRequirements = 0;
			TroopRequirements = 0;
			
			//Set the Scenario's data
			ScenarioName = "Skirmish";
			ScenarioDescription = "This is our land now. Cleanse it.";
			break;
		case 1:			//Farmlands
			//Set the seed to the preset value
			ScenarioSeed = -23189;
			
			//Set the game start requirement
			SpawnEnemy = false;
			
			//Set the Win Requirements
			DestroyEnemy = false;
			ResourceRequirements = new int[]{200,500,50};
			CitizenRequirements = 5;
			TroopRequirements = 0;
			
			//Set the Scenario's data
			ScenarioName = "Farmlands";
			ScenarioDescription = "In the safety of the Southern plains, gather resources for the upcoming march to enemy borders.";
			break;
		case 2:			//Raid
			//Set the seed to the preset value
			ScenarioSeed = -78988;
			
			//Set the game start requirement
			SpawnEnemy = true;
			
			//Set the Win Requirements
			DestroyEnemy = false;
			ResourceRequirements = new int[]{0,0,0};
			CitizenRequirements = 0;
			TroopRequirements = 30;
			
			//Set the Scenario's data
			ScenarioName = "Prepare for the hunt";
			ScenarioDescription = "Scouts have been spotted, muster a raiding party of thirty men to hunt them down and ensure our inflitration into enemy land is unhindered.";
			break;
		case 3:			//Canp
			//Set the seed to the preset value
			ScenarioSeed = -67943;
			
			//Set the game start requirement
			SpawnEnemy = true;
			
			//Set the Win Requirements
			DestroyEnemy = true;
			ResourceRequirements = new int[]{0,0,0};
			CitizenRequirements = 0;
			TroopRequirements = 0;
			
			//Set the Scenario's data
			ScenarioName = "Enemy Camps";
			ScenarioDescription = "A small unit has encamped in the area surrounding us, defend the keep. Destroy the camps";
			break;
		}
	}

}
