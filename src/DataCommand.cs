/*
 * Keeps the player's three resource totals and display and audio preferences, and writes and reads
 * save games as one text line. Awake picks the save folder, which every file method builds its
 * paths from. Preferences go through PlayerPrefs: LoadPrefs fills the fields, ChangeOption edits
 * them in memory, and SavePrefs writes and applies them. SaveToFile joins sixteen sections with
 * '$', each holding '/'-separated values. LoadFromFile reads those sections back by index,
 * rebuilds the map from the seed, then re-adds buildings, units and enemies. Saving and deleting
 * wait on a menu confirmation and then return to the save/load view.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
[Serializable]
public class DataCommand : MonoBehaviour {
	/// <summary>
	/// Runs when the component loads, so SavePath is set before any save, load, delete or listing
	/// call. Creating the folder here lets CreateText in SaveToFile write without a
	/// missing-directory error.
	/// </summary>
	public virtual void Awake() {
		// Windows keeps saves under ApplicationData. Other platforms use Library/Application
		// Support under the home folder.
		if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor) {
			SavePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "/EvraRix Studios/Forgotten Keep/Saves/";
		} else {
			SavePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile) + "/Library/Application Support/EvraRix Studios/Forgotten Keep/Saves/";
		}
		// Directory.CreateDirectory also creates any missing parent folders in the path.
		if (!Directory.Exists(this.SavePath)) {
			Directory.CreateDirectory(SavePath);
		}
	}
	public string SavePath;
	/// <summary>
	/// Index into Screen.resolutions for the chosen width. ChangeOption steps it within that
	/// array's bounds.
	/// </summary>
	public int CurrentResolution;
	public Resolution UserResolution;
	/// <summary>
	/// 1 means fullscreen and 0 means windowed; it is an int so it can go straight into
	/// PlayerPrefs.SetInt.
	/// </summary>
	public int UserFullscreen;
	/// <summary>
	/// Sound and music volume steps. ChangeOption keeps them from 0 to 10.
	/// </summary>
	public int UserSound;
	public int UserMusic;
	/// <summary>
	/// Set while LoadFromFile rebuilds the game and cleared at the end of a completed load.
	/// </summary>
	public bool Loading;
	/// <summary>
	/// Index 0, 1 and 2 match the wood, food and stone icons in ResourceParticle, and are saved in
	/// that order.
	/// </summary>
	public int[] GameResources;
	/// <summary>
	/// Unity calls Reset when the component is added or reset in the editor. It sets the starting
	/// totals: 50, 50 and 10.
	/// </summary>
	public virtual void Reset() {
		GameResources = new int[] {50, 50, 10,};
	}
	/// <summary>
	/// A negative amount spends. For example, AddResource(2, -3) with stone at 10 leaves 7 and
	/// plays three cost particles, then refreshes the bar text.
	/// </summary>
	public virtual void AddResource(int SentRes, int SentAmount) {
		this.GameResources[SentRes] = this.GameResources[SentRes] + SentAmount;
		this.StartCoroutine(this.ResourceParticle(SentRes, SentAmount));
		Arc.UICommand.ResourceBar.SetText();
	}
	/// <summary>
	/// Spawns one particle per unit at the resource's icon, spread over about 0.25 s in total. With
	/// an amount of 5, each wait is 0.05 s. With an amount of 0 the loop never runs, so the
	/// division never happens. A resource index other than 0–2 leaves the position at (0,0).
	/// </summary>
	public virtual System.Collections.IEnumerator ResourceParticle(int SentRes, int SentAmount) {
		bool IsCost = false;
		Vector2 ResourcePos = new Vector2();
		// Spending uses the "Cost" prefab variant, and the count becomes positive. For example,
		// spending food loads "Prefabs/Particles/ResourceCost1".
		if (SentAmount < 0) {
			IsCost = true;
			SentAmount = Mathf.Abs(SentAmount);
		}
		if (SentRes == 0) {
			ResourcePos = Arc.UICommand.ResourceBar.Wood.ResourceIcon.transform.position;
		} else if (SentRes == 1) {
			ResourcePos = Arc.UICommand.ResourceBar.Food.ResourceIcon.transform.position;
		} else if (SentRes == 2) {
			ResourcePos = Arc.UICommand.ResourceBar.Stone.ResourceIcon.transform.position;
		}
		int i = 0;
		while (i < SentAmount) {
			// Each particle is destroyed after one second.
			Arc.DestroyObj(Arc.InstantiateObj((GameObject)Resources.Load("Prefabs/Particles/Resource" + (IsCost ? "Cost" : "") + SentRes, typeof(GameObject)), ResourcePos), 1.0f);
			yield return new WaitForSeconds(0.25f / SentAmount);
			i++;
		}
	}
	/// <summary>
	/// Only the width key is checked, because SavePrefs always writes all five keys together. With
	/// no saved keys, the defaults are the current screen mode, sound 8 and music 7. The result is
	/// written back and applied at once through SavePrefs.
	/// </summary>
	public virtual void LoadPrefs() {
		if (PlayerPrefs.HasKey("UserResolutionX")) {
			this.UserResolution.width = PlayerPrefs.GetInt("UserResolutionX");
			this.UserResolution.height = PlayerPrefs.GetInt("UserResolutionY");
			this.UserFullscreen = PlayerPrefs.GetInt("UserFullscreen");
			this.UserSound = PlayerPrefs.GetInt("UserSound");
			this.UserMusic = PlayerPrefs.GetInt("UserMusic");
			Screen.SetResolution(this.UserResolution.width, this.UserResolution.height, this.UserFullscreen == 1);
		} else {
			this.UserResolution.width = Screen.currentResolution.width;
			this.UserResolution.height = Screen.currentResolution.height;
			this.UserFullscreen = (Screen.fullScreen ? 1 : 0);
			this.UserSound = 8;
			this.UserMusic = 7;
		}
		int i;
		// Compares width only and does not stop early, so the last resolution with a matching
		// width wins. If none match, CurrentResolution keeps its old value.
		for (i = 0; i < Screen.resolutions.Length; i++) {
			if (this.UserResolution.width == Screen.resolutions[i].width) {
				this.CurrentResolution = i;
			}
		}
		this.SavePrefs();
	}
	/// <summary>
	/// Writes all five keys and reapplies the screen mode, so preference changes take effect only
	/// when this runs.
	/// </summary>
	public virtual void SavePrefs() {
		PlayerPrefs.SetInt("UserResolutionX", this.UserResolution.width);
		PlayerPrefs.SetInt("UserResolutionY", this.UserResolution.height);
		PlayerPrefs.SetInt("UserFullscreen", this.UserFullscreen);
		PlayerPrefs.SetInt("UserSound", this.UserSound);
		PlayerPrefs.SetInt("UserMusic", this.UserMusic);
		Screen.SetResolution(this.UserResolution.width, this.UserResolution.height, this.UserFullscreen == 1);
	}
	/// <summary>
	/// Dir is the step, such as -1 or +1. A step is applied only if the result stays in range;
	/// otherwise the value and label stay as they are. For example, sound at 10 with Dir +1 would
	/// give 11, which fails the `&lt; 11` check. An unknown option name does nothing.
	/// </summary>
	public virtual void ChangeOption(string SentOption, int Dir, MenuButton SentParent) {
		if (SentOption == "Resolution") {
			if (((this.CurrentResolution + Dir) >= 0) && ((this.CurrentResolution + Dir) < Screen.resolutions.Length)) {
				this.CurrentResolution = this.CurrentResolution + Dir;
				// Copies the whole Resolution so width and height stay a matching pair.
				this.UserResolution = Screen.resolutions[this.CurrentResolution];
				SentParent.TextObj.GetComponent<GUIText>().text = this.UserResolution.width + "x" + this.UserResolution.height;
			}
		} else if (SentOption == "Fullscreen") {
			if (((this.UserFullscreen + Dir) >= 0) && ((this.UserFullscreen + Dir) < 2)) {
				this.UserFullscreen = this.UserFullscreen + Dir;
				SentParent.TextObj.GetComponent<GUIText>().text = ((this.UserFullscreen == 1) ? "Fullscreen" : "Windowed");
			}
		} else if (SentOption == "Sound") {
			if (((this.UserSound + Dir) >= 0) && ((this.UserSound + Dir) < 11)) {
				this.UserSound = this.UserSound + Dir;
				SentParent.TextObj.GetComponent<GUIText>().text = "" + this.UserSound;
			}
		} else if (SentOption == "Music") {
			if (((this.UserMusic + Dir) >= 0) && ((this.UserMusic + Dir) < 11)) {
				this.UserMusic = this.UserMusic + Dir;
				SentParent.TextObj.GetComponent<GUIText>().text = "" + this.UserMusic;
			}
		}
	}
	/// <summary>
	/// Save names map to SavePath + name + "_sav.dat". The current view is stored before the dialog
	/// replaces it. UserInput of 1 means the player confirmed. The save/load view returns whether
	/// or not a file existed.
	/// </summary>
	public virtual System.Collections.IEnumerator DeleteFile(string fileName) {
		fileName = this.SavePath + fileName + "_sav.dat";
		string prevView = Arc.MenusCommand.MenuStructure.CurrentView;
		if (System.IO.File.Exists(fileName)) {
			yield return StartCoroutine(Arc.MenusCommand.MenuStructure.ShowConfirmationWarning("DeleteFile", "Delete?"));
			if (Arc.MenusCommand.MenuStructure.UserInput == 1) {
				System.IO.File.Delete(fileName);
			}
		}
		Arc.MenusCommand.MenuStructure.ShowSaveLoad(prevView);
	}
	/// <summary>
	/// Filled by LoadSaveFiles with every .dat file in the folder, newest creation time first.
	/// </summary>
	public FileInfo[] SaveFiles;
	public string CurrentSave;
	/// <summary>
	/// If the folder is missing, SaveFiles keeps whatever it held before.
	/// </summary>
	public virtual void LoadSaveFiles() {
		if (Directory.Exists(SavePath)) {
			DirectoryInfo d = new DirectoryInfo(SavePath);
			SaveFiles = d.GetFiles("*.dat").OrderByDescending(f => (f.CreationTime)).ToArray();
		}
	}
	/// <summary>
	/// Sections by '$' index are: 0 camera, 1 seed, 2 trees, 3 rocks, 4 resources, 5 buildings, 6
	/// citizens, 7 troops, 8 enemy buildings, 9 enemies, 10 scenario, 11 continued, 12 keep placed,
	/// 13 game time, 14 attack period, 15 difficulty. LoadFromFile reads by these exact indexes, so
	/// the order must not change.
	/// </summary>
	public virtual System.Collections.IEnumerator SaveToFile(string fileName) {
		fileName = this.SavePath + fileName + "_sav.dat";
		int i = 0;
		string prevView = Arc.MenusCommand.MenuStructure.CurrentView;
		if (System.IO.File.Exists(fileName)) {
			// After confirmation the old file is deleted, and the new contents are written below.
			yield return StartCoroutine(Arc.MenusCommand.MenuStructure.ShowConfirmationWarning("OverwriteFile", "Overwrite?"));
			if (Arc.MenusCommand.MenuStructure.UserInput == 1) {
				System.IO.File.Delete(fileName);
			} else {
				// Cancel writes nothing and shows the save view again.
				Arc.MenusCommand.MenuStructure.ShowSaveLoad(prevView);
				yield break;
			}
		}
		// Concatenating onto null acts as an empty string.
		string fileContents = null;
		// Camera section: x/y/size.
		fileContents = fileContents + Arc.CameraControl.newPos.x + "/" + Arc.CameraControl.newPos.y + "/" + Arc.CameraControl.newSize + "$";
		fileContents = fileContents + Arc.MapGen.mapSeed + "$";
		i = 0;
		while (i < Arc.MapGen.TreeCount) {
			// Only trees whose object is gone are written, as "x/y/" pairs. Each entry ends with
			// '/', so the section splits with a trailing empty string.
			if (!Arc.MapGen.Trees[i].GameObj) {
				fileContents = fileContents + Arc.MapGen.Trees[i].Pos.x + "/" + Arc.MapGen.Trees[i].Pos.y + "/";
			}
			i++;
		}
		fileContents = fileContents + "$";
		i = 0;
		while (i < Arc.MapGen.RockCount) {
			if (!Arc.MapGen.Rocks[i].GameObj) {
				fileContents = fileContents + Arc.MapGen.Rocks[i].Pos.x + "/" + Arc.MapGen.Rocks[i].Pos.y + "/";
			}
			i++;
		}
		fileContents = fileContents + "$";
		// The three resource totals, in array order.
		fileContents = fileContents + this.GameResources[0] + "/" + this.GameResources[1] + "/" + this.GameResources[2] + "$";
		i = 0;
		while (i < Arc.BuildCommand.BuildCount) {
			// A blueprint still held is no building yet, so it is not written.
			if (!Arc.BuildCommand.Buildings[i].Placed) { i++; continue; }
			// Eight values per building: x, y, type, category and four costs. LoadFromFile reads
			// them with a stride of 8.
			fileContents = fileContents + Arc.BuildCommand.Buildings[i].Pos.x + "/" + Arc.BuildCommand.Buildings[i].Pos.y + "/";
			fileContents = fileContents + Arc.BuildCommand.Buildings[i].FKType + "/" + Arc.BuildCommand.Buildings[i].FKCategory + "/";
			fileContents = fileContents + Arc.BuildCommand.Buildings[i].BuildCosts[0] + "/";
			fileContents = fileContents + Arc.BuildCommand.Buildings[i].BuildCosts[1] + "/";
			fileContents = fileContents + Arc.BuildCommand.Buildings[i].BuildCosts[2] + "/";
			fileContents = fileContents + Arc.BuildCommand.Buildings[i].BuildCosts[3] + "/";
			i++;
		}
		fileContents = fileContents + "$";
		i = 0;
		// Six values per citizen. A missing home or workplace is written as -1/-1, which
		// LoadFromFile compares against -Vector2.one.
		while (i < Arc.CitizenCommand.CurrentPopulation) {
			fileContents = fileContents + Arc.CitizenCommand.Citizens[i].Pos.x + "/" + Arc.CitizenCommand.Citizens[i].Pos.y + "/";
			if (Arc.CitizenCommand.Citizens[i].Home != null) {
				fileContents = fileContents + Arc.CitizenCommand.Citizens[i].Home.Pos.x + "/" + Arc.CitizenCommand.Citizens[i].Home.Pos.y + "/";
			} else {
				fileContents = fileContents + "-1/-1/";
			}
			if (Arc.CitizenCommand.Citizens[i].Work != null) {
				fileContents = fileContents + Arc.CitizenCommand.Citizens[i].Work.Pos.x + "/" + Arc.CitizenCommand.Citizens[i].Work.Pos.y + "/";
			} else {
				fileContents = fileContents + "-1/-1/";
			}
			i++;
		}
		fileContents = fileContents + "$";
		i = 0;
		// Three values per troop: type, x and y.
		while (i < Arc.TroopCommand.CurrentArmy) {
			fileContents = fileContents + Arc.TroopCommand.Troops[i].FKType + "/";
			fileContents = fileContents + Arc.TroopCommand.Troops[i].Pos.x + "/";
			fileContents = fileContents + Arc.TroopCommand.Troops[i].Pos.y + "/";
			i++;
		}
		fileContents = fileContents + "$";
		i = 0;
		// Three values per enemy building: x, y and type. Unlike player buildings, every entry up
		// to BuildCount is written.
		while (i < Arc.EnemyBuildCommand.BuildCount) {
			fileContents = fileContents + Arc.EnemyBuildCommand.Buildings[i].Pos.x + "/" + Arc.EnemyBuildCommand.Buildings[i].Pos.y + "/";
			fileContents = fileContents + Arc.EnemyBuildCommand.Buildings[i].FKType + "/";
			i++;
		}
		fileContents = fileContents + "$";
		i = 0;
		// Two values per enemy: x and y.
		while (i < Arc.EnemyCommand.CurrentArmy) {
			fileContents = fileContents + Arc.EnemyCommand.Enemies[i].Pos.x + "/" + Arc.EnemyCommand.Enemies[i].Pos.y + "/";
			i++;
		}
		// Six single-value sections follow the list sections, at indexes 10 to 15.
		fileContents = fileContents + "$" + Arc.ScenarioStructure.ScenarioSelected;
		fileContents = fileContents + "$" + (Arc.ScenarioStructure.ScenarioContinued ? 1 : 0);
		fileContents = fileContents + "$" + (Arc.BuildCommand.KeepPlaced ? 1 : 0);
		fileContents = fileContents + "$" + Arc.GameCommand.GameTime;
		fileContents = fileContents + "$" + Arc.EnemyCommand.AttackTimePeriod;
		fileContents = fileContents + "$" + Arc.GameCommand.Difficulty;
		// CreateText replaces any existing file. The whole save is one line, matching the single
		// ReadLine in LoadFromFile.
		StreamWriter file = System.IO.File.CreateText(fileName);
		file.WriteLine(fileContents);
		file.Close();
		Arc.MenusCommand.MenuStructure.ShowSaveLoad(prevView);
	}
	/// <summary>
	/// Does nothing if the file is missing. The order matters: scenario and difficulty come first,
	/// then camera and seed, then NewMap, then the removals and additions.
	/// </summary>
	public virtual void LoadFromFile(string fileName) {
		fileName = this.SavePath + fileName + "_sav.dat";
		if (System.IO.File.Exists(fileName)) {
			this.Loading = true;
			int i;
			System.IO.StreamReader streamReader = System.IO.File.OpenText(fileName);
			string lineInFile = streamReader.ReadLine();
			streamReader.Close();
			string[] AllValues = lineInFile.Split('$');
			// The seed check below reads ScenarioSelected, so it must run after SelectScenario.
			Arc.ScenarioStructure.SelectScenario(int.Parse(AllValues[10]));
			Arc.ScenarioStructure.ScenarioContinued = int.Parse(AllValues[11]) == 1;
			Arc.GameCommand.Difficulty = int.Parse(AllValues[15]);
			// Difficulty 0 turns off both enemy flags.
			if (Arc.GameCommand.Difficulty == 0) {
				Arc.ScenarioStructure.DestroyEnemy = false;
				Arc.ScenarioStructure.SpawnEnemy = false;
			}
			string[] CameraValues = AllValues[0].Split('/');
			Arc.CameraControl.newSize = float.Parse(CameraValues[2]);
			Arc.CameraControl.MainCam.orthographicSize = Arc.CameraControl.newSize;
			Arc.CameraControl.newPos = new Vector2(float.Parse(CameraValues[0]), float.Parse(CameraValues[1]));
			// Only scenario 0 restores the saved seed. customSeed makes NewMap use mapSeed, so the
			// same trees and rocks are regenerated.
			if (Arc.ScenarioStructure.ScenarioSelected == 0) {
				Arc.MapGen.customSeed = true;
				Arc.MapGen.mapSeed = int.Parse(AllValues[1]);
			}
			Arc.MapGen.NewMap();
			// The loaded map is built, so later maps take their own seeds again.
			Arc.MapGen.customSeed = false;
			// Read after NewMap, which resets the game time and draws a new attack time.
			Arc.GameCommand.GameTime = float.Parse(AllValues[13]);
			Arc.EnemyCommand.AttackTimePeriod = int.Parse(AllValues[14]);
			string[] TreeValues = AllValues[2].Split('/');
			int TreeIndex;
			// An empty section splits into one empty string and is skipped. For example,
			// "3/4/5/6/" splits into five strings: pairs start at 0 and 2, and index 4 fails `4 +
			// 2 < 5`. Every pair scans all trees.
			if (TreeValues[0] != "") {
				TreeIndex = 0;
				while ((TreeIndex + 2) < TreeValues.Length) {
					i = 0;
					while (i < Arc.MapGen.TreeCount) {
						if (Arc.MapGen.Trees[i].Pos == new Vector2(int.Parse(TreeValues[TreeIndex]), int.Parse(TreeValues[TreeIndex + 1]))) {
							Arc.MapGen.Trees[i].RemoveObj();
						}
						i++;
					}
					TreeIndex = TreeIndex + 2;
				}
			}
			string[] RockValues = AllValues[3].Split('/');
			int RockIndex;
			// Same pair scan as trees, applied to rocks.
			if (RockValues[0] != "") {
				RockIndex = 0;
				while ((RockIndex + 2) < RockValues.Length) {
					i = 0;
					while (i < Arc.MapGen.RockCount) {
						if (Arc.MapGen.Rocks[i].Pos == new Vector2(int.Parse(RockValues[RockIndex]), int.Parse(RockValues[RockIndex + 1]))) {
							Arc.MapGen.Rocks[i].RemoveObj();
						}
						i++;
					}
					RockIndex = RockIndex + 2;
				}
			}
			// The bar text is refreshed because these totals are set directly rather than through
			// AddResource.
			string[] ResourceValues = AllValues[4].Split('/');
			GameResources[0] = int.Parse(ResourceValues[0]);
			GameResources[1] = int.Parse(ResourceValues[1]);
			GameResources[2] = int.Parse(ResourceValues[2]);
			Arc.UICommand.ResourceBar.SetText();
			string[] BuildValues = AllValues[5].Split('/');
			int[] BuildCosts;
			if (BuildValues[0] != "") {
				i = 0;
				// Stride 8. The check `i + 8 < Length` relies on the trailing empty string from
				// the final '/'. Add creates a CurrentBlueprint, SetInitPos positions it, and
				// clearing it keeps the next Add from acting on this building.
				while ((i + 8) < BuildValues.Length) {
					BuildCosts = new int[] {int.Parse(BuildValues[i + 4]), int.Parse(BuildValues[i + 5]), int.Parse(BuildValues[i + 6]), int.Parse(BuildValues[i + 7]),};
					Arc.BuildCommand.Add(BuildValues[i + 2], BuildValues[i + 3], BuildCosts);
					Arc.BuildCommand.CurrentBlueprint.SetInitPos(int.Parse(BuildValues[i]), int.Parse(BuildValues[i + 1]));
					Arc.BuildCommand.CurrentBlueprint = null;
					i = i + 8;
				}
			}
			string[] CitizenValues = AllValues[6].Split('/');
			i = 0;
			// Citizens are read after buildings so saved home and work positions can be matched to
			// them. If several buildings share a position, the last match wins, but every match
			// gets one worker added.
			while ((i + 6) < CitizenValues.Length) {
				Vector2 HomePos = new Vector2(int.Parse(CitizenValues[i + 2]), int.Parse(CitizenValues[i + 3]));
				Vector2 WorkPos = new Vector2(int.Parse(CitizenValues[i + 4]), int.Parse(CitizenValues[i + 5]));
				FKBuild Home = null;
				FKBuild Work = null;
				if (HomePos != -Vector2.one) {
					int b;
					for (b = 0; b < Arc.BuildCommand.BuildCount; b++) {
						if (HomePos == Arc.BuildCommand.Buildings[b].Pos) {
							Home = Arc.BuildCommand.Buildings[b];
						}
					}
				}
				if (WorkPos != -Vector2.one) {
					int b;
					for (b = 0; b < Arc.BuildCommand.BuildCount; b++) {
						if (WorkPos == Arc.BuildCommand.Buildings[b].Pos) {
							Work = Arc.BuildCommand.Buildings[b];
							Work.Workers = Work.Workers + 1;
						}
					}
				}
				// Add appends, so the new citizen sits at CurrentPopulation - 1. MovePos copies
				// the saved position so both start at the same spot.
				Arc.CitizenCommand.Add(Home);
				if (Work != null) {
					Arc.CitizenCommand.Citizens[Arc.CitizenCommand.CurrentPopulation - 1].AddWork(Work);
					Arc.CitizenCommand.Citizens[Arc.CitizenCommand.CurrentPopulation - 1].Work = Work;
				}
				Arc.CitizenCommand.Citizens[Arc.CitizenCommand.CurrentPopulation - 1].Dest = -Vector2.one;
				Arc.CitizenCommand.Citizens[Arc.CitizenCommand.CurrentPopulation - 1].Pos.x = int.Parse(CitizenValues[i]);
				Arc.CitizenCommand.Citizens[Arc.CitizenCommand.CurrentPopulation - 1].Pos.y = int.Parse(CitizenValues[i + 1]);
				Arc.CitizenCommand.Citizens[Arc.CitizenCommand.CurrentPopulation - 1].MovePos = Arc.CitizenCommand.Citizens[Arc.CitizenCommand.CurrentPopulation - 1].Pos;
				i = i + 6;
			}
			string[] TroopValues = AllValues[7].Split('/');
			i = 0;
			// Stride 3. Each troop's destination is set to its own saved position.
			while ((i + 2) < TroopValues.Length) {
				Arc.TroopCommand.Add(TroopValues[i], null);
				Arc.TroopCommand.Troops[Arc.TroopCommand.CurrentArmy - 1].Pos = new Vector2(int.Parse(TroopValues[i + 1]), int.Parse(TroopValues[i + 2]));
				Arc.TroopCommand.Troops[Arc.TroopCommand.CurrentArmy - 1].MovePos = Arc.TroopCommand.Troops[Arc.TroopCommand.CurrentArmy - 1].Pos;
				Arc.TroopCommand.Troops[Arc.TroopCommand.CurrentArmy - 1].SetDest(Arc.TroopCommand.Troops[Arc.TroopCommand.CurrentArmy - 1].Pos);
				i = i + 3;
			}
			// If no keep was placed, one is added as a Keep with four zero costs.
			Arc.BuildCommand.KeepPlaced = int.Parse(AllValues[12]) == 1;
			if (Arc.BuildCommand.KeepPlaced != true) {
				Arc.BuildCommand.Add("Keep", "Keep", new int[4]);
			}
			string[] EnemyBuildValues = AllValues[8].Split('/');
			i = 0;
			// Stride 3. For example, "1/2/T/" splits into four strings, and `0 + 3 < 4` reads one
			// building.
			while ((i + 3) < EnemyBuildValues.Length) {
				Arc.EnemyBuildCommand.Add(new Vector2(int.Parse(EnemyBuildValues[i]), int.Parse(EnemyBuildValues[i + 1])), EnemyBuildValues[i + 2], "Enemy");
				i = i + 3;
			}
			string[] EnemyValues = AllValues[9].Split('/');
			i = 0;
			// Stride 2. Each enemy is added, then moved to its saved position and given that
			// position as its destination.
			while ((i + 2) < EnemyValues.Length) {
				Arc.EnemyCommand.Add(null);
				Arc.EnemyCommand.Enemies[Arc.EnemyCommand.CurrentArmy - 1].Pos = new Vector2(int.Parse(EnemyValues[i]), int.Parse(EnemyValues[i + 1]));
				Arc.EnemyCommand.Enemies[Arc.EnemyCommand.CurrentArmy - 1].MovePos = Arc.EnemyCommand.Enemies[Arc.EnemyCommand.CurrentArmy - 1].Pos;
				Arc.EnemyCommand.Enemies[Arc.EnemyCommand.CurrentArmy - 1].SetDest(Arc.EnemyCommand.Enemies[Arc.EnemyCommand.CurrentArmy - 1].Pos);
				i = i + 2;
			}
			// Cleared only when every section parsed without throwing.
			this.Loading = false;
		}
	}
}
