/*
 * One component serves both as a category button on the bar and as a building button under an open
 * category; the category string given to Init decides which. Init creates a background sprite with
 * a 2D collider and an icon sprite, both parented to the sent object. OpenCategory fills
 * ChildButtons from the BuildReferences tables with sub buttons whose category is this button's
 * type, SetSubPos lays them in a row above the bar, and CloseCategory destroys them. Selecting
 * darkens the background by 0.8, and the matching close or deselect divides it back out.
 */
using UnityEngine;
[System.Serializable]
public class BuildButton : MonoBehaviour
{
	public GameObject BBParent;
	public string BBType;
	public string BBCategory;
	public string BBInfo;
	public GameObject BBIcon;
	public GameObject BBSprite;
	/// <summary>
	/// Gap added after each button width when spacing buttons along the bar, for both categories
	/// and children.
	/// </summary>
	float BBPadding=0.025f;
	public GameObject[] ChildButtons;
	public GameObject SelectedChild;
	public int[] BuildCosts;

	public void Init(string SentType,string SentCategory, GameObject SentParent)
	{
		BBType = SentType;
		BBCategory = SentCategory;
		BBInfo = "None";
		// Only a "Keep" button gets info text here; OpenCategory overwrites BBInfo for sub buttons
		// right after Init.
		if(BBType == "Keep")
			BBInfo = "Place a Keep to site your settlement";
		BBParent = SentParent;
		
		//Build Sprite Render
		BBSprite = new GameObject (SentType + " Build Sprite");
		BBSprite.layer = 10;
		BBSprite.AddComponent(typeof(SpriteRenderer));
		((SpriteRenderer)BBSprite.GetComponent(typeof(SpriteRenderer))).color = Color.white;
		if(SentCategory == "Category"){
			((SpriteRenderer)BBSprite.GetComponent(typeof(SpriteRenderer))).sprite = (Sprite) Resources.Load ("Materials/Textures/UI/BuildBar/CategoryBack",typeof(Sprite));
			BBSprite.transform.localScale = new Vector3 (1, 1, 1);
		}
		else{
			((SpriteRenderer)BBSprite.GetComponent(typeof(SpriteRenderer))).sprite = (Sprite) Resources.Load ("Materials/Textures/UI/BuildBar/SubBack",typeof(Sprite));
			BBSprite.transform.localScale = new Vector3 (1, 1, 1);
		}
		// The collider gives the background sprite a clickable area matching its size.
		BBSprite.AddComponent (typeof(BoxCollider2D));
		BBSprite.transform.parent = BBParent.transform;
		
		//Build Icon Render
		BBIcon = new GameObject (SentType + " Build Icon");
		BBIcon.layer = 10;
		BBIcon.AddComponent(typeof(SpriteRenderer));
		((SpriteRenderer)BBIcon.GetComponent(typeof(SpriteRenderer))).color = Color.white;
		if(SentCategory == "Category")
		BBIcon.transform.localScale = new Vector3 (0.3f, 0.3f, 1);
		// Copies the background's x position; parenting happens afterwards, so these are world
		// positions.
		BBIcon.transform.position = new Vector3(BBSprite.transform.position.x,BBIcon.transform.position.y,BBIcon.transform.position.z);
		BBIcon.transform.parent = BBParent.transform;
		
		string ResourceGrab = null;
		int count = 0;			
		// Types outside the three categories leave ResourceGrab null and count 0; only the
		// category branch uses these values.
		switch(BBType)
		{
			case "Labour": ResourceGrab = "LabourBuildIcon"; count= BuildReferences.Labour.Length; break;
			case "Farming": ResourceGrab = "FarmingBuildIcon"; count= BuildReferences.Farming.Length; break;
			case "Defense": ResourceGrab = "DefenseBuildIcon"; count= BuildReferences.Defense.Length; break;
		}
		
		

		if(BBCategory == "Category")
		{
			((SpriteRenderer)BBSprite.GetComponent(typeof(SpriteRenderer))).sortingOrder = 11;
			((SpriteRenderer)BBIcon.GetComponent(typeof(SpriteRenderer))).sortingOrder = ((SpriteRenderer)BBSprite.GetComponent(typeof(SpriteRenderer))).sortingOrder+1;
			// Slots stay null until OpenCategory fills them; SetPos checks the first slot before
			// laying out children.
			ChildButtons = new GameObject[count];
			((SpriteRenderer)BBIcon.GetComponent(typeof(SpriteRenderer))).sprite = (Sprite) Resources.Load ("Materials/Textures/UI/BuildBar/BuildIcons/"+ResourceGrab,typeof(Sprite));
			// The 0.3 scale set above is already in the bounds, so the icon ends about 1/1.5 ≈
			// 0.67 world units per axis whatever its texture size: a 2-unit sprite measures 0.6,
			// gets scale 1/(0.6*5) ≈ 0.33, and ends 0.67 wide.
			BBIcon.transform.localScale = new Vector3 (1/(((SpriteRenderer)BBIcon.GetComponent(typeof(SpriteRenderer))).bounds.size.x*5), 1/(((SpriteRenderer)BBIcon.GetComponent(typeof(SpriteRenderer))).bounds.size.y*5), 1);
			
			// Lifts the category icon 0.15 units above its starting height.
			float newY = BBIcon.transform.position.y+0.15f;
			BBIcon.transform.position= new Vector3(BBIcon.transform.position.x,newY,BBIcon.transform.position.z);
		}
		else if(BBCategory != "Category")
		{
			((SpriteRenderer)BBSprite.GetComponent(typeof(SpriteRenderer))).sortingOrder = 13;
			((SpriteRenderer)BBIcon.GetComponent(typeof(SpriteRenderer))).sortingOrder = ((SpriteRenderer)BBSprite.GetComponent(typeof(SpriteRenderer))).sortingOrder+1;
			((SpriteRenderer)BBIcon.GetComponent(typeof(SpriteRenderer))).sprite = (Sprite) Resources.Load ("Materials/Textures/Buildings/"+BBCategory+"/"+BBType,typeof(Sprite));
			
			// Fits the larger side of a building sprite to half a world unit and keeps its aspect:
			// a 3 by 1.5 sprite gets scale 1/(3*2) ≈ 0.167 on both axes.
			BBIcon.transform.localScale = new Vector3 (1/(Mathf.Max(((SpriteRenderer)BBIcon.GetComponent(typeof(SpriteRenderer))).bounds.size.x,((SpriteRenderer)BBIcon.GetComponent(typeof(SpriteRenderer))).bounds.size.y)*2), 1/(Mathf.Max(((SpriteRenderer)BBIcon.GetComponent(typeof(SpriteRenderer))).bounds.size.x,((SpriteRenderer)BBIcon.GetComponent(typeof(SpriteRenderer))).bounds.size.y)*2), 1);
			// The extents are read after rescaling, so the icon shifts down and left by half its
			// new size.
			BBIcon.transform.position -= new Vector3(((SpriteRenderer)BBIcon.GetComponent(typeof(SpriteRenderer))).bounds.extents.x,((SpriteRenderer)BBIcon.GetComponent(typeof(SpriteRenderer))).bounds.extents.y,0);
		}
	}
	
