using System;
using System.IO;
using System.Linq;
using UnityEngine;
[Serializable]
public class DataCommand : MonoBehaviour {
	public virtual void Awake() {
		// Windows keeps saves under ApplicationData. Other platforms use Library/Application
		// Support under the home folder.
		if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor) {
			SavePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "/EvraRix Studios/Forgotten Keep/Saves/";
		} else {
			SavePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile) + "/Library/Application Support/EvraRix Studios/Forgotten Keep/Saves/";
		}
		// Created up front so later save writes have a folder to go into.
		if (!Directory.Exists(this.SavePath)) {
			Directory.CreateDirectory(SavePath);
		}
	}
	public string SavePath;
	public int CurrentResolution;
	public Resolution UserResolution;
	public int UserFullscreen;
	public int UserSound;
	public int UserMusic;
	public bool Loading;
	public int[] GameResources;
	public virtual void Reset() {
		// Starting stock is 50 wood, 50 food and 10 stone.
		GameResources = new int[] {50, 50, 10,};
	}
	/// <summary>
	/// SentRes indexes GameResources: 0 wood, 1 food, 2 stone, as in ResourceParticle.
	/// </summary>
	public virtual void AddResource(int SentRes, int SentAmount) {
		this.GameResources[SentRes] = this.GameResources[SentRes] + SentAmount;
		this.StartCoroutine(this.ResourceParticle(SentRes, SentAmount));
		Arc.UICommand.ResourceBar.SetText();
	}
	public virtual System.Collections.IEnumerator ResourceParticle(int SentRes, int SentAmount) {
		bool IsCost = false;
		Vector2 ResourcePos = new Vector2();
		// Costs arrive as negative amounts. The sign picks the prefab and the absolute value sets
		// the particle count.
		if (SentAmount < 0) {
			IsCost = true;
			SentAmount = Mathf.Abs(SentAmount);
		}
		int Switch0 = SentRes;
		if (Switch0 == 0) {
			ResourcePos = Arc.UICommand.ResourceBar.Wood.ResourceIcon.transform.position;
		} else if (Switch0 == 1) {
			ResourcePos = Arc.UICommand.ResourceBar.Food.ResourceIcon.transform.position;
		} else if (Switch0 == 2) {
			ResourcePos = Arc.UICommand.ResourceBar.Stone.ResourceIcon.transform.position;
		}
		int i = 0;
		while (i < SentAmount) {
			// Costs load the "Cost" prefab variant. For example, a cost of stone loads
			// "Prefabs/Particles/ResourceCost2".
			Arc.DestroyObj(Arc.InstantiateObj((GameObject)Resources.Load("Prefabs/Particles/Resource" + ((IsCost != true) ? "" : "Cost") + SentRes, typeof(GameObject)), ResourcePos), 1.0f);
			// The wait spreads the particles over about a quarter second. With 10 units, each wait
			// is 0.025 s. An amount of 0 never enters the loop, so it never divides by zero.
			yield return new WaitForSeconds(0.25f / SentAmount);
			i++;
		}
	}
	public virtual void LoadPrefs() {
		// The width key alone is taken to mean that all five prefs were saved together.
		if (PlayerPrefs.HasKey("UserResolutionX")) {
			this.UserResolution.width = PlayerPrefs.GetInt("UserResolutionX");
			this.UserResolution.height = PlayerPrefs.GetInt("UserResolutionY");
			this.UserFullscreen = PlayerPrefs.GetInt("UserFullscreen");
			this.UserSound = PlayerPrefs.GetInt("UserSound");
			this.UserMusic = PlayerPrefs.GetInt("UserMusic");
			Screen.SetResolution(this.UserResolution.width, this.UserResolution.height, ((this.UserFullscreen != 1) ? false : true));
		} else {
			this.UserResolution.width = Screen.currentResolution.width;
			this.UserResolution.height = Screen.currentResolution.height;
			this.UserFullscreen = ((Screen.fullScreen != true) ? 0 : 1);
			this.UserSound = 8;
			this.UserMusic = 7;
		}
		int i;
		// Matches on width only, so when several resolutions share a width the last one wins.
		for (i = 0; i < Screen.resolutions.Length; i++) {
			if (this.UserResolution.width == Screen.resolutions[i].width) {
				this.CurrentResolution = i;
			}
		}
		// Writing back stores the defaults on first run and applies the resolution either way.
		this.SavePrefs();
	}
	public virtual void SavePrefs() {
		PlayerPrefs.SetInt("UserResolutionX", this.UserResolution.width);
		PlayerPrefs.SetInt("UserResolutionY", this.UserResolution.height);
		PlayerPrefs.SetInt("UserFullscreen", this.UserFullscreen);
		PlayerPrefs.SetInt("UserSound", this.UserSound);
		PlayerPrefs.SetInt("UserMusic", this.UserMusic);
		Screen.SetResolution(this.UserResolution.width, this.UserResolution.height, ((this.UserFullscreen != 1) ? false : true));
	}
	public virtual void ChangeOption(string SentOption, int Dir, MenuButton SentParent) {
		string Switch1 = SentOption;
		if (Switch1 == "Resolution") {
			// A step that would leave the range is ignored rather than clamped. Fullscreen stays
			// 0–1, sound and music 0–10, and resolution stays within Screen.resolutions.
			if (((this.CurrentResolution + Dir) >= 0) && ((this.CurrentResolution + Dir) < Screen.resolutions.Length)) {
				this.CurrentResolution = this.CurrentResolution + Dir;
				this.UserResolution = Screen.resolutions[this.CurrentResolution];
				SentParent.TextObj.GetComponent<GUIText>().text = this.UserResolution.width + "x" + this.UserResolution.height;
			}
		} else if (Switch1 == "Fullscreen") {
			if (((this.UserFullscreen + Dir) >= 0) && ((this.UserFullscreen + Dir) < 2)) {
				this.UserFullscreen = this.UserFullscreen + Dir;
				SentParent.TextObj.GetComponent<GUIText>().text = ((this.UserFullscreen != 1) ? "Windowed" : "Fullscreen");
			}
		} else if (Switch1 == "Sound") {
			if (((this.UserSound + Dir) >= 0) && ((this.UserSound + Dir) < 11)) {
				this.UserSound = this.UserSound + Dir;
				SentParent.TextObj.GetComponent<GUIText>().text = "" + this.UserSound;
			}
		} else if (Switch1 == "Music") {
			if (((this.UserMusic + Dir) >= 0) && ((this.UserMusic + Dir) < 11)) {
				this.UserMusic = this.UserMusic + Dir;
				SentParent.TextObj.GetComponent<GUIText>().text = "" + this.UserMusic;
			}
		}
	}
	public virtual System.Collections.IEnumerator DeleteFile(string fileName) {
		fileName = this.SavePath + fileName + "_sav.dat";
		string prevView = Arc.MenusCommand.MenuStructure.CurrentView;
		if (System.IO.File.Exists(fileName)) {
			// UserInput 1 means the user confirmed. The save-load view shown before the prompt is
			// restored in every case.
			yield return StartCoroutine(Arc.MenusCommand.MenuStructure.ShowConfirmationWarning("DeleteFile", "Delete?"));
			if (Arc.MenusCommand.MenuStructure.UserInput == 1) {
				System.IO.File.Delete(fileName);
			}
		}
		Arc.MenusCommand.MenuStructure.ShowSaveLoad(prevView);
	}
	public FileInfo[] SaveFiles;
	public string CurrentSave;
	public virtual void LoadSaveFiles() {
		if (Directory.Exists(SavePath)) {
			DirectoryInfo d = new DirectoryInfo(SavePath);
			// Newest saves come first by creation time. SaveFiles stays unchanged when the folder
			// is missing.
			SaveFiles = d.GetFiles("*.dat").OrderByDescending(f => (f.CreationTime)).ToArray();
		}
	}
	public virtual System.Collections.IEnumerator SaveToFile(string fileName) {
		fileName = this.SavePath + fileName + "_sav.dat";
		int i = 0;
		string prevView = Arc.MenusCommand.MenuStructure.CurrentView;
		if (System.IO.File.Exists(fileName)) {
			yield return StartCoroutine(Arc.MenusCommand.MenuStructure.ShowConfirmationWarning("OverwriteFile", "Overwrite?"));
			if (Arc.MenusCommand.MenuStructure.UserInput == 1) {
				System.IO.File.Delete(fileName);
			} else {
				// Cancel writes nothing and shows the save view again.
				Arc.MenusCommand.MenuStructure.ShowSaveLoad(prevView);
				yield break;
			}
		}
		// Builds one '$'-separated line whose sections LoadFromFile reads by index. Every field
		// ends with '/', so a section "3/4/" splits into {"3","4",""}, three elements.
		string fileContents = null;
		fileContents = fileContents + Arc.CameraControl.newPos.x + "/" + Arc.CameraControl.newPos.y + "/" + Arc.CameraControl.newSize + "$";
		fileContents = fileContents + Arc.MapGen.mapSeed + "$";
		i = 0;
		while (i < Arc.MapGen.TreeCount) {
			// Only trees whose GameObj is gone are written. Loading regenerates the map and then
			// removes trees at these positions.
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
		fileContents = fileContents + this.GameResources[0] + "/" + this.GameResources[1] + "/" + this.GameResources[2] + "$";
		i = 0;
		while (i < Arc.BuildCommand.BuildCount) {
			// A blueprint still held is no building yet, so it is not written.
			if (!Arc.BuildCommand.Buildings[i].Placed) { i++; continue; }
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
		while (i < Arc.TroopCommand.CurrentArmy) {
			fileContents = fileContents + Arc.TroopCommand.Troops[i].FKType + "/";
			fileContents = fileContents + Arc.TroopCommand.Troops[i].Pos.x + "/";
			fileContents = fileContents + Arc.TroopCommand.Troops[i].Pos.y + "/";
			i++;
		}
		fileContents = fileContents + "$";
		i = 0;
		while (i < Arc.EnemyBuildCommand.BuildCount) {
			fileContents = fileContents + Arc.EnemyBuildCommand.Buildings[i].Pos.x + "/" + Arc.EnemyBuildCommand.Buildings[i].Pos.y + "/";
			fileContents = fileContents + Arc.EnemyBuildCommand.Buildings[i].FKType + "/";
			i++;
		}
		fileContents = fileContents + "$";
		i = 0;
		while (i < Arc.EnemyCommand.CurrentArmy) {
			fileContents = fileContents + Arc.EnemyCommand.Enemies[i].Pos.x + "/" + Arc.EnemyCommand.Enemies[i].Pos.y + "/";
			i++;
		}
		fileContents = fileContents + "$" + Arc.ScenarioStructure.ScenarioSelected;
		// Booleans are stored as 1/0 and read back by comparing with 1.
		fileContents = fileContents + "$" + ((Arc.ScenarioStructure.ScenarioContinued != false) ? 1 : 0);
		fileContents = fileContents + "$" + ((Arc.BuildCommand.KeepPlaced != false) ? 1 : 0);
		fileContents = fileContents + "$" + Arc.GameCommand.GameTime;
		fileContents = fileContents + "$" + Arc.EnemyCommand.AttackTimePeriod;
		fileContents = fileContents + "$" + Arc.GameCommand.Difficulty;
		StreamWriter file = System.IO.File.CreateText(fileName);
		file.WriteLine(fileContents);
		file.Close();
		Arc.MenusCommand.MenuStructure.ShowSaveLoad(prevView);
	}
	public virtual void LoadFromFile(string fileName) {
		fileName = this.SavePath + fileName + "_sav.dat";
		if (System.IO.File.Exists(fileName)) {
			// Loading stays true while saved objects are rebuilt.
			this.Loading = true;
			int i;
			System.IO.StreamReader streamReader = System.IO.File.OpenText(fileName);
			string lineInFile = streamReader.ReadLine();
			streamReader.Close();
			// Sections are split on '$' and read by fixed index, so this order must match
			// SaveToFile: 0 camera, 1 seed, 2 trees, 3 rocks, 4 resources, 5 buildings, 6
			// citizens, 7 troops, 8 enemy buildings, 9 enemies, 10 scenario, 11 continued flag, 12
			// keep flag, 13 game time, 14 attack period, 15 difficulty.
			string[] AllValues = lineInFile.Split('$');
			string t12 = AllValues[10];
			// The scenario is selected first because the seed check below reads ScenarioSelected.
			Arc.ScenarioStructure.SelectScenario(int.Parse(t12));
			string t13 = AllValues[11];
			Arc.ScenarioStructure.ScenarioContinued = ((int.Parse(t13) != 1) ? 0 : 1) == 1;
			string t16 = AllValues[15];
			Arc.GameCommand.Difficulty = int.Parse(t16);
			// Difficulty 0 turns off both enemy spawning and enemy destruction for the scenario.
			if (Arc.GameCommand.Difficulty == 0) {
				Arc.ScenarioStructure.DestroyEnemy = false;
				Arc.ScenarioStructure.SpawnEnemy = false;
			}
			string[] t17 = AllValues[0].Split('/');
			Arc.CameraControl.newSize = float.Parse(t17[2]);
			// The size is applied to the camera straight away rather than waiting for
			// CameraControl.
			Arc.CameraControl.MainCam.orthographicSize = Arc.CameraControl.newSize;
			Arc.CameraControl.newPos = new Vector2(float.Parse(t17[0]), float.Parse(t17[1]));
			// The saved seed is reused only for scenario 0. Other scenarios build their map
			// through NewMap without it.
			if (Arc.ScenarioStructure.ScenarioSelected == 0) {
				Arc.MapGen.customSeed = true;
				Arc.MapGen.mapSeed = int.Parse(AllValues[1]);
			}
			Arc.MapGen.NewMap();
			// The loaded map is built, so later maps take their own seeds again.
			Arc.MapGen.customSeed = false;
			// Read after NewMap, which resets the game time and draws a new attack time.
			string t14 = AllValues[13];
			Arc.GameCommand.GameTime = float.Parse(t14);
			string t15 = AllValues[14];
			Arc.EnemyCommand.AttackTimePeriod = int.Parse(t15);
			string[] t18 = AllValues[2].Split('/');
			int t19;
			// An empty section splits to {""}, so this check skips parsing when nothing was
			// written.
			if (t18[0] != "") {
				t19 = 0;
				while ((t19 + 2) < t18.Length) {
					i = 0;
					while (i < Arc.MapGen.TreeCount) {
						if (Arc.MapGen.Trees[i].Pos == new Vector2(int.Parse(t18[t19]), int.Parse(t18[t19 + 1]))) {
							Arc.MapGen.Trees[i].RemoveObj();
						}
						i++;
					}
					t19 = t19 + 2;
				}
			}
			string[] t20 = AllValues[3].Split('/');
			int t21;
			if (t20[0] != "") {
				t21 = 0;
				while ((t21 + 2) < t20.Length) {
					i = 0;
					while (i < Arc.MapGen.RockCount) {
						if (Arc.MapGen.Rocks[i].Pos == new Vector2(int.Parse(t20[t21]), int.Parse(t20[t21 + 1]))) {
							Arc.MapGen.Rocks[i].RemoveObj();
						}
						i++;
					}
					t21 = t21 + 2;
				}
			}
			string[] t22 = AllValues[4].Split('/');
			GameResources[0] = int.Parse(t22[0]);
			GameResources[1] = int.Parse(t22[1]);
			GameResources[2] = int.Parse(t22[2]);
			Arc.UICommand.ResourceBar.SetText();
			// Buildings are restored before citizens because citizens find their home and work
			// buildings by position. Each building takes 8 fields: x, y, type, category and four
			// costs.
			string[] t23 = AllValues[5].Split('/');
			int[] t24;
			if (t23[0] != "") {
				i = 0;
				while ((i + 8) < t23.Length) {
					t24 = new int[] {int.Parse(t23[i + 4]), int.Parse(t23[i + 5]), int.Parse(t23[i + 6]), int.Parse(t23[i + 7]),};
					Arc.BuildCommand.Add(t23[i + 2], t23[i + 3], t24);
					// Add leaves the new building in CurrentBlueprint. It is positioned here and
					// then cleared.
					Arc.BuildCommand.CurrentBlueprint.SetInitPos(int.Parse(t23[i]), int.Parse(t23[i + 1]));
					Arc.BuildCommand.CurrentBlueprint = null;
					i = i + 8;
				}
			}
			string[] t25 = AllValues[6].Split('/');
			i = 0;
			while ((i + 6) < t25.Length) {
				Vector2 t26 = new Vector2(int.Parse(t25[i + 2]), int.Parse(t25[i + 3]));
				Vector2 t27 = new Vector2(int.Parse(t25[i + 4]), int.Parse(t25[i + 5]));
				FKBuild T28 = null;
				FKBuild T29 = null;
				// -1/-1 marks a citizen with no home or work, matching what SaveToFile writes.
				if (t26 != -Vector2.one) {
					int v32;
					for (v32 = 0; v32 < Arc.BuildCommand.BuildCount; v32++) {
						if (t26 == Arc.BuildCommand.Buildings[v32].Pos) {
							T28 = Arc.BuildCommand.Buildings[v32];
						}
					}
				}
				if (t27 != -Vector2.one) {
					int v33;
					for (v33 = 0; v33 < Arc.BuildCommand.BuildCount; v33++) {
						if (t27 == Arc.BuildCommand.Buildings[v33].Pos) {
							T29 = Arc.BuildCommand.Buildings[v33];
							// Every building at the work position gets its Workers count raised.
							T29.Workers = T29.Workers + 1;
						}
					}
				}
				Arc.CitizenCommand.Add(T28);
				if (T29 != null) {
					// The citizen just added is taken to be at index CurrentPopulation - 1. The
					// troop and enemy loops below use the same rule.
					Arc.CitizenCommand.Citizens[Arc.CitizenCommand.CurrentPopulation - 1].AddWork(T29);
					Arc.CitizenCommand.Citizens[Arc.CitizenCommand.CurrentPopulation - 1].Work = T29;
				}
				Arc.CitizenCommand.Citizens[Arc.CitizenCommand.CurrentPopulation - 1].Dest = -Vector2.one;
				Arc.CitizenCommand.Citizens[Arc.CitizenCommand.CurrentPopulation - 1].Pos.x = int.Parse(t25[i]);
				Arc.CitizenCommand.Citizens[Arc.CitizenCommand.CurrentPopulation - 1].Pos.y = int.Parse(t25[i + 1]);
				// MovePos matches Pos and Dest is -1,-1, so a loaded citizen starts in place.
				Arc.CitizenCommand.Citizens[Arc.CitizenCommand.CurrentPopulation - 1].MovePos = Arc.CitizenCommand.Citizens[Arc.CitizenCommand.CurrentPopulation - 1].Pos;
				i = i + 6;
			}
			FKBuild T30 = null;
			string[] t31 = AllValues[7].Split('/');
			i = 0;
			while ((i + 2) < t31.Length) {
				Arc.TroopCommand.Add(t31[i], T30);
				Arc.TroopCommand.Troops[Arc.TroopCommand.CurrentArmy - 1].Pos = new Vector2(int.Parse(t31[i + 1]), int.Parse(t31[i + 2]));
				Arc.TroopCommand.Troops[Arc.TroopCommand.CurrentArmy - 1].MovePos = Arc.TroopCommand.Troops[Arc.TroopCommand.CurrentArmy - 1].Pos;
				Arc.TroopCommand.Troops[Arc.TroopCommand.CurrentArmy - 1].SetDest(Arc.TroopCommand.Troops[Arc.TroopCommand.CurrentArmy - 1].Pos);
				i = i + 3;
			}
			string t35 = AllValues[12];
			Arc.BuildCommand.KeepPlaced = ((int.Parse(t35) != 1) ? 0 : 1) == 1;
			// A Keep is queued when the save had none placed. It has zero costs.
			if (Arc.BuildCommand.KeepPlaced != true) {
				Arc.BuildCommand.Add("Keep", "Keep", new int[4]);
			}
			string[] t36 = AllValues[8].Split('/');
			i = 0;
			while ((i + 3) < t36.Length) {
				Arc.EnemyBuildCommand.Add(new Vector2(int.Parse(t36[i]), int.Parse(t36[i + 1])), t36[i + 2], "Enemy");
				i = i + 3;
			}
			FKEnemyBuild T37 = null;
			string[] t38 = AllValues[9].Split('/');
			i = 0;
			while ((i + 2) < t38.Length) {
				Arc.EnemyCommand.Add(T37);
				Arc.EnemyCommand.Enemies[Arc.EnemyCommand.CurrentArmy - 1].Pos = new Vector2(int.Parse(t38[i]), int.Parse(t38[i + 1]));
				Arc.EnemyCommand.Enemies[Arc.EnemyCommand.CurrentArmy - 1].MovePos = Arc.EnemyCommand.Enemies[Arc.EnemyCommand.CurrentArmy - 1].Pos;
				Arc.EnemyCommand.Enemies[Arc.EnemyCommand.CurrentArmy - 1].SetDest(Arc.EnemyCommand.Enemies[Arc.EnemyCommand.CurrentArmy - 1].Pos);
				i = i + 2;
			}
			this.Loading = false;
		}
	}
	public virtual void Main() {
	}
}
