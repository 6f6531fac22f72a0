/*
 * Draws a 128 by 128 minimap texture from MapGen's height, tile and troop grids and FogMap's
 * visibility, and anchors it to the top-right corner of the UI camera. Init builds the map quad,
 * its border and four thin view bars; it needs Arc.UICommand.UICam and Arc.MapGen to be set
 * already. Init then schedules MapUpdate every half second to redraw the texture and re-anchor the
 * quad. Update runs every frame: it moves the bars to frame the main camera's view, and while the
 * left button is held after a press on the map it sends the pointed spot to CameraControl.newPos.
 * MapWarning drops a five-second marker for a world position unless one is already nearby, and
 * Reset cancels the schedule and destroys what Init built.
 */
using System;
using UnityEngine;

[Serializable]
public class MiniMap : MonoBehaviour
{
	/// <summary>
	/// The minimap quad; its MeshRenderer bounds are the reference for every conversion between map
	/// cells and UI world space below.
	/// </summary>
	private GameObject GameObj;

	private Texture2D MapTexture;

	private GameObject MapBorder;

	public RaycastHit2D hit;

	/// <summary>
	/// Map cells per texture pixel, taken from the width and applied to both axes.
	/// </summary>
	private float MapRatio;

	/// <summary>
	/// Values from MapGen.Heights index this array directly, and MapUpdate also uses entries 5 to 8
	/// for markers, so any height must lie in 0 to 9.
	/// </summary>
	private Color[] MapColors = new Color[]
	{
		new Color(0.39f, 0.6f, 0.69f),
		new Color(0.5f, 0.69f, 0.76f),
		new Color(0.6f, 0.58f, 0.35f),
		new Color(0.62f, 0.68f, 0.37f),
		new Color(0.67f, 0.74f, 0.41f),
		new Color(0.9f, 0.25f, 0.25f),
		new Color(0.65f, 0.45f, 0.45f),
		new Color(0.85f, 0.85f, 0.85f),
		new Color(0.6f, 0.6f, 0.6f),
		new Color(0.85f, 0.85f, 0.85f)
	};
	private GameObject TBox;

	private GameObject BBox;

	private GameObject RBox;

	private GameObject LBox;

	/// <summary>
	/// True only while a left-button press that began on the minimap is held, so a press started
	/// elsewhere and dragged onto the map never moves the camera.
	/// </summary>
	private bool MapSelection;

