/*
 * Models one building. The constructor builds a sprite GameObject with a hidden shadow child and a
 * collider, and adds a BuildWindow for every type except Keep. While the player drags a blueprint,
 * SetBlueprintPos moves it and tints it by the results of Arc.MapGen.CheckTileset and
 * Arc.BuildCommand.CheckCosts. SetInitPos then fixes it in place, shows the shadow for most types,
 * writes TS over its footprint with UpdateTileset and runs BuildReferences.InitialActions. Remove
 * writes 0 back over the same Pos and Size, and Damage counts Health down from 100 and removes the
 * building once.
 */
using System;


using System.Collections.Generic;

using UnityEngine;

[Serializable]

public class FKBuild

{

	public GameObject GameObj;

	public string FKType;

	public string FKCategory;

	public SpriteRenderer FKRenderer;

	private GameObject Shadow;

	private SpriteRenderer SRenderer;

	/// <summary>
	/// Value passed with Pos and Size to the tile-set checks and written into the map on placement.
	/// It is 4 unless the type matches one of the cases in the constructor.
	/// </summary>
	public int TS;

	public Vector2 Pos;

	public Vector2 Size;

	public int BuildIndex;

	public int[] BuildCosts;

	public bool Placed;

	public int Workers;

	private int Health;

	private bool Destroyed;

	public FKBuild(string SentType, string SentCategory)

	{

		Health = 100;

		FKType = SentType;

		FKCategory = SentCategory;

		TS = 4;

		GameObj = new GameObject(FKType);

		GameObj.layer = 11;

		GameObj.transform.parent = Arc.BuildCommand.BuildingParent.transform;

		FKRenderer = (SpriteRenderer)GameObj.AddComponent(typeof(SpriteRenderer));

		FKRenderer.sprite = (Sprite)Resources.Load("Materials/Textures/Buildings/" + FKCategory + "/" + FKType, typeof(Sprite));

		// Footprint in whole tiles, taken from the rounded sprite bounds. StoneWall overrides it
		// below to 1 by 1.
		Size = new Vector2(Mathf.Round(FKRenderer.bounds.size.x), Mathf.Round(FKRenderer.bounds.size.y));

		Shadow = new GameObject(FKType + " Shadow");

		Shadow.layer = 11;

		Shadow.transform.parent = GameObj.transform;

		SRenderer = (SpriteRenderer)Shadow.AddComponent(typeof(SpriteRenderer));

		SRenderer.sprite = (Sprite)Resources.Load("Materials/Textures/UI/White", typeof(Sprite));

		SRenderer.color = new Color(0.5f, 0.5f, 0.5f, 0.25f);

		if (FKType == "StoneWall")

		{

			TS = 6;

			Size = new Vector2(1f, 1f);

		}

		else if (FKType == "Farm" || FKType == "Stonecutter")

		{

			TS = 13;

		}

		else if (FKType == "Gate")

		{

			TS = 15;

		}

		else if (FKType == "GateRight")

		{

			TS = 16;

		}

		// The shadow spans the sprite's full width and half its height, and is shifted right by
		// half the width.
		Shadow.transform.localScale = new Vector3(FKRenderer.bounds.size.x, FKRenderer.bounds.extents.y, 1f);

		Vector3 shadowPos = Shadow.transform.localPosition;

		shadowPos.x += FKRenderer.bounds.extents.x;

		Shadow.transform.localPosition = shadowPos;

		// Hidden while the building is a blueprint. SetInitPos turns it on for every type except
		// Farm and Stonecutter.
		Shadow.SetActive(false);

		GameObj.AddComponent(typeof(BoxCollider2D));

		string[] actions = new string[] {  "Dismantle"  };

		// Only the type spelled "Baracks" gets the two troop actions besides Dismantle.
		if (SentType == "Baracks")

		{

			actions = new string[] {  "Dismantle",  "Build Troop",  "Build Archer"  };

		}

		if (SentType != "Keep")

		{

			GameObj.AddComponent<BuildWindow>();

			GameObj.GetComponent<BuildWindow>().Init(this, actions);

		}

	}

	public virtual void SetParent(Transform SentParent)

	{

		GameObj.transform.parent = SentParent;

	}

	public virtual bool SetBlueprintPos(int xPos, int yPos)

