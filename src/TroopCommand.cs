/*
 * Keeps the player's troops in a fixed array and drives them. Update turns a left-drag into a
 * selection box and a right-click into a move order, Run steps each moving troop toward its
 * current waypoint, and DistanceCheck sends idle troops against nearby enemies or enemy buildings.
 * Init must run first, since it creates Troops and the selection square and starts Run every 0.02
 * s and DistanceCheck every 0.1 s. A Dest of -Vector2.one is treated throughout as having no
 * destination.
 */
using UnityEngine;

[System.Serializable]
public class TroopCommand : MonoBehaviour {
	public GameObject TroopParent;
	
	public FKTroop[] Troops;
	public int CurrentArmy;
	private int MaxArmy;
	
	private bool Dragging;
	private Vector2 SelectStartPos;
	private Vector2 SelectEndPos;
	private Bounds SelectionBounds;
	private GameObject SelectionSquare;
	/// <summary>
	/// Time of the previous SelectTroops call, used to detect a double click.
	/// </summary>
	private float ClickTime;
	
	public TroopCommand(){
		MaxArmy = 500;
	}
	
	public virtual void Init(){
		SelectionSquare = new GameObject("SelectionSquare");
		SelectionSquare.transform.parent = Arc.UICommand.UICam.transform;
		SelectionSquare.AddComponent(typeof(SpriteRenderer));
		((SpriteRenderer) SelectionSquare.GetComponent(typeof(SpriteRenderer))).sprite = (Sprite) Resources.Load("Materials/Textures/UI/White", typeof(Sprite));
		((SpriteRenderer) SelectionSquare.GetComponent(typeof(SpriteRenderer))).color = new Color(0.5f, 0.5f, 0.8f, 0.25f);
		
		CurrentArmy = 0;
		
		TroopParent = new GameObject("TroopParent");
		
		Troops = new FKTroop[MaxArmy];
		
		InvokeRepeating("Run", 0, 0.02f);
		InvokeRepeating("DistanceCheck", 0, 0.1f);
	}
	
	public virtual void Reset(){
		if(TroopParent){
			CancelInvoke();
			Destroy(TroopParent);
			Troops = null;
			CurrentArmy = 0;
		}
	}
	
	public virtual void Add(string SentType, FKBuild SentBuild){
		if(CurrentArmy < MaxArmy){
			Troops[CurrentArmy] = new FKTroop(SentType, SentBuild, CurrentArmy);
			CurrentArmy++;
		}
	}
	/// <summary>
	/// Destroys the troop's object and shifts later troops down one slot, renumbering TroopIndex to
	/// match the slot. Removing slot 1 of 3 moves troop 2 into slot 1 with index 1 and clears slot
	/// 2.
	/// </summary>
	public virtual void Remove(int SentCount){
		Destroy(Troops[SentCount].GameObj);
		int i = SentCount;
		for(; i < CurrentArmy - 1; i++){
			Troops[i] = Troops[i + 1];
			Troops[i].TroopIndex = i;
		}
		Troops[i] = null;
		CurrentArmy--;
	}
	
	/// <summary>
	/// Troops whose renderer bounds touch SentArea are selected, and the others are deselected
	/// unless Left Shift is held. If anything was hit within 0.25 s of the previous call, every
	/// troop is selected.
	/// </summary>
	public virtual void SelectTroops(Bounds SentArea){
		bool Selected = false;
		for(int i = 0; i < CurrentArmy; i++){
			if(SentArea.Intersects(Troops[i].FKRenderer.bounds)){
				Selected = true;
				Troops[i].Select(true);
			}else if(!Input.GetKey(KeyCode.LeftShift))
				Troops[i].Select(false);
		}
		
		if(Selected) if(Time.time - ClickTime < 0.25f){
			for(int i = 0; i < CurrentArmy; i++){
				Troops[i].Select(true);
			}
		}
		
		ClickTime = Time.time;
	}
	public virtual void MoveTroops(Vector2 SentDest){
		for(int i = 0; i < CurrentArmy; i++){
			if(Troops[i].Selected)
				Troops[i].SetDest(SentDest);
		}
	}
	
