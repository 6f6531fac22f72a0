/*
 * Models one enemy unit that moves on the troop grid through Arc.MapGen.CheckTroopset and
 * UpdateTroopset. SetDest clears the cell the enemy last held with 0, picks the nearest free cell
 * to the target, writes TS there and raises Pathing.FindPath. A GetPath coroutine, hosted by
 * LoadRoutine, then builds the path. SetMove and SetPos follow the waypoints and clear Dest on
 * arrival. GetPath retargets the centre of Arc.BuildCommand.Buildings[0] when a search result
 * changes from true to false.
 */
using System;

using System.Collections;

using System.Collections.Generic;

using UnityEngine;

[Serializable]

public class FKEnemy

{

	public GameObject GameObj;

	public SpriteRenderer FKRenderer;

	public int EnemyIndex;

	private GameObject Shadow;

	public SpriteRenderer SRenderer;

	public int TS;

	public Vector2 Pos;

	public Vector2 MovePos;

	public Vector2 Size;

	public Vector2 Dest;

	public bool Selected;

	/// <summary>
	/// Holds the last CreatePath result. GetPath compares the old and new values to spot a change
	/// from true to false.
	/// </summary>
	public bool Obstruction;

	public Pathing Pathing;

	public int Waypoint;

	private int Health;

	private bool Destroyed;

	public FKEnemy(FKEnemyBuild SentBuild, int SentIndex)

	{

		Health = 100;

		EnemyIndex = SentIndex;

		GameObj = new GameObject("Enemy");

		GameObj.layer = 13;

		GameObj.transform.parent = Arc.EnemyCommand.EnemyParent.transform;

		GameObj.tag = "Enemy";

		FKRenderer = (SpriteRenderer)GameObj.AddComponent(typeof(SpriteRenderer));

		FKRenderer.sprite = (Sprite)Resources.Load("Materials/Textures/Units/Enemy", typeof(Sprite));

		Shadow = new GameObject("Enemy Shadow");

		Shadow.layer = 12;

		Shadow.transform.parent = GameObj.transform;

		SRenderer = (SpriteRenderer)Shadow.AddComponent(typeof(SpriteRenderer));

		SRenderer.sprite = (Sprite)Resources.Load("Materials/Textures/UI/WhiteCircle", typeof(Sprite));

		SRenderer.color = new Color(0.5f, 0.5f, 0.5f, 0.25f);

		Shadow.transform.localScale = new Vector3(FKRenderer.bounds.size.x, FKRenderer.bounds.extents.x, 1f);

		Vector3 shadowPos = Shadow.transform.localPosition;

		shadowPos.x += FKRenderer.bounds.extents.x;

		Shadow.transform.localPosition = shadowPos;

		TS = 9;

		Size = Vector2.one;

		Dest = -Vector2.one;

		Selected = false;

		Obstruction = false;

		Pathing = new Pathing();

		GameObj.AddComponent<LoadRoutine>();

		GameObj.AddComponent<LoadRoutine>().CreateRoutine(this);

		// With no SentBuild, the enemy keeps its default position and has no destination.
		if (SentBuild != null)

		{

			// Starts on the nearest free troop cell to the right of the building's corner and
			// reserves it through SetDest.
			SetMove(GetClosest(SentBuild.Pos + new Vector2(1f, 0f)));

			SetDest(Pos);

		}

	}

	public virtual void Select(bool SentType)

	{

		Selected = SentType;

		if (Selected)

		{

			FKRenderer.color = Color.cyan;

		}

		else

		{

			FKRenderer.color = Color.white;

		}

	}

	/// <summary>
	/// Uses the same widening square search as FKCitizen.GetClosest, but tests each cell with
	/// CheckTroopset.
	/// </summary>
	public virtual Vector2 GetClosest(Vector2 SentTarget)

