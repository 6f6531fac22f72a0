using UnityEngine;

[System.Serializable]
public class ResourceBar {

	//Create a parent for the Resource Bar for easy access
	private GameObject ResourceBarParent;

	public GameObject BarBackground;

	//Create a ResourceDisplay object for each resource
	public ResourceDisplay Wood;
	public ResourceDisplay Food;
	public ResourceDisplay Stone;


	/// <summary>
	/// The parent is attached to the UI camera, so Arc.UICommand.UICam must exist before a bar is
	/// built.
	/// </summary>
	public ResourceBar() {
		#region Parent
				//Create the Resource Parent
				ResourceBarParent = new GameObject("ResourceBarParent");
				ResourceBarParent.transform.parent = Arc.UICommand.UICam.transform;
		#endregion
		#region Background
				// Create the Resource Bar Backgrand
				BarBackground = new GameObject("ResourceBarBackground");
				BarBackground.layer = 10;

				//Add the sprit renderer
				BarBackground.AddComponent(typeof(SpriteRenderer));
				(BarBackground.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).sortingOrder = 10;

				//Attach the Sprite
				(BarBackground.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).sprite = Resources.Load("Materials/Textures/UI/ResourceBar/ResourceBarBack",typeof(Sprite)) as Sprite;	
				(BarBackground.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).color = Color.white;

				//Size
				BarBackground.transform.localScale = new Vector3(
					BarBackground.transform.localScale.x,
					0.3f,
					BarBackground.transform.localScale.z);

				BarBackground.transform.parent = ResourceBarParent.transform;
		#endregion
		#region Wood
					// Create the Resource Display
				Wood = new ResourceDisplay("Wood",ResourceBarParent);
		#endregion
		#region Food
					// Create the Resource Display
				Food = new ResourceDisplay("Food",ResourceBarParent);
		#endregion
		#region Stone
					// Create the Resource Display
				Stone = new ResourceDisplay("Stone",ResourceBarParent);
		#endregion
	}

	/// <summary>
	/// Destroying the parent also removes the background and the three displays beneath it.
	/// </summary>
	public virtual void Reset() {
		//Destroy the Resource display
		if (ResourceBarParent)
			Arc.DestroyObj(ResourceBarParent,0);
	}

	public virtual void PositionUI() {
		// The width doubles the world x of the screen's right edge, which spans the whole screen
		// only if the UI camera is centred on x = 0.
		BarBackground.transform.localScale = 
			new Vector3(
			Arc.UICommand.UICam.ScreenToWorldPoint(new Vector3(Screen.width,0,0)).x * 2,
			BarBackground.transform.localScale.y,
			BarBackground.transform.localScale.z);
		// The bar is centred at the bottom edge of the screen, one unit in front of the UI camera.
		BarBackground.transform.position = Arc.UICommand.UICam.ScreenToWorldPoint(new Vector3(Screen.width / 2f,0,1));
		// Raising the bar by half its height makes its bottom edge sit on the screen edge instead
		// of its centre.
		BarBackground.transform.position = 
			new Vector3(BarBackground.transform.position.x,
			           BarBackground.transform.position.y + BarBackground.transform.localScale.y / 2,
			           BarBackground.transform.position.z);

		// The displays place themselves from the bar's bounds, so the bar must be scaled and moved
		// first.
		Food.SetPos(BarBackground.transform);
		Wood.SetPos(BarBackground.transform);
		Stone.SetPos(BarBackground.transform);
	}

	public virtual void SetText() {
		//Set the Resource Displays Text
		Wood.SetText();
		Food.SetText();
		Stone.SetText();
	}
}
