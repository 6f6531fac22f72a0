using UnityEngine;

[System.Serializable]
public class ScenarioCheckbox : MonoBehaviour {

	private GameObject TextObj;						//The Text assigned to the Checkbox
	private GameObject Check;						//The Checkbox object
	private GameObject BackBox;						//The Black Behind the Text

	/// <summary>
	/// SentPos is the objective's row; each row moves down by 1.1 times the back box height.
	/// </summary>
	public virtual void Init(string Sent, int SentPos) {
		//Set the Objects Layer
		gameObject.layer = 14;
		//Put into objectives parent
		transform.parent = Arc.ScenarioStructure.ObjectivesParent.transform;

		//Move to the top left of the screen
		transform.position = Arc.UICommand.UICam.ScreenToWorldPoint(new Vector3(0,Screen.height,1));

		//Assign
		BackBox = new GameObject("BackBox");
		BackBox.layer = 14;					//Set the layer to menucanvastext
		BackBox.transform.parent = gameObject.transform;		//Set the Parent to the Checkbox
		BackBox.transform.localPosition = new Vector3(-1.08f,0,0);

		BackBox.AddComponent(typeof(SpriteRenderer));
		//Set the Sprite
		(BackBox.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).sprite = Resources.Load("Materials/Textures/UI/Menus/TextBox", typeof(Sprite)) as Sprite;

		//Create the game object
		Check = new GameObject("Checkbox");
		Check.layer = 14;					//Set the layer to menucanvastext
		Check.transform.parent = gameObject.transform;		//Set the Parent to the Checkbox
		// Dividing by the parent's scale keeps the checkbox at 0.25 world scale whatever this
		// object's scale is.
		Check.transform.localScale = new Vector2 (.25f / (gameObject.transform.localScale.x), .25f / (gameObject.transform.localScale.y));
		Check.transform.localPosition = new Vector3(-1.3f,0,0);
		Check.AddComponent(typeof(SpriteRenderer));
		//Set the Sprite
		(Check.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).sprite = Resources.Load("Materials/Textures/UI/Menus/CheckboxEmpty", typeof(Sprite)) as Sprite;

		//Create the Text behind it
		TextObj = (UnityEngine.Object.Instantiate(Resources.Load("Prefabs/UI/TextUI", typeof(GameObject))) as GameObject);

		//Setup the Text Object
		TextObj.GetComponent<GUIText>().text = Sent;
		TextObj.GetComponent<GUIText>().color = Color.gray;
		TextObj.GetComponent<GUIText>().fontSize = (int)(Arc.UICommand.GlobalFontSize / 16.0f * 12.0f);
		TextObj.GetComponent<GUIText>().anchor = TextAnchor.MiddleLeft;
		TextObj.GetComponent<GUIText>().alignment = TextAlignment.Left;

		//Put the Text under the Checkbox
		TextObj.transform.parent = gameObject.transform;

		//Set the the scale
		BackBox.transform.localScale = new Vector3(Sent.Length / 7.5f,
		                                          1,
		                                          1);

		// This starts from the top-left corner, steps 1.5 right and 0.25 down, then moves further
		// down by the row offset.
		gameObject.transform.position = gameObject.transform.position + new Vector3(1.5f,-0.25f - (BackBox.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).bounds.size.y * 1.1f * SentPos,0);

		PositionText();
	}

	public virtual void PositionText() {
		//Position the text and the checkbox the correct places
		TextObj.transform.position = Arc.UICommand.UICam.WorldToScreenPoint(new Vector3(gameObject.transform.position.x - (0.95f),gameObject.transform.position.y,0));
		// Pixels are divided by the screen size because GUIText positions use 0..1 viewport units.
		TextObj.transform.position = new Vector3(TextObj.transform.position.x / Screen.width,
		                                              TextObj.transform.position.y,
		                                              TextObj.transform.position.z);
		TextObj.transform.position = new Vector3(TextObj.transform.position.x,
		                                              TextObj.transform.position.y / Screen.height,
		                                              TextObj.transform.position.z);
	}

	/// <summary>
	/// The sprite is loaded again on every call, and CheckScenario calls this each update for every
	/// goal.
	/// </summary>
	public virtual void Completed(bool SetState) {
		if (SetState == true)
			(Check.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).sprite = Resources.Load("Materials/Textures/UI/Menus/CheckboxFull", typeof(Sprite)) as Sprite;
		else
			(Check.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).sprite = Resources.Load("Materials/Textures/UI/Menus/CheckboxEmpty", typeof(Sprite)) as Sprite;
	}
}
