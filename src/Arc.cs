using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Holds the shared subsystems in static fields and starts the game once loading finishes.
/// </summary>
[Serializable]
public class Arc : MonoBehaviour
{
	/// <summary>
	/// These statics are read directly elsewhere, so each must be assigned before RunScripts runs.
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

	/// <summary>
	/// Waits for LoadScripts to finish before anything runs.
	/// </summary>
	public virtual IEnumerator Start()
	{
		yield return StartCoroutine(LoadScripts());
		RunScripts();
	}

	public virtual IEnumerator LoadScripts()
	{
		yield break;
	}

	/// <summary>
	/// Order matters: data is reset, then preferences are loaded, and only then does the game
	/// initialise.
	/// </summary>
	public virtual void RunScripts()
	{
		DataCommand.Reset();
		DataCommand.LoadPrefs();
		GameCommand.Init();
	}

	public static GameObject InstantiateObj(GameObject SentObj, Vector2 SentPos)
	{
		GameObject result = UnityEngine.Object.Instantiate(SentObj);
		result.transform.position = SentPos;
		return result;
	}

	public static void DestroyObj(GameObject SentObj, float SentTime)
	{
		UnityEngine.Object.Destroy(SentObj, SentTime);
	}

	public virtual void Main()
	{
	}
}