	public virtual void Init()
	{
		MapTexture = new Texture2D(128, 128);
		MapTexture.filterMode = FilterMode.Trilinear;
		// Clamp keeps the filter from blending edge pixels with the opposite side of the map.
		MapTexture.wrapMode = TextureWrapMode.Clamp;
		GameObj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/MiniMap", typeof(GameObject)));
		GameObj.name = "MiniMap";
		GameObj.transform.parent = Arc.UICommand.UICam.transform;
		((MeshRenderer)GameObj.GetComponent(typeof(MeshRenderer))).material.mainTexture = MapTexture;
		// Update's raycast checks only layer 15 (mask 32768), so the prefab's layer decides
		// whether this collider can be hit.
		GameObj.AddComponent(typeof(BoxCollider2D));
		((MeshRenderer)GameObj.GetComponent(typeof(MeshRenderer))).sortingLayerName = "MiniMap";
		((MeshRenderer)GameObj.GetComponent(typeof(MeshRenderer))).sortingOrder = 1;
		MapBorder = new GameObject("MapBorder");
		MapBorder.layer = 10;
		MapBorder.AddComponent(typeof(SpriteRenderer));
		((SpriteRenderer)MapBorder.GetComponent(typeof(SpriteRenderer))).sprite = (Sprite)Resources.Load("Materials/Textures/UI/MiniMapBorder", typeof(Sprite));
		((SpriteRenderer)MapBorder.GetComponent(typeof(SpriteRenderer))).sortingLayerName = "MiniMap";
		((SpriteRenderer)MapBorder.GetComponent(typeof(SpriteRenderer))).sortingOrder = 0;
		MapBorder.transform.localScale = new Vector2(2f, 2f);
		MapBorder.transform.parent = GameObj.transform;
		TBox = new GameObject("TBox");
		TBox.layer = 10;
		TBox.AddComponent(typeof(SpriteRenderer));
		((SpriteRenderer)TBox.GetComponent(typeof(SpriteRenderer))).sprite = (Sprite)Resources.Load("Materials/Textures/UI/White", typeof(Sprite));
		((SpriteRenderer)TBox.GetComponent(typeof(SpriteRenderer))).sortingLayerName = "MiniMap";
		((SpriteRenderer)TBox.GetComponent(typeof(SpriteRenderer))).sortingOrder = 2;
		TBox.transform.parent = GameObj.transform;
		BBox = new GameObject("BBox");
		BBox.layer = 10;
		BBox.AddComponent(typeof(SpriteRenderer));
		((SpriteRenderer)BBox.GetComponent(typeof(SpriteRenderer))).sprite = (Sprite)Resources.Load("Materials/Textures/UI/White", typeof(Sprite));
		((SpriteRenderer)BBox.GetComponent(typeof(SpriteRenderer))).sortingLayerName = "MiniMap";
		((SpriteRenderer)BBox.GetComponent(typeof(SpriteRenderer))).sortingOrder = 2;
		BBox.transform.parent = GameObj.transform;
		RBox = new GameObject("RBox");
		RBox.layer = 10;
		RBox.AddComponent(typeof(SpriteRenderer));
		((SpriteRenderer)RBox.GetComponent(typeof(SpriteRenderer))).sprite = (Sprite)Resources.Load("Materials/Textures/UI/White", typeof(Sprite));
		((SpriteRenderer)RBox.GetComponent(typeof(SpriteRenderer))).sortingLayerName = "MiniMap";
		((SpriteRenderer)RBox.GetComponent(typeof(SpriteRenderer))).sortingOrder = 2;
		RBox.transform.parent = GameObj.transform;
		LBox = new GameObject("LBox");
		LBox.layer = 10;
		LBox.AddComponent(typeof(SpriteRenderer));
		((SpriteRenderer)LBox.GetComponent(typeof(SpriteRenderer))).sprite = (Sprite)Resources.Load("Materials/Textures/UI/White", typeof(Sprite));
		((SpriteRenderer)LBox.GetComponent(typeof(SpriteRenderer))).sortingLayerName = "MiniMap";
		((SpriteRenderer)LBox.GetComponent(typeof(SpriteRenderer))).sortingOrder = 2;
		LBox.transform.parent = GameObj.transform;
		// Example: a 256-wide map gives 2, so texture pixel x samples map column 2x.
		MapRatio = Arc.MapGen.mapWidth / MapTexture.width;
		// MapUpdate runs at once and then every 0.5 seconds until Reset's CancelInvoke.
		InvokeRepeating("MapUpdate", 0f, 0.5f);
	}

	public virtual void Reset()
	{
		CancelInvoke();
		// The map's texture and material copy are destroyed with it.
		UnityEngine.Object.Destroy(MapTexture);
		// GameObj is checked because reading its renderer would fail if Init never ran.
		if (GameObj) UnityEngine.Object.Destroy(((MeshRenderer)GameObj.GetComponent(typeof(MeshRenderer))).material);
		UnityEngine.Object.Destroy(GameObj);
	}

	public virtual void MapWarning(Vector2 SentPos)
	{
		// Places SentPos on the quad at the same fraction of its size that it has of the map,
		// measured from the quad's bottom-left corner. Example: x 50 on a 100-wide map lands on
		// the quad's centre x.
		Vector3 mapPoint = new Vector3(
			GameObj.transform.position.x - ((MeshRenderer)GameObj.GetComponent(typeof(MeshRenderer))).bounds.extents.x + SentPos.x / Arc.MapGen.mapWidth * ((MeshRenderer)GameObj.GetComponent(typeof(MeshRenderer))).bounds.size.x,
			GameObj.transform.position.y - ((MeshRenderer)GameObj.GetComponent(typeof(MeshRenderer))).bounds.extents.y + SentPos.y / Arc.MapGen.mapHeight * ((MeshRenderer)GameObj.GetComponent(typeof(MeshRenderer))).bounds.size.y,
			1f
		);
		GameObject[] warnings = GameObject.FindGameObjectsWithTag("Warning");
		// With no markers there is nothing to compare against. Otherwise a marker within 0.25
		// units blocks a new one, so repeated alerts at one spot don't stack up.
		if (warnings.Length == 0)
		{
			NewWarning(mapPoint);
		}
		else
		{
			for (int i = 0; i < warnings.Length; i++)
			{
				if (Vector2.Distance(warnings[i].transform.position, mapPoint) < 0.25f)
				{
					return;
				}
			}
			NewWarning(mapPoint);
		}
	}

