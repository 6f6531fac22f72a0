/*
 * Represents a tree or rock placed on the map. The constructor sets health, size and tile code
 * from the type and creates a randomly darkened sprite. SetInitPos places the object and marks its
 * tile. Each RunningActions call plays a hit effect and takes 5 health; at zero, the object frees
 * its tile and is destroyed.
 */
using UnityEngine;


[System.Serializable]
public class FKObj
{
	public GameObject GameObj;
	public string FKType;
	public SpriteRenderer FKRenderer;
	
	public int TS;
	public Vector2 Pos;
	public Vector2 Size;
	
	int Health;
	public bool Worker;
	
	public FKObj(string SentType)
	{
		FKType = SentType;
		
		// Any other type name leaves Health at 0 and Size at zero.
		switch(FKType)
		{
			case "Tree":
				Health = 100;
				Size = new Vector2(1, 1);
				TS = 2;
				break;
				
			case "Rock":
				Health = 500;
				Size = new Vector2(1, 1);
				TS = 3;
				break;
		}
		
		GameObj = new GameObject(FKType);
		GameObj.layer = 9;
		FKRenderer = (SpriteRenderer)GameObj.AddComponent(typeof(SpriteRenderer));
		FKRenderer.sprite = (Sprite)Resources.Load("Materials/Textures/Enviroment/"+FKType, typeof(Sprite));
		// Multiplying the colour also scales its alpha, so alpha is reset to 1 after darkening by
		// a factor of 0.75 to 1.
		FKRenderer.color *= Random.Range(0.75f, 1.0f);
		Color OpaqueColor = FKRenderer.color;
		OpaqueColor.a = 1;
		FKRenderer.color = OpaqueColor;
	}
	
	public virtual void SetParent(Transform SentParent)
	{
		GameObj.transform.parent = SentParent;
	}
	
	public virtual void SetInitPos(int xPos, int yPos)
	{
		Pos = new Vector2(xPos, yPos);
		GameObj.transform.position = Pos;
		FKRenderer.sortingOrder = -yPos;
		
		Arc.MapGen.UpdateTileset(Pos, Size, TS);
	}
	
	public virtual void Animate()
	{
		switch(FKType)
		{
			case "Tree":
				Arc.AudioCommand.PlayEffect(Pos, "Enviroment", "TreeHit");
				Arc.DestroyObj(Arc.InstantiateObj((GameObject)Resources.Load("Prefabs/Particles/World/TreeHit", typeof(GameObject)), Pos + Size/2.0f), 2.0f);
			break;
			
			case "Rock":
				Arc.AudioCommand.PlayEffect(Pos, "Enviroment", "RockHit");
				Arc.DestroyObj(Arc.InstantiateObj((GameObject)Resources.Load("Prefabs/Particles/World/RockHit", typeof(GameObject)), Pos + Size/2.0f), 2.0f);
			break;
		}
	}
	
	public virtual void RunningActions()
	{
		switch(FKType)
		{
			case "Tree":
				Animate();
				// At 5 health per call, a tree falls after 20 calls and a rock after 100.
				Health -= 5;
			
				if(Health <= 0)
				{
					Arc.DestroyObj(Arc.InstantiateObj((GameObject)Resources.Load("Prefabs/Particles/World/TreeDestroy", typeof(GameObject)), Pos + Size/2.0f), 1.0f);
					RemoveObj();
				}
			break;
			
			case "Rock":
				Animate();
				Health -= 5;
			
				if(Health <= 0)
				{
					Arc.DestroyObj(Arc.InstantiateObj((GameObject)Resources.Load("Prefabs/Particles/World/RockDestroy", typeof(GameObject)), Pos + Size/2.0f), 1.0f);
					RemoveObj();
				}
			break;
		}
	}
	
	public virtual void RemoveObj()
	{
		Arc.MapGen.UpdateTileset(Pos, Size, 0);
		Arc.DestroyObj(GameObj, 0);
	}
}
