/*
 * Models an enemy building: its sprite and shadow, its footprint on the map's tile grid, its
 * health, and what graves and crypts produce. The constructor builds the objects. Init then checks
 * the footprint and either places the building through SetInitPos or removes it. Run is called
 * repeatedly afterwards. A crypt's first Run scatters graves around it, and each grave counts down
 * and spawns enemies.
 */
using UnityEngine;


[System.Serializable]
public class FKEnemyBuild
{
	public GameObject GameObj;
	public string FKType;
	public string FKCategory;
	public SpriteRenderer FKRenderer;
	
	private GameObject Shadow;
	private SpriteRenderer SRenderer;
	
	public int TS;
	public Vector2 Pos;
	public Vector2 Size;
	public int BuildIndex;
	public bool Placed;
	public int WorkPer = 100;
	int Health = 100;
	bool Destroyed;
	
	public FKEnemyBuild(string SentType, string SentCategory, int SentCount)
	{
		BuildIndex = SentCount;
		FKType = SentType;
		FKCategory = SentCategory;
		TS = 5;
		
		GameObj = new GameObject(FKType);
		GameObj.layer = 11;
		GameObj.transform.parent = Arc.EnemyBuildCommand.BuildingParent.transform;
		GameObj.tag = "Enemy";
		
		FKRenderer = (SpriteRenderer)GameObj.AddComponent(typeof(SpriteRenderer));
		FKRenderer.sprite = (Sprite)Resources.Load("Materials/Textures/Buildings/"+FKCategory+"/"+FKType, typeof(Sprite));
		Size = new Vector2(Mathf.Round(FKRenderer.bounds.size.x), Mathf.Round(FKRenderer.bounds.size.x));
		
		Shadow = new GameObject(FKType+" Shadow");
		Shadow.layer = 11;
		Shadow.transform.parent = GameObj.transform;
		SRenderer = (SpriteRenderer)Shadow.AddComponent(typeof(SpriteRenderer));
		SRenderer.sprite = (Sprite)Resources.Load("Materials/Textures/UI/White", typeof(Sprite));
		SRenderer.color = new Color(0.5f, 0.5f, 0.5f, 0.25f);
		// The shadow is a grey, quarter-opaque square stretched to the sprite's width and half its
		// height, shifted right by half the width.
		Shadow.transform.localScale = new Vector3(FKRenderer.bounds.size.x, FKRenderer.bounds.extents.y, 1.0f);
		Vector3 ShadowPos = Shadow.transform.localPosition;
		ShadowPos.x += FKRenderer.bounds.extents.x;
		Shadow.transform.localPosition = ShadowPos;
	}
	
	public virtual void Init(Vector2 SentPos)
	{
		// SentPos is the centre (a saved corner while loading); the footprint is checked from its
		// lower-left corner, and a blocked spot removes this building entirely.
		if(Arc.MapGen.CheckTileset(Arc.DataCommand.Loading ? SentPos : SentPos-Size/2.0f, Size, TS) == true)
			SetInitPos((int)SentPos.x, (int)SentPos.y);
		else
			Arc.EnemyBuildCommand.Remove(BuildIndex);
		// A crypt restored from a save has placed its graves already.
		if(Arc.DataCommand.Loading && FKType == "Crypt")
			WorkPer = 0;
	}
	
	public virtual void SetInitPos(int xPos, int yPos)
	{
		// Saved positions already hold the corner, so only new buildings are centred.
		if(!Arc.DataCommand.Loading)
		{
			xPos = (int)(xPos-Size.x/2.0f);
			yPos = (int)(yPos-Size.y/2.0f);
		}
		
		Pos = new Vector2(xPos, yPos);
		GameObj.transform.position = Pos;
		FKRenderer.sortingOrder = -yPos;
		FKRenderer.color = Color.white;
		// The shadow sorts one step behind the building; lower buildings get a higher order and
		// draw in front.
		SRenderer.sortingOrder = FKRenderer.sortingOrder-1;
		
		Arc.MapGen.UpdateTileset(Pos, Size, TS);
		
		Placed = true;
	}
	
	public virtual void PlaceGraves()
	{
		if(!Arc.DataCommand.Loading)
		{
			// Scans a 10×10 block of offsets from -5 to 4 around the corner. Each free single tile
			// gets a grave with a 1-in-25 chance (Range(0,25) yields 0 to 24), about 4 graves if
			// every tile is free.
			for(int j = -5; j < 5; j++)
			{
				for(int i = -5; i < 5; i++)
				{
					if(Arc.MapGen.CheckTileset(Pos + new Vector2(i, j), Vector2.one, TS) == true && Random.Range(0, 25) == 0)
						Arc.EnemyBuildCommand.Add(Pos + new Vector2(i, j), "Grave", "Enemy");
				}
			}
		}
	}
	
	public virtual void Run()
	{
		if(FKType == "Grave")
		{
			// Random.Range on ints excludes the upper bound, so each call removes 3, 4 or 5.
			WorkPer -= Random.Range(3, 6);
			
			if(WorkPer <= 0)
			{
				// The spawn interval shrinks with difficulty: at Difficulty 2 the counter resets
				// to 75, about 19 calls at an average of 4 per call.
				WorkPer = 125 - (25*Arc.GameCommand.Difficulty);
				Arc.EnemyCommand.Add(this);
			}
		}
		else if(FKType == "Crypt" && WorkPer > 0)
		{
			// Setting WorkPer to 0 means this branch runs once, so graves are placed a single
			// time.
			WorkPer = 0;
			PlaceGraves();
		}
	}
	
	public virtual void Remove()
	{
		// An unplaced building never marked any tiles, so there is nothing to clear.
		if(Placed == true)
			Arc.MapGen.UpdateTileset(Pos, Size, 0);
	}
	
	public virtual void Damage(int SentDamage)
	{
		Arc.AudioCommand.PlayMusic("Battle");
		Health -= SentDamage;
		
		// Hit effects fire only when health lands on a multiple of 25 above 0, so with 1-point
		// hits once per 25 damage.
		if(Health > 0 && Health%25 == 0)
		{
			Arc.AudioCommand.PlayEffect(Pos, "Unit", "TroopHit");
			Arc.DestroyObj(Arc.InstantiateObj((GameObject)Resources.Load("Prefabs/Particles/Buildings/BuildHit", typeof(GameObject)), Pos + Size/2.0f), 1.0f);
		}
		
		if(Health <= 0 && Destroyed == false)
		{
			// Destroyed makes removal and the death effects happen once, even if more hits arrive
			// below zero.
			Destroyed = true;
			Arc.AudioCommand.PlayEffect(Pos, "Building", "BuildDeath");
			Arc.DestroyObj(Arc.InstantiateObj((GameObject)Resources.Load("Prefabs/Particles/Buildings/BuildDestroy", typeof(GameObject)), Pos + Size/2.0f), 1.0f);
			Arc.EnemyBuildCommand.Remove(BuildIndex);
		}
	}
}
