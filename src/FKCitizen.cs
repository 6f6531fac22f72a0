/*
 * Models one citizen tied to a home building, with a drawn position (MovePos) and a rounded tile
 * position (Pos). A LoadRoutine component on its GameObject runs GetPath as a coroutine, which
 * builds a path whenever Pathing.FindPath is set. GetDest chooses a target and raises FindPath,
 * retrying failed searches only after a delay. SetMove and SetPos advance along Pathing.Path and
 * clear Dest on arrival. A Dest of (-1, -1) means no destination, and WorkStage counts arrivals
 * while Work is set.
 */
using System;

using System.Collections;

using System.Collections.Generic;

using UnityEngine;

[Serializable]

public class FKCitizen

{

	public GameObject GameObj;

	public SpriteRenderer FKRenderer;

	public int CitizenIndex;

	private GameObject Shadow;

	private SpriteRenderer SRenderer;

	public int TS;

	public Vector2 Pos;

	public Vector2 MovePos;

	public Vector2 Size;

	public FKBuild Home;

	public FKBuild Work;

	public Vector2 Dest;

	public int WorkStage;

	public int WorkTarget;

	public float WorkTimer;

	public FKObj ActionObj;

	public Pathing Pathing;

	/// <summary>
	/// Index into Pathing.Path of the next point to reach. GetDest resets it to 0 whenever a new
	/// path is requested.
	/// </summary>
	public int Waypoint;

	public bool AttemptPathing;

	/// <summary>
	/// Counts GetDest calls since a failed search. It starts at 100, so the first request is not
	/// delayed.
	/// </summary>
	public int PathTimer;

	private int Health;

	private bool Destroyed;

	public FKCitizen(FKBuild SentHome, int SentIndex)

	{

		AttemptPathing = true;

		PathTimer = 100;

		Health = 100;

		CitizenIndex = SentIndex;

		GameObj = new GameObject("Citizen");

		GameObj.layer = 12;

		GameObj.transform.parent = Arc.CitizenCommand.CitizenParent.transform;

		FKRenderer = (SpriteRenderer)GameObj.AddComponent(typeof(SpriteRenderer));

		FKRenderer.sprite = (Sprite)Resources.Load("Materials/Textures/Units/Citizen", typeof(Sprite));

		Shadow = new GameObject("Citizen Shadow");

		Shadow.layer = 12;

		Shadow.transform.parent = GameObj.transform;

		SRenderer = (SpriteRenderer)Shadow.AddComponent(typeof(SpriteRenderer));

		SRenderer.sprite = (Sprite)Resources.Load("Materials/Textures/UI/WhiteCircle", typeof(Sprite));

		SRenderer.color = new Color(0.5f, 0.5f, 0.5f, 0.25f);

		Shadow.transform.localScale = new Vector3(FKRenderer.bounds.size.x, FKRenderer.bounds.extents.x, 1f);

		Vector3 shadowPos = Shadow.transform.localPosition;

		shadowPos.x += FKRenderer.bounds.extents.x;

		Shadow.transform.localPosition = shadowPos;

		TS = 7;

		Size = Vector2.one;

		Home = SentHome;

		Dest = -Vector2.one;

		Pathing = new Pathing();

		// Pathing must exist before the coroutine starts, because GetPath ends as soon as Pathing
		// is null.
		GameObj.AddComponent<LoadRoutine>();

		GameObj.GetComponent<LoadRoutine>().CreateRoutine(this);

		SetMove(GetClosest(SentHome.Pos + new Vector2(1f, 0f)));

		// Pos has just passed the tile check, so this returns Pos, and the next SetPos clears Dest
		// back to (-1, -1).
		Dest = GetClosest(Pos);

	}

	public virtual void AddWork(FKBuild SentWork)

	{

		// Tints the citizen by job type. Any other type keeps the current colour.
		if (SentWork.FKType == "Woodcutter")

		{

			FKRenderer.color = new Color(175/255f, 1f, 0f, 1f);

		}

		else if (SentWork.FKType == "Stonecutter")

		{

			FKRenderer.color = new Color(1f, 185/255f, 165/255f, 1f);

		}

		else if (SentWork.FKType == "Farm")

		{

			FKRenderer.color = new Color(235/255f, 1f, 125/255f, 1f);

		}

	}

	public virtual void RemoveWork()

	{

		// Returns the citizen to the idle state GetDest starts from: no job, no path, and Dest at
		// (-1, -1).
		FKRenderer.color = Color.white;

		Dest = -Vector2.one;

		Pathing.Path = null;

		Work = null;

		WorkStage = 0;

		WorkTarget = 0;

		WorkTimer = 0;

	}

	/// <summary>
	/// Widens a square around SentTarget one step per pass until a cell passes CheckTileset. For
	/// each row offset j, from -range upward, the cell straight in line with the target is tried
	/// first, and the row is scanned only if that fails. Both loops stop once closest passes. At
	/// range 0 a free target is returned unchanged. At range 1, rows -1, 0 and 1 are tried in that
	/// order, so a free (0, -1) wins over (1, 0).
	/// </summary>
	public virtual Vector2 GetClosest(Vector2 SentTarget)

	{

		int range = 0;

		Vector2 closest = SentTarget;

		while (true)

		{

			for (int j = -range; j < range + 1 && !Arc.MapGen.CheckTileset(closest, Size, TS); j++)

			{

				if (!Arc.MapGen.CheckTileset(SentTarget + new Vector2(0f, j), Size, TS))

				{

					for (int t = -range; t < range + 1 && !Arc.MapGen.CheckTileset(closest, Size, TS); t++)

					{

						closest = SentTarget + new Vector2(t, j);

					}

				}

				else

				{

					closest = SentTarget + new Vector2(0f, j);

				}

			}

			range++;

			if (Arc.MapGen.CheckTileset(closest, Size, TS))

			{

				break;

			}

		}

		return closest;

	}

