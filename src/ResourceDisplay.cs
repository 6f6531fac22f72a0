/*
 * Builds one resource readout on the UI layer: a tan backing sprite, an icon and a GUIText count,
 * all children of one parent object. The constructor creates the pieces and fills the text once.
 * SetPos must then be given the bar background's transform to place the readout in its slot.
 * SetText refreshes the count from Arc.DataCommand.GameResources. The type string passed in picks
 * the icon sprite, the slot and the resource index.
 */
using UnityEngine;

[System.Serializable]
public class ResourceDisplay {
	private GameObject ResourceParent;	
	private string ResourceType;		//Hold the Resource type for the object

	public GameObject ResourceIcon;		//the resource sprite


	private GameObject ResourceText;	//the resource text

	private GameObject ResourceSprite;

	/// <summary>
	/// World-space gap added to each backing's width when SetPos spaces neighbouring readouts
	/// apart.
	/// </summary>
	private float ResourcePadding;		//Distance from background

	public ResourceDisplay(string SentType, GameObject SentParent) {
		ResourcePadding = 0.1f;
		ResourceType = SentType;

		//Parent
		ResourceParent = new GameObject(SentType + " Resource Display");
		// All three children hang under this parent, so destroying the bar's parent removes the
		// whole readout.
		ResourceParent.transform.parent = SentParent.transform;

		ResourceParent.layer = 10;

		#region Background
		//Dark Background
		ResourceSprite = new GameObject(SentType + " Resource Sprite");
		ResourceSprite.layer = 10;
		
		//Add the sprit renderer
		ResourceSprite.AddComponent(typeof(SpriteRenderer));
		(ResourceSprite.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).sprite = Resources.Load("Materials/Textures/UI/White",typeof(Sprite)) as Sprite;	
		(ResourceSprite.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).color = new Color(190.0f / 255.0f,170.0f/255.0f,145.0f/255.0f);
		(ResourceSprite.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).sortingOrder = 11;
		
		//Sise the object
		ResourceSprite.transform.localScale = new Vector3(0.75f,0.25f,1);
		ResourceSprite.transform.parent = ResourceParent.transform;
		// The collider is added after the SpriteRenderer, so its box can follow the backing
		// sprite's bounds.
		ResourceSprite.tag = "ResourceDisplay";
		
		//add a box collider to it 
		ResourceSprite.AddComponent(typeof(BoxCollider2D));

		#endregion
		#region Icon
		// Creae the gamebject
		ResourceIcon = new GameObject(SentType + " Resource Icon");
		// The icon is shifted left by the backing's half-width minus its own half-width, so its
		// left edge lines up with the backing's left edge.
		ResourceIcon.layer = 10;
		
		//Add the sprit renderer
		ResourceIcon.AddComponent(typeof(SpriteRenderer));
		(ResourceIcon.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).sprite = Resources.Load("Materials/Textures/UI/ResourceBar/" + SentType + "Icon",typeof(Sprite)) as Sprite;	
		(ResourceIcon.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).color = Color.white;
		(ResourceIcon.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).sortingOrder = (ResourceSprite.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).sortingOrder + 1;

		//Size
		ResourceIcon.transform.localScale = new Vector3(0.225f,0.225f,1);

		//set the pos
		ResourceIcon.transform.position = 
			new Vector3(ResourceIcon.transform.position.x - ((ResourceSprite.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).bounds.extents.x - (ResourceIcon.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).bounds.extents.x),
			            ResourceIcon.transform.position.y,
			            ResourceIcon.transform.position.z);

		//Attach to parent
		ResourceIcon.transform.parent = ResourceParent.transform;

		#endregion
		#region Text
		// Text Object
		ResourceText = Arc.InstantiateObj((GameObject)Resources.Load("Prefabs/UI/TextUI", typeof(GameObject)), Vector2.zero);

		//Set the name 
		ResourceText.name = SentType + " Resource Text";
		// Font size is 12/16 of the global size, e.g. 32 gives 24. MiddleRight anchoring makes the
		// number end at the point SetPos computes.
		ResourceText.layer = 10;
		(ResourceText.GetComponent(typeof(GUIText)) as GUIText).anchor = TextAnchor.MiddleRight;
		(ResourceText.GetComponent(typeof(GUIText)) as GUIText).fontSize = (int)(Arc.UICommand.GlobalFontSize / 16.0f * 12.0f);

		//Attach to the parent
		ResourceText.transform.parent = ResourceParent.transform;

		#endregion
		//Set the resource text
		SetText();

	}

	public virtual void SetPos(Transform SentBar) {

		//Set Layer Correct Position
		ResourceParent.transform.position = new Vector3 (ResourceParent.transform.position.x,
		                                                SentBar.position.y,
		                                                ResourceParent.transform.position.z);

		// The slot is counted in backing widths (plus padding) from the bar's right edge. Wood is
		// 3, Food 2 and Stone 1, so they read left to right as Wood, Food, Stone. With a backing
		// 0.75 wide, Stone's centre sits 0.85 left of the right edge and Wood's 2.55. Any other
		// type keeps 0 and is centred on the edge itself.
		float pos = 0;
		switch(ResourceType) {
		case "Wood":
			pos = 3;
			break;
		case "Food":
			pos = 2;
			break;
		case "Stone":
			pos = 1;
			break;
		}
		//Set positions
		ResourceParent.transform.position = new Vector3 (SentBar.position.x + (SentBar.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).bounds.extents.x - ((ResourceSprite.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).bounds.size.x + ResourcePadding) * pos,
		                                                 ResourceParent.transform.position.y,
		                                                 ResourceParent.transform.position.z);



		//Set the Text pos
		ResourceText.transform.position = Arc.UICommand.UICam.WorldToScreenPoint(
			new Vector3(ResourceParent.transform.position.x + (ResourceSprite.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).bounds.extents.x - 0.05f,
			            ResourceParent.transform.position.y,
			            0));
		// GUIText positions are viewport fractions, so the pixel point from WorldToScreenPoint is
		// divided by the screen size; x 960 on a 1920-wide screen gives 0.5. The point is 0.05
		// inside the backing's right edge.
		ResourceText.transform.position = new Vector3(ResourceText.transform.position.x / Screen.width,
		                                              ResourceText.transform.position.y,
		                                              ResourceText.transform.position.z);
		ResourceText.transform.position = new Vector3(ResourceText.transform.position.x,
		                                              ResourceText.transform.position.y / Screen.height,
		                                              ResourceText.transform.position.z);
	}

	/// <summary>
	/// Must be called again whenever resources change. Indices 0, 1 and 2 hold wood, food and
	/// stone; any other type leaves the text as it is.
	/// </summary>
	public virtual void SetText() {
		//Set the Resource text
		switch(ResourceType) {
		case "Wood":
			(ResourceText.GetComponent(typeof(GUIText)) as GUIText).text = Arc.DataCommand.GameResources[0].ToString();
			break;
		case "Food":
			(ResourceText.GetComponent(typeof(GUIText)) as GUIText).text = Arc.DataCommand.GameResources[1].ToString();
			break;
		case "Stone":
			(ResourceText.GetComponent(typeof(GUIText)) as GUIText).text = Arc.DataCommand.GameResources[2].ToString();
			break;
		}
	}
}
