/*
 * Represents a player troop or archer: its sprite, shadow, grid position, path and combat. SetDest
 * frees the troop's old cell in the map's troop layer and reserves the free cell nearest the
 * destination with code 8. It then flags a path request, which a coroutine on the troop's own
 * GameObject serves through GetPath. SetMove sets the smooth position and rounds it into Pos,
 * which SetPos uses to advance waypoints. Troops deal damage directly; archers launch Arrow
 * objects.
 */
using UnityEngine;

using System.Collections;

[System.Serializable]
public class FKTroop
{
	public GameObject GameObj;
	public string FKType;
	public SpriteRenderer FKRenderer;
	public int TroopIndex;
	
	private GameObject Shadow;
	private SpriteRenderer SRenderer;
	
	public int TS;
	public Vector2 Pos;
	public Vector2 MovePos;
	public Vector2 Size;
	
	public Vector2 Dest;
	public bool Selected;
	public Pathing Pathing;
	public int Waypoint;
	
	int Health = 100;
	int Attack = 20;
	
	bool Destroyed;
	
	public FKTroop(string SentType, FKBuild SentBuild, int SentIndex)
	{
		FKType = SentType;
		TroopIndex = SentIndex;
		
		GameObj = new GameObject("Troop");
		GameObj.layer = 13;
		GameObj.transform.parent = Arc.TroopCommand.TroopParent.transform;
		
		FKRenderer = (SpriteRenderer)GameObj.AddComponent(typeof(SpriteRenderer));
		FKRenderer.sprite = (Sprite)Resources.Load("Materials/Textures/Units/"+SentType, typeof(Sprite));
		
		Shadow = new GameObject("Troop Shadow");
		Shadow.layer = 12;
		Shadow.transform.parent = GameObj.transform;
		SRenderer = (SpriteRenderer)Shadow.AddComponent(typeof(SpriteRenderer));
		SRenderer.sprite = (Sprite)Resources.Load("Materials/Textures/UI/WhiteCircle", typeof(Sprite));
		SRenderer.color = new Color(0.5f, 0.5f, 0.5f, 0.25f);
		Shadow.transform.localScale = new Vector3(FKRenderer.bounds.size.x, FKRenderer.bounds.extents.x, 1.0f);
		Vector3 ShadowPos = Shadow.transform.localPosition;
		ShadowPos.x += FKRenderer.bounds.extents.x;
		Shadow.transform.localPosition = ShadowPos;
		
		TS = 8;
		Size = Vector2.one;
		// -Vector2.one marks "no destination"; SetDest and SetPos rely on this sentinel.
		Dest = -Vector2.one;
		Selected = false;
		this.Pathing = new Pathing();
		
		GameObj.AddComponent<LoadRoutine>();
		GameObj.GetComponent<LoadRoutine>().CreateRoutine(this);
		
		if(SentBuild != null)
		{
			// A troop made by a building appears at the nearest free cell two units right of the
			// building's position, and SetDest then reserves the cell it stands on.
			SetMove(GetClosest(SentBuild.Pos+new Vector2(2, 0)));
			SetDest(Pos);
		}
	}
	
	public virtual void Select(bool SentType)
	{
		Selected = SentType;
		
		if(Selected == true)
			FKRenderer.color = Color.cyan;
		else
			FKRenderer.color = Color.white;
	}
	
	[System.Serializable]
	class LoadRoutine : MonoBehaviour
	{
		public virtual void CreateRoutine(FKTroop Troop)
		{
			// The coroutine lives on the troop's GameObject, so it stops when that object is
			// destroyed.
			StartCoroutine(Troop.GetPath());
		}
	}
	
	public virtual Vector2 GetClosest(Vector2 SentTarget)
	{
		// Widens the search by one ring per pass until a free cell is found. Each pass scans rows
		// from -Range to Range and, when a row's centre is blocked, that row's columns. A free
		// target is returned at once with Range 0.
		int Range = 0;
		
		Vector2 FloodPos = SentTarget;
		
		while(true)
		{
			for(int i = -Range; i < Range+1 && Arc.MapGen.CheckTroopset(FloodPos, Size, TS) == false; i++)
			{
				if(Arc.MapGen.CheckTroopset(SentTarget + new Vector2(0, i), Size, TS) == false)
				{
					for(int j = -Range; j < Range+1; j++)
					{
						if(Arc.MapGen.CheckTroopset(FloodPos, Size, TS) == false)
							FloodPos = SentTarget + new Vector2(j, i);
					}
				}
				else
				{
					FloodPos = SentTarget + new Vector2(0, i);
				}
			}
		
			Range++;
		
			if(Arc.MapGen.CheckTroopset(FloodPos, Size, TS) == true)
				break;
		}
	
		return FloodPos;
	}
	