	public virtual IEnumerator GetPath()

	{

		while (Pathing != null)

		{

			if (Pathing.FindPath)

			{

				Pathing.FindPath = false;

				// Stores whether the search succeeded, and a failure zeroes PathTimer so GetDest
				// waits before asking again. The continue skips the yield, so the loop rechecks at
				// once and yields on the next pass.
				AttemptPathing = Pathing.CreatePath(TS);

				if (!AttemptPathing)

				{

					PathTimer = 0;

				}

				continue;

			}

			yield return null;

		}

		yield break;

	}

	public virtual void GetDest()

	{

		// A Dest of (-1, -1) means there is no target, so a new one is chosen. Otherwise a path is
		// requested if none exists.
		if (Dest == -Vector2.one)

		{

			if (Work != null && WorkStage == 0)

			{

				// A destroyed work building's GameObject compares as false in Unity, so the job is
				// dropped.
				if (Work.GameObj)

				{

					Pathing.Path = null;

					Dest = GetClosest(Work.Pos);

				}

				else

				{

					RemoveWork();

				}

			}

			else if (Work == null && Home != null && UnityEngine.Random.Range(0, 100) == 0)

			{

				// An idle citizen starts to wander on about one call in 100, since Random.Range(0,
				// 100) on ints returns 0 to 99. The loop redraws a rounded point within 10 of home
				// until the point is free.
				do

				{

					Pathing.Path = null;

					Dest = new Vector2(Mathf.Round(UnityEngine.Random.Range(Home.Pos.x - 10, Home.Pos.x + 10)), Mathf.Round(UnityEngine.Random.Range(Home.Pos.y - 10, Home.Pos.y + 10)));

				}

				while (!Arc.MapGen.CheckTileset(Dest, Size, TS));

			}

		}

		else if (Pathing.Path == null)

		{

			Waypoint = 0;

			Pathing.Pos = Pos;

			Pathing.Dest = Dest;

			// After a failed search, the retry waits until PathTimer has been raised from 0 to
			// 100, so it happens on the 101st call. After a success, it asks on every call.
			if (AttemptPathing || PathTimer >= 100)

			{

				AttemptPathing = true;

				Pathing.FindPath = true;

			}

			else

			{

				PathTimer++;

			}

		}

	}

	public virtual void SetMove(Vector2 SentPos)

	{

		MovePos = SentPos;

		GameObj.transform.position = MovePos;

		// For example, MovePos (3.4, 7.6) gives order -7, because the cast truncates, and tile Pos
		// (3, 8).
		FKRenderer.sortingOrder = (int)(-MovePos.y);

		SRenderer.sortingOrder = FKRenderer.sortingOrder - 1;

		SetPos(new Vector2(Mathf.Round(MovePos.x), Mathf.Round(MovePos.y)));

	}

	public virtual void SetPos(Vector2 SentPos)

	{

		Pos = SentPos;

		if (Pathing.Path != null && Vector2.Distance(Pos, Pathing.Path[Waypoint].Pos) < 0.9f)

		{

			if (Waypoint + 1 < Pathing.Path.Length)

			{

				Waypoint++;

			}

			else

			{

				Pathing.Path[Waypoint].Pos = Dest;

			}

		}

		// Pos and Dest are whole numbers here, so a distance under 0.9 means the same tile.
		// Arrival clears Dest, and with a job it raises WorkStage, so GetDest stops sending the
		// citizen back to Work.Pos.
		if (Vector2.Distance(Pos, Dest) < 0.9f)

		{

			Dest = -Vector2.one;

			if (Work != null)

			{

				WorkStage++;

			}

		}

	}

	public virtual void Damage(int SentDamage)

	{

		Arc.MiniMap.MapWarning(Pos);

		Arc.AudioCommand.PlayMusic("Battle");

		Health -= SentDamage;

		// The hit effect plays only when health lands on a multiple of 10 above 0.
		if (Health > 0 && Health%10 == 0)

		{

			Arc.AudioCommand.PlayEffect(Pos, "Unit", "TroopHit");

			Arc.DestroyObj(Arc.InstantiateObj((GameObject)Resources.Load("Prefabs/Particles/Units/BloodHit", typeof(GameObject)), MovePos + Size/2), 1f);

		}

		// Destroyed makes the death effects and Arc.CitizenCommand.Remove run only once.
		if (Health <= 0 && !Destroyed)

		{

			Destroyed = true;

			Arc.AudioCommand.PlayEffect(Pos, "Unit", "TroopDeath");

			Arc.DestroyObj(Arc.InstantiateObj((GameObject)Resources.Load("Prefabs/Particles/Units/UnitDestroy", typeof(GameObject)), MovePos + Size/2), 1f);

			Arc.CitizenCommand.Remove(CitizenIndex);

		}

	}

	[Serializable]

	private class LoadRoutine : MonoBehaviour

	{

		/// <summary>
		/// StartCoroutine is a MonoBehaviour method, so this component on the citizen's GameObject
		/// hosts GetPath.
		/// </summary>
		public virtual void CreateRoutine(FKCitizen Citizen)

		{

			StartCoroutine(Citizen.GetPath());

		}

	}

}
