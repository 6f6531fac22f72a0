/*
 * Moves an orthographic camera over the generated map whenever the game is not at the main menu.
 * newPos and newSize are targets, changed by the scroll wheel, screen-edge hover, middle-button
 * drag and the movement axes. Each frame the camera eases toward these targets and is clamped so
 * the view stays inside the map. Losing application focus during an unpaused skirmish pauses the
 * game.
 */
using UnityEngine;


[System.Serializable]
public class CameraControl : MonoBehaviour
{
	public Camera MainCam;
	public bool MouseLocked;
	public bool KeyboardLocked;
	bool GameFocus = true;
	
	public Vector2 newPos;
	public float newSize;
	float MoveSpeed = 0.5f;
	float SizeSpeed = 25;
	float MoveSmooth = 20;
	float SizeSmooth = 5;
	float MouseEdgeBorder = 10;
	
	Vector3 InitialPos;
	Vector3 InitialMiddlePos;
	
	public virtual void Awake()
	{
		name = "Main Camera";
		MainCam = this.GetComponent<Camera>();
		this.gameObject.transform.position = new Vector2(Arc.MapGen.mapWidth/2.0f, Arc.MapGen.mapHeight/2.0f);
		newPos = this.gameObject.transform.position;
		newSize = MainCam.orthographicSize;
	}
		
	public virtual void OnApplicationFocus(bool focusStatus)
	{
		GameFocus = focusStatus;
		if(Arc.GameCommand.CurrentState == GameState.Skirmish && !GameFocus && !Arc.GameCommand.Paused)
			Arc.GameCommand.PauseGame(true);
	}
	
	public virtual void Update()
	{
		if(Arc.GameCommand.CurrentState != GameState.MainMenu)
		{
			if(GameFocus == true && !MouseLocked)
			{
				newSize -= Input.GetAxis("Mouse ScrollWheel") * SizeSpeed;
				// Zoom stays between 20 and the size at which the view fits the shorter map side,
				// capped at 280. A 200×150 map at 16:9 allows at most floor(75/1.78) = 42.
				newSize = Mathf.Clamp(newSize, 20, Mathf.Min(Mathf.Floor(Mathf.Min(Arc.MapGen.mapWidth, Arc.MapGen.mapHeight)/2.0f/MainCam.aspect), 280));
			}
			
			MainCam.orthographicSize = Mathf.Lerp(MainCam.orthographicSize, newSize, Time.deltaTime*SizeSmooth);
		
			Vector3 ScreenSize = MainCam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0)) - MainCam.ScreenToWorldPoint(Vector3.zero);
			// Pan speed grows with zoom: at size 40 it is 1 unit per frame, added per frame rather
			// than scaled by frame time.
			float ScreenSpeed = MoveSpeed*(MainCam.orthographicSize/20);
		
			if(GameFocus == true)
			{
				if(!MouseLocked)
				{
					if(Input.mousePosition.x > Screen.width-MouseEdgeBorder)
						newPos.x += ScreenSpeed;
					else if(Input.mousePosition.x < MouseEdgeBorder)
						newPos.x -= ScreenSpeed;
				
					if(Input.mousePosition.y > Screen.height-MouseEdgeBorder)
						newPos.y += ScreenSpeed;
					else if(Input.mousePosition.y < MouseEdgeBorder)
						newPos.y -= ScreenSpeed;
				
					if(Input.GetMouseButtonDown(2))
					{
						InitialPos = newPos;
						InitialMiddlePos = MainCam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
					}
				
					if(Input.GetMouseButton(2))
						newPos = InitialPos - 2*(MainCam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0)) - InitialMiddlePos);
				}
				
				if(!KeyboardLocked)
				{
					newPos.x += Input.GetAxis("Horizontal")*ScreenSpeed;
					newPos.y += Input.GetAxis("Vertical")*ScreenSpeed;
				}
			
				// Keeps the view centre at least half a view width and height from each map edge.
				newPos.x = Mathf.Clamp(newPos.x, ScreenSize.x/2.0f, Arc.MapGen.mapWidth-ScreenSize.x/2.0f);
				newPos.y = Mathf.Clamp(newPos.y, ScreenSize.y/2.0f, Arc.MapGen.mapHeight-ScreenSize.y/2.0f);
			}
		
			this.gameObject.transform.position = Vector3.Lerp(this.gameObject.transform.position, newPos, Time.deltaTime*MoveSmooth);
			// The position is clamped again after easing because the zoom may have changed the
			// view size this frame.
			Vector3 ClampedPos = this.gameObject.transform.position;
			ClampedPos.x = Mathf.Clamp(ClampedPos.x, ScreenSize.x/2.0f, Arc.MapGen.mapWidth-ScreenSize.x/2.0f);
			ClampedPos.y = Mathf.Clamp(ClampedPos.y, ScreenSize.y/2.0f, Arc.MapGen.mapHeight-ScreenSize.y/2.0f);
			this.gameObject.transform.position = ClampedPos;
		}
	}
}