	public virtual IEnumerator GetPath()
	{
		while(this.Pathing != null)
		{
			if(this.Pathing.FindPath == true)
			{
				// The flag is cleared before the path is built, and the loop yields only when no
				// request is pending, so a request is served in the frame it is seen.
				this.Pathing.FindPath = false;
				this.Pathing.CreatePath(TS);
			}
			else
				yield return null;
		}
	}
	
	public virtual void SetDest(Vector2 SentDest)
	{
		SentDest.x = Mathf.Round(SentDest.x);
		SentDest.y = Mathf.Round(SentDest.y);
		
		this.Pathing.Path = null;
		
		// Frees the cell reserved earlier: the standing cell when the troop is idle, otherwise the
		// previous destination.
		if(Dest == -Vector2.one)
			Arc.MapGen.UpdateTroopset(Pos, Size, 0);
		else
			Arc.MapGen.UpdateTroopset(Dest, Size, 0);
		
		Dest = GetClosest(SentDest);
		Waypoint = 0;
		
		this.Pathing.Pos = Pos;
		this.Pathing.Dest = Dest;
		this.Pathing.FindPath = true;
		
		Arc.MapGen.UpdateTroopset(Dest, Size, TS);
	}
	
	public virtual void SetMove(Vector2 SentPos)
	{
		MovePos = SentPos;
			
		GameObj.transform.position = MovePos;
		FKRenderer.sortingOrder = (int)-MovePos.y;
		
		SRenderer.sortingOrder = FKRenderer.sortingOrder-1;
		
		// MovePos keeps the exact position for drawing; Pos is its nearest grid cell.
		SetPos(new Vector2(Mathf.Round(MovePos.x), Mathf.Round(MovePos.y)));
	}
	
	public virtual void SetPos(Vector2 SentPos)
	{
		Pos = SentPos;
		
		if(this.Pathing.Path != null)
		{
			// Coming within 0.9 of the current waypoint moves on to the next one; at the last
			// waypoint, its position is replaced with Dest.
			if(Vector2.Distance(Pos, this.Pathing.Path[Waypoint].Pos) < 0.9f)
			{
				if(Waypoint+1 < this.Pathing.Path.Length)
					Waypoint++;
				else
					this.Pathing.Path[Waypoint].Pos = Dest;
			}
		}
		
		if(Vector2.Distance(Pos, Dest) < 0.9f)
			Dest = -Vector2.one;
	}
	
	public virtual void AttackEnemy(FKEnemy SentEnemy)
	{
		if(FKType == "Troop")
		{
			SentEnemy.Damage(1);
		}
		else if(FKType == "Archer")
		{
			Attack ++;
		
			// Attack starts at 20, so an archer fires its first arrow after 5 calls and then one
			// every 25 calls.
			if(Attack >= 25)
			{
				Attack = 0;
				
				GameObject GameArrow = Arc.InstantiateObj((GameObject)Resources.Load("Prefabs/Particles/Units/Arrow", typeof(GameObject)), MovePos + Size/2.0f);
				GameArrow.AddComponent<Arrow>();
				GameArrow.GetComponent<Arrow>().FireAtEnemy(SentEnemy);
			}
		}
	}
	
	public virtual void AttackBuild(FKEnemyBuild SentBuild)
	{
		if(FKType == "Troop")
		{
			SentBuild.Damage(1);
		}
		else if(FKType == "Archer")
		{
			Attack++;
		
			if(Attack >= 25)
			{
				Attack = 0;
				
				GameObject GameArrow = Arc.InstantiateObj((GameObject)Resources.Load("Prefabs/Particles/Units/Arrow", typeof(GameObject)), MovePos + Size/2.0f);
				GameArrow.AddComponent<Arrow>();
				GameArrow.GetComponent<Arrow>().FireAtBuild(SentBuild);
			}
		}
	}
	
	public virtual void Damage(int SentDamage)
	{
		Arc.MiniMap.MapWarning(Pos);
		Arc.AudioCommand.PlayMusic("Battle");
		Health -= SentDamage;
		
		// Hit effects fire only when health lands on a multiple of 25 above 0.
		if(Health > 0 && Health%25 == 0)
		{
			Arc.AudioCommand.PlayEffect(Pos, "Unit", "TroopHit");
			Arc.DestroyObj(Arc.InstantiateObj((GameObject)Resources.Load("Prefabs/Particles/Units/BloodHit", typeof(GameObject)), MovePos + Size/2.0f), 1.0f);
		}
		
		// Destroyed makes the troop's removal and death effect happen only once.
		if(Health <= 0 && Destroyed == false)
		{
			Destroyed = true;
			Arc.AudioCommand.PlayEffect(Pos, "Unit", "TroopDeath");
			Arc.DestroyObj(Arc.InstantiateObj((GameObject)Resources.Load("Prefabs/Particles/Units/UnitDestroy", typeof(GameObject)), MovePos + Size/2.0f), 1.0f);
			Arc.TroopCommand.Remove(TroopIndex);
		}
	}
}