	/// <summary>
	/// Places the button in slot 1, 2 or 3 counted from the bar's left edge; other types get slot
	/// 0, the edge itself. Example: bar at x 0 with extent 2 and button width 0.5 puts Farming at 0
	/// - 2 + (0.5 + 0.025) * 2 = -0.95.
	/// </summary>
	public void SetPos(Transform SentBar){
		float Index = 0;
		
		switch(BBType)
		{
			case "Labour": Index = 1; break;
			case "Farming": Index= 2; break;
			case "Defense": Index= 3; break;
		}
			
		float newY = SentBar.position.y;
		BBParent.transform.position = new Vector3(BBParent.transform.position.x, newY,BBParent.transform.position.z);
		
		float newX = SentBar.position.x-((SpriteRenderer)SentBar.GetComponent(typeof(SpriteRenderer))).bounds.extents.x+(((SpriteRenderer)BBSprite.GetComponent(typeof(SpriteRenderer))).bounds.size.x+BBPadding)*Index;
		BBParent.transform.position = new Vector3(newX, BBParent.transform.position.y,BBParent.transform.position.z);
		
		// Children are laid out only while the first slot holds a live object; a destroyed child
		// tests false here.
		if(ChildButtons!=null && ChildButtons.Length > 0 && ChildButtons[0])
			SetSubPos(SentBar);
	}
	
