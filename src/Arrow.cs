/*
 * Flies an arrow toward an enemy or enemy building and applies damage on arrival: 15 to an enemy,
 * 5 to a building. FireAtEnemy or FireAtBuild sets the target, start point and distances; without
 * either, Update destroys the arrow. Each unpaused frame Update advances along the straight line,
 * lifts the sprite by an arc height, turns it along its motion, and destroys it on a hit or once
 * the target is gone.
 */
using UnityEngine;


[System.Serializable]
public class Arrow : MonoBehaviour
{
	FKEnemy EnemyT;
	FKEnemyBuild BuildT;
	Vector3 prevPos;
	Vector3 newPos;
	Vector3 initPos;
	
	float newHeight;
	float InitialY;
	float InitialXDist;
	float InitialDist;
	float ArrowTime;
	float ArrowHeight = 0.25f;
	float ArrowSpeed = 2.0f;
	
	public virtual void FireAtEnemy(FKEnemy SentEnemy)
	{
		EnemyT = SentEnemy;
		InitialDist = Vector3.Distance(transform.position, EnemyT.MovePos);
		InitialXDist = Mathf.Abs(transform.position.x-EnemyT.MovePos.x);
		// The arc's peak grows with horizontal distance: a target 8 units away gives 0.25 × 8 = 2
		// units of height.
		ArrowHeight *= InitialXDist;
		
		initPos = transform.position;
		newPos = initPos;
		prevPos = initPos;
		InitialY = newPos.y;
	}
	
	public virtual void FireAtBuild(FKEnemyBuild SentBuild)
	{
		BuildT = SentBuild;
		InitialDist = Vector3.Distance(transform.position, SentBuild.Pos);
		InitialXDist = Mathf.Abs(transform.position.x-BuildT.Pos.x);
		ArrowHeight *= InitialXDist;
		
		initPos = transform.position;
		newPos = initPos;
		prevPos = initPos;
		InitialY = newPos.y;
	}
	
	public virtual void Update()
	{
		// ArrowTime counts only while the game runs.
		if(!Arc.GameCommand.Paused)
		{
			ArrowTime += Time.deltaTime;
			if(EnemyT != null && EnemyT.GameObj)
			{
				// The lerp factor reaches 1 after InitialDist/20 seconds, so a target 10 units
				// away takes 0.5 s. The end point is the target's current position, so the arrow
				// follows a moving target.
				newPos = Vector3.Lerp(initPos, EnemyT.MovePos, ArrowTime/(InitialDist/20));
				// Height follows sin(pi * remaining x / initial x), which is 0 at launch and
				// impact and peaks halfway; with zero x distance there is no arc.
				newHeight = InitialXDist > 0 ? Mathf.Sin(Mathf.PI*(Mathf.Clamp(Mathf.Abs(transform.position.x-EnemyT.MovePos.x), 0, InitialXDist)/InitialXDist))*ArrowHeight : 0;
		
				// The hit test uses the raised position from the previous frame and only x and y.
				if(Vector2.Distance(transform.position, EnemyT.MovePos) < 0.5f)
				{
					if(EnemyT.GameObj)
						EnemyT.Damage(15);
						
					// Destroy takes effect at the end of the frame, so the position and rotation
					// steps below still run this frame.
					Destroy(gameObject);
				}
			}
			else if(BuildT != null && BuildT.GameObj)
			{
				newPos = Vector3.Lerp(initPos, BuildT.Pos, ArrowTime/(InitialDist/20));
				newHeight = InitialXDist > 0 ? Mathf.Sin(Mathf.PI*(Mathf.Clamp(Mathf.Abs(transform.position.x-BuildT.Pos.x), 0, InitialXDist)/InitialXDist))*ArrowHeight : 0;
				
				if(Vector2.Distance(transform.position, BuildT.Pos) < 0.5f + Mathf.Max(BuildT.Size.x, BuildT.Size.y))
				{
					if(BuildT.GameObj)
						BuildT.Damage(5);
					Destroy(gameObject);
				}
			}
			else
				Destroy(gameObject);
		
			transform.position = newPos;
			Vector3 RaisedPos = transform.position;
			RaisedPos.y += newHeight;
			transform.position = RaisedPos;
		
			transform.right = (transform.position - prevPos).normalized;
			((SpriteRenderer)gameObject.GetComponent(typeof(SpriteRenderer))).sortingOrder = (int)-(transform.position.y-newHeight+InitialY);
		
			prevPos = transform.position;
		}
	}
}
