/*
 * Sets the game up at scene start. A component of each manager type is added to this object, and
 * the camera gets its own object; each is stored in a public static field so any script can reach
 * it as Arc.Name. Start waits for LoadScripts, which itself lets one frame pass, and then resets
 * data, loads preferences and initialises the game. InstantiateObj and DestroyObj are shared
 * helpers for spawning and removing objects.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Arc : MonoBehaviour
{
	/// <summary>
	/// These statics stay null until LoadScripts assigns them, and each later LoadScripts run
	/// replaces them with the new object's components.
	/// </summary>
	[NonSerialized]
	public static DataCommand DataCommand;

	[NonSerialized]
	public static GameCommand GameCommand;

	[NonSerialized]
	public static MenusCommand MenusCommand;

	[NonSerialized]
	public static AtlasCommand AtlasCommand;

	[NonSerialized]
	public static AudioCommand AudioCommand;

	[NonSerialized]
	public static UICommand UICommand;

	[NonSerialized]
	public static MapGen MapGen;

	[NonSerialized]
	public static FogMap FogMap;

	[NonSerialized]
	public static MiniMap MiniMap;

	[NonSerialized]
	public static CameraControl CameraControl;

	[NonSerialized]
	public static BuildCommand BuildCommand;

	[NonSerialized]
	public static EnemyBuildCommand EnemyBuildCommand;

	[NonSerialized]
	public static CitizenCommand CitizenCommand;

	[NonSerialized]
	public static TroopCommand TroopCommand;

	[NonSerialized]
	public static EnemyCommand EnemyCommand;

	[NonSerialized]
	public static ScenarioStructure ScenarioStructure;

	public virtual IEnumerator Start()
	{
		// Waiting on the coroutine means RunScripts starts only after LoadScripts has finished,
		// including its one-frame yield.
		yield return StartCoroutine(LoadScripts());
		RunScripts();
	}

	/// <summary>
	/// Creates the parts the scene would hold and assigns each static. CameraControl.Awake reads
	/// its Camera and Arc.MapGen, so both come first. The frame let pass at the end runs
	/// UICommand.Start, which makes the UI camera that RunScripts needs.
	/// </summary>
	public virtual IEnumerator LoadScripts()
	{
		DataCommand = gameObject.AddComponent<DataCommand>();
		GameCommand = gameObject.AddComponent<GameCommand>();
		MenusCommand = gameObject.AddComponent<MenusCommand>();
		AtlasCommand = gameObject.AddComponent<AtlasCommand>();
		AudioCommand = gameObject.AddComponent<AudioCommand>();
		UICommand = gameObject.AddComponent<UICommand>();
		MapGen = gameObject.AddComponent<MapGen>();
		FogMap = gameObject.AddComponent<FogMap>();
		MiniMap = gameObject.AddComponent<MiniMap>();
		BuildCommand = gameObject.AddComponent<BuildCommand>();
		EnemyBuildCommand = gameObject.AddComponent<EnemyBuildCommand>();
		CitizenCommand = gameObject.AddComponent<CitizenCommand>();
		TroopCommand = gameObject.AddComponent<TroopCommand>();
		EnemyCommand = gameObject.AddComponent<EnemyCommand>();
		ScenarioStructure = gameObject.AddComponent<ScenarioStructure>();
		GameObject CameraObj = new GameObject("Main Camera");
		CameraObj.AddComponent<Camera>().orthographic = true;
		CameraControl = CameraObj.AddComponent<CameraControl>();
		yield return null;
	}

	public virtual void RunScripts()
	{
		// Runs only after LoadScripts, so every static field is set before these three calls run
		// in this order.
		DataCommand.Reset();
		DataCommand.LoadPrefs();
		GameCommand.Init();
	}

	public static GameObject InstantiateObj(GameObject SentObj, Vector2 SentPos)
	{
		// The position is set from a Vector2, so the copy's z always ends up 0.
		GameObject result = UnityEngine.Object.Instantiate(SentObj);
		result.transform.position = SentPos;
		return result;
	}

	public static void DestroyObj(GameObject SentObj, float SentTime)
	{
		// SentTime is a delay in seconds; with 0 the object is removed after the current frame
		// update.
		UnityEngine.Object.Destroy(SentObj, SentTime);
	}
}