	{

		int range = 0;

		Vector2 closest = SentTarget;

		while (true)

		{

			for (int j = -range; j < range + 1 && !Arc.MapGen.CheckTroopset(closest, Size, TS); j++)

			{

				if (!Arc.MapGen.CheckTroopset(SentTarget + new Vector2(0f, j), Size, TS))

				{

					for (int t = -range; t < range + 1 && !Arc.MapGen.CheckTroopset(closest, Size, TS); t++)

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

			if (Arc.MapGen.CheckTroopset(closest, Size, TS))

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

				bool tempObstruction = Obstruction;

				Obstruction = Pathing.CreatePath(TS);

				// Retargets only when the result changes from true to false and Buildings[0] is
				// non-null. For example, Pos (10, 20) and Size (4, 4) aim at (12, 22). SetDest
				// raises FindPath again, and the continue runs that search at once.
				if (tempObstruction && !Obstruction && Arc.BuildCommand.Buildings[0] != null)

				{

					SetDest(Arc.BuildCommand.Buildings[0].Pos + Arc.BuildCommand.Buildings[0].Size/2);

				}

				continue;

			}

			yield return null;

		}

		yield break;

	}

	public virtual void SetDest(Vector2 SentDest)

	{

		SentDest.x = Mathf.Round(SentDest.x);

		SentDest.y = Mathf.Round(SentDest.y);

		// When Dest is (-1, -1), the old reservation sits at Pos, because SetPos clears Dest only
		// after Pos reaches that same whole-number cell. Otherwise the reservation is still at
		// Dest. It is cleared before GetClosest, so the search sees that cell already reset.
		if (Dest == -Vector2.one)

		{

			Arc.MapGen.UpdateTroopset(Pos, Size, 0);

		}

		else

		{

			Arc.MapGen.UpdateTroopset(Dest, Size, 0);

		}

		Dest = GetClosest(SentDest);

		// The path, waypoint and start are reset on every call, as the new search starts here.
		Pathing.Path = null;

		Waypoint = 0;

		Pathing.Pos = Pos;

		Pathing.Dest = Dest;

		Pathing.FindPath = true;

		// Reserves the new cell now, before the enemy reaches it.
		Arc.MapGen.UpdateTroopset(Dest, Size, TS);

	}

	public virtual void SetMove(Vector2 SentPos)

	{

		MovePos = SentPos;

		GameObj.transform.position = MovePos;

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

		if (Vector2.Distance(Pos, Dest) < 0.9f)

		{

			// Clearing Dest leaves the reservation in place, and the next SetDest releases it at
			// Pos.
			Dest = -Vector2.one;

		}

	}

	public virtual void Damage(int SentDamage)

	{

		Arc.AudioCommand.PlayMusic("Battle");

		Health -= SentDamage;

		// The hit effect plays on multiples of 25 above 0, such as 75, 50 and 25 under steady
		// 25-point damage. Unlike the other two Damage methods, this one raises no minimap
		// warning.
		if (Health > 0 && Health%25 == 0)

		{

			Arc.AudioCommand.PlayEffect(Pos, "Unit", "TroopHit");

			Arc.DestroyObj(Arc.InstantiateObj((GameObject)Resources.Load("Prefabs/Particles/Units/BloodHit", typeof(GameObject)), MovePos + Size/2), 1f);

		}

		// Destroyed limits the death effects and Arc.EnemyCommand.Remove to a single run.
		if (Health <= 0 && !Destroyed)

		{

			Destroyed = true;

			Arc.AudioCommand.PlayEffect(Pos, "Unit", "EnemyDeath");

			Arc.DestroyObj(Arc.InstantiateObj((GameObject)Resources.Load("Prefabs/Particles/Units/UnitDestroy", typeof(GameObject)), MovePos + Size/2), 1f);

			Arc.EnemyCommand.Remove(EnemyIndex);

		}

	}

	[Serializable]

	private class LoadRoutine : MonoBehaviour

	{

		/// <summary>
		/// StartCoroutine is a MonoBehaviour method, so this component hosts GetPath, and the
		/// coroutine is tied to the enemy's GameObject.
		/// </summary>
		public virtual void CreateRoutine(FKEnemy Enemy)

		{

			StartCoroutine(Enemy.GetPath());

		}

	}

}