	/// <summary>
	/// Only idle troops look for targets. Each picks the nearest enemy within 20 units (30 for
	/// archers) and attacks it inside 2 units (27 for archers); if it is farther, the troop is sent
	/// toward it.
	/// </summary>
	public virtual void DistanceCheck(){
		if(!Arc.GameCommand.Paused){
			for(int i = 0; i < CurrentArmy; i++){
				if(Troops[i].Dest == -Vector2.one){
					FKEnemy TargetEnemy = null;
					float BestDist = 20;
					float AtkRange = 2;
					
					if(Troops[i].FKType == "Archer"){
						BestDist = 30;
						AtkRange = 27;
					}
					
					for(int ii = 0; ii < Arc.EnemyCommand.CurrentArmy; ii++){
						if(Vector2.Distance(Troops[i].MovePos,Arc.EnemyCommand.Enemies[ii].MovePos) < BestDist){
							TargetEnemy = Arc.EnemyCommand.Enemies[ii];
							BestDist = Vector2.Distance(Troops[i].MovePos,Arc.EnemyCommand.Enemies[ii].MovePos);
						}
					}
					
					if(TargetEnemy != null){
						if(Vector2.Distance(Troops[i].MovePos,TargetEnemy.MovePos) < AtkRange){
							Troops[i].AttackEnemy(TargetEnemy);
							// An archer still without a destination and more than 25 units from
							// its target gets its own position as its destination.
							if(Troops[i].FKType == "Archer" && Troops[i].Dest == -Vector2.one)
							if(!(Vector2.Distance(Troops[i].MovePos,TargetEnemy.MovePos) <= AtkRange - 2))
								Troops[i].SetDest(Troops[i].MovePos);
						}else{
							if(Troops[i].Dest == -Vector2.one)
								Troops[i].SetDest(TargetEnemy.MovePos);
						}
					}else{
						// No enemy was found, so BestDist still holds the starting radius, and
						// buildings are searched within it, measured to the centre Pos + (Size -
						// 1) / 2. A 3 x 3 building at (10, 10) is centred on (11, 11).
						FKEnemyBuild TargetBuild = null;
						
						for(int ii = 0; ii < Arc.EnemyBuildCommand.BuildCount; ii++){
							if(Vector2.Distance(Troops[i].MovePos,Arc.EnemyBuildCommand.Buildings[ii].Pos+(Arc.EnemyBuildCommand.Buildings[ii].Size-Vector2.one)/2) < BestDist){
								TargetBuild = Arc.EnemyBuildCommand.Buildings[ii];
								BestDist = Vector2.Distance(Troops[i].MovePos,Arc.EnemyBuildCommand.Buildings[ii].Pos+(Arc.EnemyBuildCommand.Buildings[ii].Size-Vector2.one)/2);
							}
						}
						
						if(TargetBuild != null){
							// The range grows by half the larger building side, measured to the
							// building centre as units count tiles (a 1 x 1 grave's is its tile).
							if(Vector2.Distance(Troops[i].MovePos,TargetBuild.Pos+(TargetBuild.Size-Vector2.one)/2) < AtkRange - 1+Mathf.Max(TargetBuild.Size.x,TargetBuild.Size.y)/2){
								Troops[i].AttackBuild(TargetBuild);
								if(Troops[i].FKType == "Archer" && Troops[i].Dest == -Vector2.one)
								if(!(Vector2.Distance(Troops[i].MovePos,TargetBuild.Pos+(TargetBuild.Size-Vector2.one)/2) <= AtkRange - 1+Mathf.Max(TargetBuild.Size.x,TargetBuild.Size.y)/2 - 2))
									Troops[i].SetDest(Troops[i].MovePos);
							}else{
								if(Troops[i].Dest == -Vector2.one)
									Troops[i].SetDest(TargetBuild.Pos+(TargetBuild.Size-Vector2.one)/2);
							}
						}
					}
					
				}
			}
		}
	}
	
	/// <summary>
	/// Moves each troop that has a destination and a path 0.1 units toward Path[Waypoint] per call;
	/// at one call every 0.02 s that is 5 units a second.
	/// </summary>
	public virtual void Run(){
		if(!Arc.GameCommand.Paused){
			for(int i = 0; i < CurrentArmy; i++){
				if(Troops[i].Dest != -Vector2.one && Troops[i].Pathing.Path != null)if(Troops[i].Pathing.Path[Troops[i].Waypoint] != null)
					Troops[i].SetMove(Troops[i].MovePos + ((Troops[i].Pathing.Path[Troops[i].Waypoint].Pos - Troops[i].MovePos).normalized * 0.1f));
			}
		}
	}
	
	public virtual void Update(){
		
		if(Arc.GameCommand.CurrentState != GameState.MainMenu){
			// A drag starts only when the press is not over a UI or minimap collider and no wall
			// is being placed.
			if(Input.GetMouseButtonDown(0) && !Arc.GameCommand.Paused && !Arc.UICommand.hit.collider && !Arc.BuildCommand.PlacingWall && !Arc.MiniMap.hit.collider){
				Dragging = true;
				SelectStartPos = Arc.CameraControl.MainCam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 1));
			}
			// Runs on the press's own frame too, so a click released on the next frame selects
			// where it was made.
			if(Input.GetMouseButton(0) && !Arc.GameCommand.Paused && Dragging){
				SelectEndPos = Arc.CameraControl.MainCam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 1));
	
				// The box spans both corners with each side at least 0.1, so a plain click still
				// makes a small box that can hit a troop. The square is shown only once the box's
				// diagonal passes 0.5.
				SelectionBounds = new Bounds((SelectEndPos - SelectStartPos) * 0.5f + SelectStartPos, new Vector2(Mathf.Max(Mathf.Abs(SelectEndPos.x - SelectStartPos.x), 0.1f), Mathf.Max(Mathf.Abs(SelectEndPos.y - SelectStartPos.y), 0.1f)));
				
				if(SelectionBounds.size.magnitude > 0.5f){
					SelectionSquare.SetActive(true);
					SelectionSquare.transform.position = SelectionBounds.center;
					SelectionSquare.transform.localScale = SelectionBounds.size;
				}
			}else if(Input.GetMouseButtonUp(0) && Dragging){
				Dragging = false;
				SelectionSquare.SetActive(false);
				if(!Arc.GameCommand.Paused)
					SelectTroops(SelectionBounds);
			}
			// Right-click sends every selected troop to the clicked world point.
			if(Input.GetMouseButtonDown(1) && !Arc.GameCommand.Paused)
				MoveTroops(Arc.CameraControl.MainCam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 1)));
		}
	}
}
