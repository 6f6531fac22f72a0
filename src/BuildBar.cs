/*
 * Creates the three category buttons of the build bar under one parent object attached to the UI
 * camera, then lines them up along a background sprite. The constructor creates each button object
 * and calls Init on it. PositionUI must run after construction, because it reads each button's
 * sprite bounds. Reset destroys the parent and everything beneath it.
 */
using UnityEngine;
[System.Serializable]
public class BuildBar
{
	public GameObject BuildBarParent;
	public GameObject BuildBarBackground;
	public BuildButton CurrentBuild;
	public BuildWindow CurrentWindow;
	public BuildButton Labour;
	public BuildButton Farming;
	public BuildButton Defense;
	
	public BuildBar (GameObject SentBackground)
	{
		BuildBarBackground = SentBackground;
		BuildBarParent = new GameObject ("BuildBarParent");
		// Parenting to the UI camera makes the bar follow that camera.
		BuildBarParent.transform.parent = Arc.UICommand.UICam.transform;
		
		//Labour Category Building
		GameObject LabourBuild = new GameObject ("Labour Build Button");
		LabourBuild.transform.parent = BuildBarParent.transform;
		LabourBuild.layer = 10;
		Labour = LabourBuild.AddComponent<BuildButton> ();
		
		//Farming Category Building
		GameObject FarmingBuild = new GameObject ("Farming Build Button");
		FarmingBuild.transform.parent = BuildBarParent.transform;
		FarmingBuild.layer = 10;
		Farming = FarmingBuild.AddComponent<BuildButton> ();
		
		//Defense Category Building
		GameObject DefenseBuild = new GameObject ("Defense Build Button");
		DefenseBuild.transform.parent = BuildBarParent.transform;
		DefenseBuild.layer = 10;
		Defense = DefenseBuild.AddComponent<BuildButton> ();
			
		// Passing "Category" makes each button load the category background and size an empty
		// child array from its BuildReferences table.
		Labour.Init ("Labour", "Category", LabourBuild);
		Farming.Init ("Farming", "Category", FarmingBuild);
		Defense.Init ("Defense", "Category", DefenseBuild);
	}
	
	public virtual void Reset ()
	{
		if (BuildBarParent) {
			// Destroying the parent also removes each button object and any open sub buttons under
			// it.
			Arc.DestroyObj (BuildBarParent, 0);
		}
	}
	
	public virtual void PositionUI ()
	{
		Labour.SetPos (BuildBarBackground.transform);
		Farming.SetPos (BuildBarBackground.transform);
		Defense.SetPos (BuildBarBackground.transform);
	}
}