	public virtual void NewWarning(Vector2 WarnPos)
	{
		GameObject gameObject = new GameObject("MapWarning");
		// The tag is what MapWarning's search finds.
		gameObject.tag = "Warning";
		gameObject.layer = 15;
		gameObject.AddComponent(typeof(SpriteRenderer));
		((SpriteRenderer)gameObject.GetComponent(typeof(SpriteRenderer))).sprite = (Sprite)Resources.Load("Materials/Textures/UI/BuildBar/BuildSubIcons/Dismantle", typeof(Sprite));
		((SpriteRenderer)gameObject.GetComponent(typeof(SpriteRenderer))).sortingLayerName = "MiniMap";
		((SpriteRenderer)gameObject.GetComponent(typeof(SpriteRenderer))).sortingOrder = 2;
		gameObject.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
		// WarnPos is a Vector2, so the marker's z is 0 whatever z MapWarning computed.
		gameObject.transform.position = WarnPos;
		UnityEngine.Object.Destroy(gameObject, 5f);
		Arc.AudioCommand.PlayUI("Game", "Warning");
	}

	public virtual void MapUpdate()
	{
		for (int y = 0; y < MapTexture.height; y++)
		{
			for (int x = 0; x < MapTexture.width; x++)
			{
				// Each pixel starts with the height colour of its sampled cell and is then
				// coloured over by the strongest marker in a small window around it.
				Color color = MapColors[Arc.MapGen.Heights[(int)(x * MapRatio), (int)(y * MapRatio)]];
				int rank = 0;
				// The window starts half a ratio before the sampled cell, clamped at 0, and spans
				// half a ratio with both ends included. Example: MapRatio 4 and x 10 give xMin 38
				// and xMax 40, so cells 38 to 40 are checked.
				int yMin = (int)Mathf.Max(y * MapRatio - MapRatio / 2f, 0f);
				int xMin = (int)Mathf.Max(x * MapRatio - MapRatio / 2f, 0f);
				int yMax = (int)Mathf.Min(yMin + MapRatio / 2f, Arc.MapGen.mapHeight);
				int xMax = (int)Mathf.Min(xMin + MapRatio / 2f, Arc.MapGen.mapWidth);
				for (int j = yMin; j <= yMax && rank != 5; j++)
				{
					for (int k = xMin; k <= xMax && rank != 5; k++)
					{
						// rank is that of the strongest marker found so far. A higher rank
						// always wins, and a lower one never replaces it: visible troop 9 beats
						// tile 5, which beats troop 8, which beats tile 4.
						if (Arc.MapGen.Troopset[k, j] == 9 && rank < 5 && Arc.FogMap.Visibility[k, j] == 1)
						{
							rank = 4;
							color = MapColors[5];
						}
						else if (Arc.MapGen.Tileset[k, j] == 5 && rank < 4)
						{
							rank = 3;
							color = MapColors[6];
						}
						else if (Arc.MapGen.Troopset[k, j] == 8 && rank < 3)
						{
							rank = 2;
							color = MapColors[7];
						}
						else if (Arc.MapGen.Tileset[k, j] == 4 && rank < 2)
						{
							rank = 1;
							color = MapColors[8];
						}
					}
				}
				// Cells that FogMap marks 0 are drawn at half brightness; only the sampled cell is
				// tested, not the window.
				if (Arc.FogMap.Visibility[(int)(x * MapRatio), (int)(y * MapRatio)] == 0 && rank != 5)
				{
					color *= 0.5f;
				}
				MapTexture.SetPixel(x, y, color);
			}
		}
		// Apply uploads the SetPixel changes; without it the shown texture would not change.
		MapTexture.Apply();
		// Recomputed on every redraw: the top-right screen corner in UI world space, less the
		// quad's half size, keeps the whole quad on screen.
		GameObj.transform.position = Arc.UICommand.UICam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 1f));
		GameObj.transform.position -= ((MeshRenderer)GameObj.GetComponent(typeof(MeshRenderer))).bounds.extents;
		Vector3 vector = GameObj.transform.position;
		vector.z = -0.1f;
		GameObj.transform.position = vector;
		// Subtracting a negative z places the border at z 0.15, 0.25 beyond the map's -0.1.
		MapBorder.transform.position = GameObj.transform.position - new Vector3(0f, 0f, -0.25f);
	}

	public virtual void Update()
	{
		// TBox exists only between Init and Reset, so the bars are moved only then.
		if (TBox)
		{
			Vector3 position = Arc.CameraControl.transform.position;
			// The world offset from the screen centre to its top-right corner, which is half the
			// visible width and half the visible height.
			Vector3 halfView = Arc.CameraControl.MainCam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0f)) - Arc.CameraControl.MainCam.ScreenToWorldPoint(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
			// Each bar sits at one edge of the view, mapped onto the quad as a fraction of the map
			// from its bottom-left corner. Both axes scale by bounds.size.x, so this treats the
			// quad as square.
			TBox.transform.position = GameObj.transform.position - ((MeshRenderer)GameObj.GetComponent(typeof(MeshRenderer))).bounds.extents + new Vector3(position.x / Arc.MapGen.mapWidth, (position.y + halfView.y) / Arc.MapGen.mapHeight, 0f) * ((MeshRenderer)GameObj.GetComponent(typeof(MeshRenderer))).bounds.size.x;
			BBox.transform.position = GameObj.transform.position - ((MeshRenderer)GameObj.GetComponent(typeof(MeshRenderer))).bounds.extents + new Vector3(position.x / Arc.MapGen.mapWidth, (position.y - halfView.y) / Arc.MapGen.mapHeight, 0f) * ((MeshRenderer)GameObj.GetComponent(typeof(MeshRenderer))).bounds.size.x;
			RBox.transform.position = GameObj.transform.position - ((MeshRenderer)GameObj.GetComponent(typeof(MeshRenderer))).bounds.extents + new Vector3((position.x + halfView.x) / Arc.MapGen.mapWidth, position.y / Arc.MapGen.mapHeight, 0f) * ((MeshRenderer)GameObj.GetComponent(typeof(MeshRenderer))).bounds.size.x;
			LBox.transform.position = GameObj.transform.position - ((MeshRenderer)GameObj.GetComponent(typeof(MeshRenderer))).bounds.extents + new Vector3((position.x - halfView.x) / Arc.MapGen.mapWidth, position.y / Arc.MapGen.mapHeight, 0f) * ((MeshRenderer)GameObj.GetComponent(typeof(MeshRenderer))).bounds.size.x;
			// The top and bottom bars stretch with the gap between the side bars, and the side
			// bars with the gap between top and bottom; each is 0.01 thick.
			TBox.transform.localScale = new Vector2((RBox.transform.position.x - LBox.transform.position.x) / 2f, 0.01f);
			BBox.transform.localScale = new Vector2((RBox.transform.position.x - LBox.transform.position.x) / 2f, 0.01f);
			RBox.transform.localScale = new Vector2(0.01f, (TBox.transform.position.y - BBox.transform.position.y) / 2f);
			LBox.transform.localScale = new Vector2(0.01f, (TBox.transform.position.y - BBox.transform.position.y) / 2f);
		}
		// The ray starts at the mouse position in UI world space and runs 2 units along the UI
		// camera's forward axis, against layer 15 only.
		hit = Physics2D.Raycast(Arc.UICommand.UICam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 1f)), Arc.UICommand.UICam.transform.forward, 2f, 32768);
		// When UICommand's own raycast has a hit, the minimap ignores the mouse, so other UI over
		// the map takes the click.
		if ((bool)hit && !Arc.UICommand.hit.collider)
		{
			if (Input.GetMouseButtonDown(0))
			{
				MapSelection = true;
			}
			else if (Input.GetMouseButtonUp(0))
			{
				MapSelection = false;
			}
			if (Input.GetMouseButton(0) && MapSelection == true)
			{
				// Turns the hit point into a 0 to 1 fraction of the quad from its bottom-left
				// corner and then into map units. Example: a hit at the quad's centre gives (0.5,
				// 0.5), which on a 200 by 100 map sets newPos to (100, 50).
				Vector2 mapPoint = hit.point - (Vector2)GameObj.transform.position + (Vector2)((MeshRenderer)GameObj.GetComponent(typeof(MeshRenderer))).bounds.extents;
				mapPoint = new Vector2(mapPoint.x / ((MeshRenderer)GameObj.GetComponent(typeof(MeshRenderer))).bounds.size.x, mapPoint.y / ((MeshRenderer)GameObj.GetComponent(typeof(MeshRenderer))).bounds.size.y);
				Arc.CameraControl.newPos = new Vector2(mapPoint.x * Arc.MapGen.mapWidth, mapPoint.y * Arc.MapGen.mapHeight);
			}
		}
		else
		{
			// Leaving the map, or having other UI over it, ends the drag, so it needs a fresh
			// press on the map to start again.
			MapSelection = false;
		}
	}
}