	public void SetSubPos(Transform SentBar){
		for(int Count=0;Count<ChildButtons.Length;Count++)
		{
			// Each child sits 0.15 above the bar's top edge, plus its own half height and padding.
			float newY =0.15f+ SentBar.position.y +((SpriteRenderer)SentBar.GetComponent(typeof(SpriteRenderer))).bounds.extents.y + ((SpriteRenderer)ChildButtons[Count].GetComponent<BuildButton>().BBSprite.GetComponent(typeof(SpriteRenderer))).bounds.extents.y+ChildButtons[Count].GetComponent<BuildButton>().BBPadding;
			ChildButtons[Count].transform.position = new Vector3(ChildButtons[Count].transform.position.x, newY,ChildButtons[Count].transform.position.z);
			
			// Child slots count from 1, like categories, so children share the category spacing
			// rule.
			float newX = SentBar.position.x-((SpriteRenderer)SentBar.GetComponent(typeof(SpriteRenderer))).bounds.extents.x+(((SpriteRenderer)ChildButtons[Count].GetComponent<BuildButton>().BBSprite.GetComponent(typeof(SpriteRenderer))).bounds.size.x+ChildButtons[Count].GetComponent<BuildButton>().BBPadding)*(Count+1);
			ChildButtons[Count].transform.position = new Vector3(newX, ChildButtons[Count].transform.position.y,ChildButtons[Count].transform.position.z);
		}
	}
	
	public virtual void OpenCategory(Transform SentBar){
		
		((SpriteRenderer)BBSprite.GetComponent(typeof(SpriteRenderer))).color *= 0.8f;
		Color c = ((SpriteRenderer)BBSprite.GetComponent(typeof(SpriteRenderer))).color;
		c.a = 1.000f;
		((SpriteRenderer)BBSprite.GetComponent(typeof(SpriteRenderer))).color = c;
		// ChildButtons was sized from the same table in Init, so Count indexes names, info and
		// costs in step.
		for(int Count=0;Count<ChildButtons.Length;Count++){
			string BuildName = null;
			string BuildInfo = null;
			int[] BuildCost = null;
			
			switch(BBType)
			{
				case "Labour": BuildName = BuildReferences.Labour[Count];BuildInfo = BuildReferences.LabourInfo[Count];BuildCost = BuildReferences.LabourCosts[Count]; break;
				case "Farming": BuildName = BuildReferences.Farming[Count];BuildInfo = BuildReferences.FarmingInfo[Count];BuildCost = BuildReferences.FarmingCosts[Count]; break;
				case "Defense": BuildName = BuildReferences.Defense[Count];BuildInfo = BuildReferences.DefenseInfo[Count];BuildCost = BuildReferences.DefenseCosts[Count]; break;
			}
			
			GameObject NewBuild = new GameObject(BuildName);
			NewBuild.AddComponent<BuildButton>();
			// The child's category is this button's type, so Init takes the non-category branch
			// and loads its sprite from that category's Buildings folder.
			NewBuild.GetComponent<BuildButton>().Init(BuildName,BBType,NewBuild);
			NewBuild.GetComponent<BuildButton>().BBInfo = BuildInfo;
			NewBuild.GetComponent<BuildButton>().BuildCosts = BuildCost;
			
			//Parent New Build
			NewBuild.transform.parent = BBParent.transform;
			
			//Set Child Build
			ChildButtons[Count] = NewBuild;
		}
		
		SetSubPos(SentBar);
		
		Arc.AudioCommand.PlayUI("Button","Press");
	}
	
	public virtual void CloseCategory(){
		// Any blueprint being placed is dropped before the children are destroyed.
		Arc.BuildCommand.RemoveBlueprint();
		
		((SpriteRenderer)BBSprite.GetComponent(typeof(SpriteRenderer))).color /= 0.8f;
		
		for(int Count=0;Count<ChildButtons.Length;Count++)
			Arc.DestroyObj(ChildButtons[Count], 0);
		
		Arc.AudioCommand.PlayUI("Button","Press");
	}
	
	public virtual void SelectBuilding(){
		((SpriteRenderer)BBSprite.GetComponent(typeof(SpriteRenderer))).color *= 0.8f;
		Color c = ((SpriteRenderer)BBSprite.GetComponent(typeof(SpriteRenderer))).color;
		c.a = 1.000f;
		((SpriteRenderer)BBSprite.GetComponent(typeof(SpriteRenderer))).color = c;
		
		Arc.AudioCommand.PlayUI("Button","Press");
	}
	
	public virtual void DeselectBuilding(){
		Arc.BuildCommand.RemoveBlueprint();
		// Expects the parent transform to carry the category BuildButton and clears that button's
		// selected child.
		transform.parent.GetComponent<BuildButton>().SelectedChild = null;
		
		((SpriteRenderer)BBSprite.GetComponent(typeof(SpriteRenderer))).color /= 0.8f;
		
		Arc.AudioCommand.PlayUI("Button","Press");
	}
}
