/*
 * Drives the game's on-screen interface every frame: it scales a shared font size from screen
 * height, spawns a dedicated UI camera, and creates or tears down the resource bar, the build bar
 * and the scenario together. Update casts two 2D rays per frame, one from the UI camera against
 * layer 10 and one from the main camera against layer 11. These decide whether mouse input goes to
 * bar buttons (tooltips, opening categories, selecting buildings), to placing the current
 * blueprint or dragging a wall, or to opening and closing building windows. Shared state lives in
 * the Arc objects and in BuildBar's CurrentBuild and CurrentWindow. Apart from pausing and font
 * sizing, Update does nothing until CreateBars has run, since all other work requires both bars to
 * be non-null.
 */
using UnityEngine;

[System.Serializable]
public class UICommand : MonoBehaviour
{
	/*
		Contains references to all UI movements and commands and 
		the start and end points of some UI elements.
	*/

	/*
		Contains references to the position, style, 
		and movement of all UI functions, whether they be
		clicked on or hovered on. Also contains references
		for building and adding assets calling the BuildCommand script
		as well as references to main. 
	*/

	public int GlobalFontSize = 16;

	/// <summary>
	/// Spawned in Start from a prefab; used to turn the mouse position into UI-space points and as
	/// the parent of the tooltip box.
	/// </summary>
	public Camera UICam;
	/// <summary>
	/// Result of this frame's UI-layer raycast; when it has a collider, the input is treated as
	/// aimed at the interface.
	/// </summary>
	public RaycastHit2D hit;
	/// <summary>
	/// Result of this frame's main-camera raycast on layer 11, used to find building windows.
	/// </summary>
	public RaycastHit2D hitBuild;
	/// <summary>
	/// Both bars stay null until CreateBars and are nulled again by DestroyBars, and Update checks
	/// both before doing its main work.
	/// </summary>
	public ResourceBar ResourceBar;
	public BuildBar BuildBar;

	/// <summary>
	/// Tooltip background. HoverText is parented under it, so destroying this object also destroys
	/// the text.
	/// </summary>
	GameObject HoverBox;
	GameObject HoverText;

	/// <summary>
	/// Starts at zero, so the first Update with bars present always lays them out.
	/// </summary>
	Vector2 PreviousScreenSize;

	//Wall building
	Vector2 WallStart;
	/// <summary>
	/// Both hold rounded grid coordinates from the main camera; when they are equal, the press and
	/// release happened on the same tile.
	/// </summary>
	Vector2 WallEnd;


	// Sets the camera and font size at the start
	public virtual void Start ()
	{
		// Scales linearly from 16 at an 800-pixel-high screen: 1080 pixels gives 21.6, which the
		// cast truncates to 21, and the result is never below 1.
		GlobalFontSize = (int)Mathf.Max (Screen.height / 800.0f * 16.0f, 1.0f);
		// Loads the camera prefab from Resources and clones it; the cast needs the prefab's root
		// to be a Camera.
		UICam = (Camera)Instantiate (Resources.Load ("Prefabs/UI/UICamera", typeof(Camera)));    
		UICam.name = "UI Camera";
	}

	// Creates the resource and build bars and initializes the scenario
	public virtual void CreateBars ()
	{
		ResourceBar = new ResourceBar ();
		// BuildBar is given the resource bar's background, so the resource bar must be constructed
		// first.
		BuildBar = new BuildBar (ResourceBar.BarBackground);
		// The scenario is initialised only once both bars exist; Update calls it again on every
		// resize.
		Arc.ScenarioStructure.InitScenario ();
	}

	// Clears UI bars
	public virtual void DestroyBars ()
	{
		// Teardown only runs when both bars exist, so calling this twice does nothing the second
		// time.
		if (!ReferenceEquals (ResourceBar, null) && !ReferenceEquals (BuildBar, null)) {
			// Zeroing the stored size forces a fresh layout on the first Update after the next
			// CreateBars.
			PreviousScreenSize = Vector2.zero;
			ResourceBar.Reset ();
			BuildBar.Reset ();
			ResourceBar = null;
			BuildBar = null;
			Arc.ScenarioStructure.ClearScenario ();
		}
	}