	{

		// Turns the cursor point into the lower-left corner so the sprite is centred on it. For
		// example, xPos 10 with Size.x 3 gives 8.5, which the cast truncates to 8.
		xPos = (int)(xPos - Size.x/2);

		yPos = (int)(yPos - Size.y/2);

		Pos = new Vector2(xPos, yPos);

		GameObj.transform.position = Pos;

		// Lower y gives a higher sorting order, so buildings lower on screen draw in front, with
		// the shadow one step behind.
		FKRenderer.sortingOrder = -yPos;

		if (TS == 15)

		{

			FKRenderer.sortingOrder = -yPos + 1;

		}

		SRenderer.sortingOrder = FKRenderer.sortingOrder - 1;

		bool canBuild = Arc.MapGen.CheckTileset(Pos, Size, TS);

		bool fundsGood = Arc.BuildCommand.CheckCosts(BuildCosts, false);

		if (canBuild && fundsGood)

		{

			FKRenderer.color = new Color(1f, 1f, 1f, 0.5f);

		}

		else

		{

			FKRenderer.color = new Color(0.8f, 0.6f, 0.6f, 0.75f);

		}

		return canBuild && fundsGood;

	}

	public virtual void SetInitPos(int xPos, int yPos)

	{

		GameObj.transform.parent = Arc.BuildCommand.BuildingParent.transform;

		// While loading, the given coordinates are used as they are, without the centring offset.
		if (!Arc.DataCommand.Loading)

		{

			xPos = (int)(xPos - Size.x/2);

			yPos = (int)(yPos - Size.y/2);

		}

		Pos = new Vector2(xPos, yPos);

		GameObj.transform.position = Pos;

		FKRenderer.sortingOrder = -yPos;

		// The shadow order is taken before the branches below. For TS 15, Farm and Stonecutter it
		// therefore stays at -yPos - 1 while the sprite's order changes.
		SRenderer.sortingOrder = FKRenderer.sortingOrder - 1;

		if (TS == 15)

		{

			FKRenderer.sortingOrder = -yPos + 1;

			Shadow.SetActive(true);

		}

		else if (FKType == "Farm" || FKType == "Stonecutter")

		{

			// Pushes the sprite back by its footprint height. For example, yPos 4 and Size.y 3
			// give -7.
			FKRenderer.sortingOrder = -yPos - (int)Size.y;

		}

		else if (FKType == "Keep")

		{

			Arc.BuildCommand.KeepPlaced = true;

			Shadow.SetActive(true);

		}

		else

		{

			Shadow.SetActive(true);

		}

		FKRenderer.color = Color.white;

		Placed = true;

		Arc.MapGen.UpdateTileset(Pos, Size, TS);

		BuildReferences.InitialActions(this);

		Arc.AudioCommand.PlayEffect(Pos, "Building", "PlaceBuild");

	}

	public virtual void Remove()

	{

		Arc.CitizenCommand.RemoveJob(this);

		// Writes 0 over the footprint that SetInitPos filled with TS. The GameObject itself is not
		// destroyed here.
		Arc.MapGen.UpdateTileset(Pos, Size, 0);

	}

	public virtual void Damage(int SentDamage)

	{

		Arc.MiniMap.MapWarning(Pos);

		Arc.AudioCommand.PlayMusic("Battle");

		Health -= SentDamage;

		// The hit effect plays only when health lands exactly on a multiple of 25 above 0. For
		// example, damage of 10 from 100 gives 90, 80, 70, and then 60, which does not show the
		// effect until health reaches 50.
		if (Health > 0 && Health%25 == 0)

		{

			Arc.AudioCommand.PlayEffect(Pos, "Unit", "TroopHit");

			Arc.DestroyObj(Arc.InstantiateObj((GameObject)Resources.Load("Prefabs/Particles/Buildings/BuildHit", typeof(GameObject)), Pos + Size/2), 1f);

		}

		// Destroyed keeps the death effects and Arc.BuildCommand.Remove to a single run when more
		// damage arrives after Health reaches 0 or below.
		if (Health <= 0 && !Destroyed)

		{

			Destroyed = true;

			Arc.AudioCommand.PlayEffect(Pos, "Building", "BuildDeath");

			Arc.DestroyObj(Arc.InstantiateObj((GameObject)Resources.Load("Prefabs/Particles/Buildings/BuildDestroy", typeof(GameObject)), Pos + Size/2), 1f);

			Arc.BuildCommand.Remove(BuildIndex);

			if (FKType == "Keep")

			{

				Arc.GameCommand.PauseGame(true);

				Arc.MenusCommand.MenuStructure.ShowLoss();

			}

		}

	}

}