	// Closes current window/tab
	public virtual void CloseGameUI ()
	{
		// The tooltip is removed first; its child text goes with it.
		if (HoverBox) {
			Destroy (HoverBox);
		}
		if (!ReferenceEquals (BuildBar, null)) {
			// The selected building is deselected before its category closes, and then the
			// references are cleared so later clicks start fresh.
			if (BuildBar.CurrentBuild) {
				if (BuildBar.CurrentBuild.SelectedChild) {
					BuildBar.CurrentBuild.SelectedChild.GetComponent<BuildButton> ().DeselectBuilding ();
				}
				BuildBar.CurrentBuild.CloseCategory ();
				BuildBar.CurrentBuild = null;
			}
			if (BuildBar.CurrentWindow) {
				BuildBar.CurrentWindow.CloseWindow ();
				BuildBar.CurrentWindow = null;
			}
		}
	}

	// Main method - performs the raycasts, checks changes in UI size and positions camera/assets... etc
	public virtual void Update ()
	{
		// Recomputed every frame so a window resize updates the font size at once.
		GlobalFontSize = (int)Mathf.Max (Screen.height / 800.0f * 16.0f, 1.0f);
		if (Input.GetKeyUp (KeyCode.Escape)) {
			// Escape toggles pause even when no bars exist.
			Arc.GameCommand.PauseGame (!Arc.GameCommand.Paused);
		}
		// Counts tooltip lines (the name plus each non-zero cost) and sets the tooltip box height.
		int hoverLines = 0;

		

		if (!ReferenceEquals (ResourceBar, null) && !ReferenceEquals (BuildBar, null)) {
			// A resolution change repositions the bars once and remembers the new size. The build
			// bar is repositioned only when its Labour member is set.
			if (Screen.width != PreviousScreenSize.x || Screen.height != PreviousScreenSize.y) {
				PreviousScreenSize.x = Screen.width;
				PreviousScreenSize.y = Screen.height;
				ResourceBar.PositionUI ();
				if (BuildBar.Labour != null) {
					BuildBar.PositionUI ();
				}
				Arc.ScenarioStructure.InitScenario ();
			}

			//Pause Game?
			if (!Arc.GameCommand.Paused) {

				// While paused, the scenario check, raycasts, clicks, tooltips and wall dragging
				// are all skipped.
				Arc.ScenarioStructure.CheckScenario ();
				
				// UI raycast from the UI camera to find UI objects
				hit = Physics2D.Raycast (UICam.GetComponent<Camera> ().ScreenToWorldPoint (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 1)), UICam.transform.forward, 2.0f, 1 << 10);
				// Main raycast registering what is clicked
				hitBuild = Physics2D.Raycast (Arc.CameraControl.MainCam.GetComponent<Camera> ().ScreenToWorldPoint (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 1)), Arc.CameraControl.MainCam.transform.forward, 2.0f, 1 << 11);


				// UI is registered and clicked
				if (hit.collider && Arc.BuildCommand.KeepPlaced == true) {
					// UI handling needs a layer-10 hit and KeepPlaced. Tooltips appear for build
					// buttons, whose collider sits on a child of the button, for BuildSub
					// colliders, and for colliders tagged ResourceDisplay.
					if (hit.collider.transform.parent.GetComponent<BuildButton> () || hit.collider.transform.GetComponent<BuildSub> () || hit.collider.tag == "ResourceDisplay") {
						// The tooltip is rebuilt only when none exists or its text no longer
						// matches the hovered element's name. Otherwise the existing one is kept
						// and only moved, which avoids creating objects every frame.
						if (HoverBox == null || (HoverText && hit.collider.transform.parent.GetComponent<BuildButton> () && HoverText.GetComponent<GUIText> ().text != hit.collider.transform.parent.GetComponent<BuildButton> ().BBType) || (HoverText && hit.collider.transform.GetComponent<BuildSub> () && HoverText.GetComponent<GUIText> ().text != hit.collider.transform.GetComponent<BuildSub> ().SubName) || (HoverText && hit.collider.tag == "ResourceDisplay" && HoverText.GetComponent<GUIText> ().text != hit.collider.name.Substring (0, hit.collider.name.Length - 16))) {
							if (HoverBox) {
								Destroy (HoverBox);
							}
							// Starts the count at one for the name line.
							hoverLines = 1;
							HoverText = (GameObject)Instantiate (Resources.Load ("Prefabs/UI/TextUI", typeof(GameObject)));
							HoverText.GetComponent<GUIText> ().anchor = TextAnchor.MiddleLeft;
							HoverText.GetComponent<GUIText> ().fontSize = (int)(Arc.UICommand.GlobalFontSize / 16.0f * 12.0f);
							if (hit.collider.transform.parent.GetComponent<BuildButton> ()) {
								HoverText.GetComponent<GUIText> ().text = hit.collider.transform.parent.GetComponent<BuildButton> ().BBType;
								if (!ReferenceEquals (hit.collider.transform.parent.GetComponent<BuildButton> ().BuildCosts, null)) {
									// Cost slots 0, 1 and 2 are labelled Wood, Food and Stone, and
									// zero costs are left out. For example, costs {10, 0, 5} add
									// two lines, so hoverLines becomes 3.
									if (hit.collider.transform.parent.GetComponent<BuildButton> ().BuildCosts [0] != 0) {
										HoverText.GetComponent<GUIText> ().text += "\n" + hit.collider.transform.parent.GetComponent<BuildButton> ().BuildCosts [0] + " Wood";
										hoverLines += 1;
									}
									if (hit.collider.transform.parent.GetComponent<BuildButton> ().BuildCosts [1] != 0) {
										HoverText.GetComponent<GUIText> ().text += "\n" + hit.collider.transform.parent.GetComponent<BuildButton> ().BuildCosts [1] + " Food";
										hoverLines += 1;
									}
									if (hit.collider.transform.parent.GetComponent<BuildButton> ().BuildCosts [2] != 0) {
										HoverText.GetComponent<GUIText> ().text += "\n" + hit.collider.transform.parent.GetComponent<BuildButton> ().BuildCosts [2] + " Stone";
										hoverLines += 1;
									}
								}
							} else if (hit.collider.transform.GetComponent<BuildSub> ()) {
								HoverText.GetComponent<GUIText> ().text = hit.collider.transform.GetComponent<BuildSub> ().SubName;
								if (!ReferenceEquals (hit.collider.transform.GetComponent<BuildSub> ().BuildCosts, null)) {
									if (hit.collider.transform.GetComponent<BuildSub> ().BuildCosts [0] != 0) {
										HoverText.GetComponent<GUIText> ().text += "\n" + hit.collider.transform.GetComponent<BuildSub> ().BuildCosts [0] + " Wood";
										hoverLines += 1;
									}
									if (hit.collider.transform.GetComponent<BuildSub> ().BuildCosts [1] != 0) {
										HoverText.GetComponent<GUIText> ().text += "\n" + hit.collider.transform.GetComponent<BuildSub> ().BuildCosts [1] + " Food";
										hoverLines += 1;
									}
									if (hit.collider.transform.GetComponent<BuildSub> ().BuildCosts [2] != 0) {
										HoverText.GetComponent<GUIText> ().text += "\n" + hit.collider.transform.GetComponent<BuildSub> ().BuildCosts [2] + " Stone";
										hoverLines += 1;
									}
								}
							} else if (hit.collider.tag == "ResourceDisplay") {
								// Drops the collider name's last 16 characters, the same trim as
								// the comparison above, so the text matches and the box is not
								// rebuilt next frame. A 20-character name keeps its first 4.
								HoverText.GetComponent<GUIText> ().text = hit.collider.name.Substring (0, hit.collider.name.Length - 16);
							}
							HoverText.GetComponent<GUIText> ().color = new Color (0.45f, 0.45f, 0.45f, 1.0f);
							HoverText.GetComponent<GUIText> ().GetScreenRect ();
							HoverBox = new GameObject ("InfoBox");
							// Placed on layer 10, the layer the UI raycast mask scans.
							HoverBox.layer = 10;
							HoverBox.AddComponent (typeof(SpriteRenderer));
							// Sorted 10 above the hovered element so it draws over it.
							HoverBox.GetComponent<SpriteRenderer> ().sortingOrder = hit.collider.GetComponent<SpriteRenderer> ().sortingOrder + 10;
							HoverBox.GetComponent<SpriteRenderer> ().color = Color.white;
							HoverBox.GetComponent<SpriteRenderer> ().sprite = (Sprite)Resources.Load ("Materials/Textures/UI/HoverBox", typeof(Sprite));

							// The width is the world x of a point half a screen plus the text
							// width across, times 1.1 for margin. The height is 0.7 per line, with
							// a minimum of 1: three lines give 2.1, and one line gives 0.7, raised
							// to 1.
							HoverBox.transform.localScale = new Vector3 (UICam.GetComponent<Camera> ().ScreenToWorldPoint (new Vector3 (Screen.width / 2.0f + HoverText.GetComponent<GUIText> ().GetScreenRect ().width, 1, 1)).x * 1.1f, Mathf.Max (hoverLines * 0.7f, 1), 1);
							// Parenting ties the text's lifetime to the box and keeps the box
							// attached to the UI camera.
							HoverText.transform.parent = HoverBox.transform;
							HoverBox.transform.parent = UICam.transform;
						}
						// The box is placed at the cursor's UI-space point plus half its scale on
						// each axis, which shifts it up and to the right of the cursor.
						if (HoverBox) {
							// this solves the vertical flashing 
							HoverBox.transform.position = new Vector3 (HoverBox.transform.localScale.x / 2.0f, HoverBox.transform.localScale.y / 2.0f, 0) + UICam.GetComponent<Camera> ().ScreenToWorldPoint (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 1));
							// The text goes 0.05 inside the box's left edge. It is converted to
							// screen pixels and then divided by the screen size, because GUIText
							// uses 0 to 1 viewport positions. A pixel x of 960 on a 1920-wide
							// screen gives 0.48.
							HoverText.transform.position = UICam.GetComponent<Camera> ().WorldToScreenPoint (new Vector3 (HoverBox.transform.position.x - HoverBox.transform.localScale.x / 2.0f + 0.05f, HoverBox.transform.position.y, 0));
							Vector3 TextPos = HoverText.transform.position;
							TextPos.x /= Screen.width;
							TextPos.y /= Screen.height;
							HoverText.transform.position = TextPos;
						}
					} else {
						// Hovering a UI collider that has no tooltip removes the current one.
						if (HoverBox) {
							Destroy (HoverBox);
						}
					}

					if (Input.GetMouseButtonDown (0)) {
						// A button with ChildButtons is a category. Clicking the open one closes
						// it, and clicking another closes the old one before opening the new one.
						if (hit.collider.transform.parent.GetComponent<BuildButton> () && hit.collider.transform.parent.GetComponent<BuildButton> ().ChildButtons != null) {
							if (BuildBar.CurrentBuild && BuildBar.CurrentBuild == hit.collider.transform.parent.GetComponent<BuildButton> ()) {
								BuildBar.CurrentBuild.CloseCategory ();
								BuildBar.CurrentBuild = null;
							} else {
								if (BuildBar.CurrentBuild) {
									BuildBar.CurrentBuild.CloseCategory ();
									BuildBar.CurrentBuild = null;
								}
								BuildBar.CurrentBuild = hit.collider.transform.parent.GetComponent<BuildButton> ();
								BuildBar.CurrentBuild.OpenCategory (BuildBar.BuildBarBackground.transform);
							}
						} else if (hit.collider.transform.parent.GetComponent<BuildButton> ()) {
							// A button without children is a building entry. Clicking the selected
							// one deselects it. Otherwise the previous selection is dropped, this
							// one is selected, and BuildCommand is asked for a blueprint using the
							// building type, the category type and the costs.
							if (BuildBar.CurrentBuild.SelectedChild && BuildBar.CurrentBuild.SelectedChild == hit.collider.transform.parent.gameObject) {
								BuildBar.CurrentBuild.SelectedChild.GetComponent<BuildButton> ().DeselectBuilding ();
							} else {
								if (BuildBar.CurrentBuild.SelectedChild) {
									BuildBar.CurrentBuild.SelectedChild.GetComponent<BuildButton> ().DeselectBuilding ();
								}
								BuildBar.CurrentBuild.SelectedChild = hit.collider.transform.parent.gameObject;
								BuildBar.CurrentBuild.SelectedChild.GetComponent<BuildButton> ().SelectBuilding ();
								Arc.BuildCommand.Add (BuildBar.CurrentBuild.SelectedChild.GetComponent<BuildButton> ().BBType, BuildBar.CurrentBuild.BBType, BuildBar.CurrentBuild.SelectedChild.GetComponent<BuildButton> ().BuildCosts);
							}
						} else if (hit.collider.GetComponent<BuildSub> ()) {
							// BuildSub elements get a press on mouse down and a release on mouse
							// up.
							hit.collider.GetComponent<BuildSub> ().SubPress ();
						}

					} else if (Input.GetMouseButtonUp (0) && hit.collider.GetComponent<BuildSub> ()) {
						hit.collider.GetComponent<BuildSub> ().SubRelease ();
					}

					// Click not registered as UI - place the current blueprint
				} else if (Input.GetMouseButtonDown (0)) {
					// Reached on a left press when the UI ray missed or KeepPlaced is false; the
					// blueprint is placed at the cursor, snapped to the nearest whole tile.
					if (Arc.BuildCommand.CurrentBlueprint != null) {
						Vector3 pos = Arc.CameraControl.MainCam.ScreenToWorldPoint (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 1));

						// Placement needs both a valid position and CheckCosts with false. Only
						// after both succeed is CheckCosts called again with true.
						if (Arc.BuildCommand.CurrentBlueprint.SetBlueprintPos ((int)Mathf.Round (pos.x), (int)Mathf.Round (pos.y)) == true && Arc.BuildCommand.CheckCosts (Arc.BuildCommand.CurrentBlueprint.BuildCosts, false) == true) {
							// walls start a drag from this point
							if (Arc.BuildCommand.CurrentBlueprint.FKType == "StoneWall") {
								// A stone wall does not place on press. It records the start tile
								// and enters drag mode, and the drag finishes on mouse release.
								WallStart = new Vector2 (Mathf.Round (pos.x), Mathf.Round (pos.y));
								Arc.BuildCommand.PlacingWall = true;
							} else {
								// standard building, no walls.
								Arc.BuildCommand.CheckCosts (Arc.BuildCommand.CurrentBlueprint.BuildCosts, true);
								// After placing, the blueprint is cleared and a new one is
								// requested for the same selection, so the player can keep
								// building. A right-facing gate is requested again by the literal
								// name GateRight so its orientation is kept.
								Arc.BuildCommand.CurrentBlueprint.SetInitPos ((int)Mathf.Round (pos.x), (int)Mathf.Round (pos.y));
								if (Arc.BuildCommand.CurrentBlueprint.FKType == "GateRight") {
									Arc.BuildCommand.CurrentBlueprint = null;
									if (BuildBar.CurrentBuild)
										Arc.BuildCommand.Add ("GateRight", BuildBar.CurrentBuild.BBType, BuildBar.CurrentBuild.SelectedChild.GetComponent<BuildButton> ().BuildCosts);
								} else {
									Arc.BuildCommand.CurrentBlueprint = null;
									if (BuildBar.CurrentBuild)
										Arc.BuildCommand.Add (BuildBar.CurrentBuild.SelectedChild.GetComponent<BuildButton> ().BBType, BuildBar.CurrentBuild.BBType, BuildBar.CurrentBuild.SelectedChild.GetComponent<BuildButton> ().BuildCosts);
								}
							}
						}
						// no current blueprint - close the open category
					} else if (BuildBar.CurrentBuild) {
						// A click in the world with no blueprint closes the open category.
						BuildBar.CurrentBuild.CloseCategory ();
						BuildBar.CurrentBuild = null;
					}

				} else if (Input.GetMouseButtonUp (0) && Arc.BuildCommand.PlacingWall == true) {
					// Releasing on the start tile counts as a single click, so one wall piece is
					// placed like a normal building. Drag mode ends only if that placement
					// succeeds.
					if (WallStart == WallEnd) {

						Vector3 pos = Arc.CameraControl.MainCam.ScreenToWorldPoint (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 1));
						if (Arc.BuildCommand.CurrentBlueprint.SetBlueprintPos ((int)Mathf.Round (pos.x), (int)Mathf.Round (pos.y)) == true && Arc.BuildCommand.CheckCosts (Arc.BuildCommand.CurrentBlueprint.BuildCosts, false) == true) {
							Arc.BuildCommand.CheckCosts (Arc.BuildCommand.CurrentBlueprint.BuildCosts, true);
							Arc.BuildCommand.CurrentBlueprint.SetInitPos ((int)Mathf.Round (pos.x), (int)Mathf.Round (pos.y));
							Arc.BuildCommand.CurrentBlueprint = null;
							if (BuildBar.CurrentBuild)
								Arc.BuildCommand.Add (BuildBar.CurrentBuild.SelectedChild.GetComponent<BuildButton> ().BBType, BuildBar.CurrentBuild.BBType, BuildBar.CurrentBuild.SelectedChild.GetComponent<BuildButton> ().BuildCosts);

							Arc.BuildCommand.PlacingWall = false;
						}
					} else {
						// Otherwise PlaceWalls commits the line of walls built up by AddWall
						// during the drag.
						Arc.BuildCommand.PlaceWalls ();
					}
				}

				// Hover for buildings
				else if (Arc.BuildCommand.CurrentBlueprint != null && !Arc.BuildCommand.PlacingWall) {
					// With no click this frame, the blueprint follows the cursor, snapped to the
					// grid.
					Vector3 pos = Arc.CameraControl.MainCam.ScreenToWorldPoint (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 1));
					Arc.BuildCommand.CurrentBlueprint.SetBlueprintPos ((int)Mathf.Round (pos.x), (int)Mathf.Round (pos.y));
					// Shows the selected building's info text as a tooltip unless that text is
					// "None".
					if (BuildBar.CurrentBuild && BuildBar.CurrentBuild.SelectedChild && BuildBar.CurrentBuild.SelectedChild.GetComponent<BuildButton> ().BBInfo != "None") {
						if (HoverBox == null || HoverText.GetComponent<GUIText> ().text != BuildBar.CurrentBuild.SelectedChild.GetComponent<BuildButton> ().BBInfo) {
							if (HoverBox) {
								Destroy (HoverBox);
							}
							HoverText = (GameObject)Instantiate (Resources.Load ("Prefabs/UI/TextUI", typeof(GameObject)));
							HoverText.GetComponent<GUIText> ().anchor = TextAnchor.MiddleLeft;
							HoverText.GetComponent<GUIText> ().fontSize = (int)(Arc.UICommand.GlobalFontSize / 16.0f * 12.0f);
							HoverText.GetComponent<GUIText> ().color = new Color (0.45f, 0.45f, 0.45f, 1.0f);
							HoverText.GetComponent<GUIText> ().GetScreenRect ();
							HoverText.GetComponent<GUIText> ().text = BuildBar.CurrentBuild.SelectedChild.GetComponent<BuildButton> ().BBInfo;
							HoverBox = new GameObject ("InfoBox");
							HoverBox.layer = 10;
							HoverBox.AddComponent (typeof(SpriteRenderer));
							// No collider is hovered on this path, so a fixed sorting order is
							// used.
							HoverBox.GetComponent<SpriteRenderer> ().sortingOrder = 10;
							HoverBox.GetComponent<SpriteRenderer> ().color = Color.white;
							HoverBox.GetComponent<SpriteRenderer> ().sprite = (Sprite)Resources.Load ("Materials/Textures/UI/HoverBox", typeof(Sprite));


							// hoverLines is still 0 here, so the height always comes out at the
							// minimum of 1.
							HoverBox.transform.localScale = new Vector3 (UICam.GetComponent<Camera> ().ScreenToWorldPoint (new Vector3 (Screen.width / 2.0f + HoverText.GetComponent<GUIText> ().GetScreenRect ().width, 1, 1)).x * 1.1f, Mathf.Max (hoverLines * 0.7f, 1), 1);

							HoverText.transform.parent = HoverBox.transform;
							HoverBox.transform.parent = UICam.transform;
						}
						if (HoverBox) {
							HoverBox.transform.position = new Vector3 (HoverBox.transform.localScale.x / 2.0f, HoverBox.transform.localScale.y / 2.0f, 0) + UICam.GetComponent<Camera> ().ScreenToWorldPoint (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 1));
							HoverText.transform.position = UICam.GetComponent<Camera> ().WorldToScreenPoint (new Vector3 (HoverBox.transform.position.x - HoverBox.transform.localScale.x / 2.0f + 0.05f, HoverBox.transform.position.y, 0));
							Vector3 TextPos = HoverText.transform.position;
							TextPos.x /= Screen.width;
							TextPos.y /= Screen.height;
							HoverText.transform.position = TextPos;
						}
					}

					// Gates are rotated by swapping between the two gate blueprints
					if (Arc.BuildCommand.CurrentBlueprint.TS == 15 || Arc.BuildCommand.CurrentBlueprint.TS == 16) {
						// Blueprints with TS 15 or 16 are gates. Pressing R swaps between the Gate
						// and GateRight blueprints by requesting the other one.
						if (Input.GetKeyDown ("r"))
							Arc.BuildCommand.Add (Arc.BuildCommand.CurrentBlueprint.FKType == "Gate" ? "GateRight" : "Gate", BuildBar.CurrentBuild.BBType, BuildBar.CurrentBuild.SelectedChild.GetComponent<BuildButton> ().BuildCosts);
					}


				} else if (HoverBox) {
					// Neither a UI element nor a blueprint is hovered, so the tooltip is removed.
					Destroy (HoverBox);
				}

				// Window stuffs
				if (hitBuild.collider && !hit.collider) {
					// clicked on window
					if (Input.GetMouseButtonDown (0)) {
						// Handles the case where the world ray hit something and the UI ray did
						// not. A window toggles only when no blueprint is held, in the same way as
						// categories: pressing the open one closes it, and pressing another swaps
						// it.
						if (hitBuild.collider.GetComponent<BuildWindow> () && ReferenceEquals (Arc.BuildCommand.CurrentBlueprint, null)) {
							if (BuildBar.CurrentWindow && BuildBar.CurrentWindow == hitBuild.collider.GetComponent<BuildWindow> ()) {
								BuildBar.CurrentWindow.CloseWindow ();
								BuildBar.CurrentWindow = null;
							} else {
								if (BuildBar.CurrentWindow) {
									BuildBar.CurrentWindow.CloseWindow ();
									BuildBar.CurrentWindow = null;
								}
								// The press only records the window; it opens on the matching
								// release below.
								BuildBar.CurrentWindow = hitBuild.collider.GetComponent<BuildWindow> ();
							}
						} else if (BuildBar.CurrentWindow) {
							// A press on a building with no window (the Keep) closes the open one.
							BuildBar.CurrentWindow.CloseWindow ();
							// Pressing a layer-11 object that has no BuildWindow closes the open
							// window.
							BuildBar.CurrentWindow = null;
						}
						// let go
					} else if (Input.GetMouseButtonUp (0) && BuildBar.CurrentWindow) {
						// Opening on release pairs with recording the window on press.
						BuildBar.CurrentWindow.OpenWindow ();
					}
					// no window - close it
				} else if (Input.GetMouseButtonDown (0)) {
					// A press elsewhere closes the window unless the UI ray hit a collider tagged
					// Window, so clicks inside the window keep it open.
					if (!hit.collider || hit.collider.tag != "Window") {
						if (BuildBar.CurrentWindow) {
							BuildBar.CurrentWindow.CloseWindow ();
							BuildBar.CurrentWindow = null;
						}
					}
				}
				// Keep the open window positioned
				if (BuildBar.CurrentWindow)
					BuildBar.CurrentWindow.SetPos ();



				// Removing the current blueprint
				if (Input.GetMouseButtonUp (1) && Arc.BuildCommand.KeepPlaced == true) {
					// Right-button release drops the blueprint and deselects the building button,
					// but the category stays open.
					Arc.BuildCommand.RemoveBlueprint ();
					if (BuildBar.CurrentBuild && BuildBar.CurrentBuild.SelectedChild) {
						BuildBar.CurrentBuild.SelectedChild.GetComponent<BuildButton> ().DeselectBuilding ();
					}
				}

				// Update the wall end point while dragging
				if (Arc.BuildCommand.PlacingWall == true && Arc.BuildCommand.CurrentBlueprint != null) {
					// During a drag the end tile is snapped every frame, and AddWall is called
					// every frame the end differs from the start, using the blueprint's costs.
					Vector3 pos = Arc.CameraControl.MainCam.ScreenToWorldPoint (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 1));
					WallEnd = new Vector2 (Mathf.Round (pos.x), Mathf.Round (pos.y));
					if (WallStart != WallEnd) {
						Arc.BuildCommand.AddWall (WallStart, WallEnd, Arc.BuildCommand.CurrentBlueprint.BuildCosts);
					}
				}
			}
		}
	}
}
