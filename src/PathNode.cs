/*
 * Grid pathfinding node whose NodeWeight is the Manhattan distance to the destination times 10
 * plus the cost carried down the parent chain. That cost adds 10 per rounded unit for a straight
 * step and 14 for a diagonal. For example, a node at (2,3) with destination (5,7) scores
 * (3+4)×10=70. With a parent at (1,2) of zero cost, the diagonal step adds 1×14, giving 84.
 * CheckDir and SetDir read or set one of eight flags, one for each unit direction; any other
 * vector reads false and sets nothing.
 */
using UnityEngine;

[System.Serializable]
public class PathNode {
	
	public Vector2 Pos;
	
	public bool Checked;
	
	public int NodeWeight;
	public PathNode NodeParent;
	int ParentWeight;
	
	bool CR;
	bool CL;
	bool CU;
	bool CD;
	
	bool CUR;
	bool CUL;
	bool CDR;
	bool CDL;
	
	public PathNode(Vector2 SentPos, Vector2 SentDest, PathNode SentParent){
	
		Pos = SentPos;
		
		Checked = false;
		
		NodeWeight = (int)((Mathf.Abs(SentPos.x - SentDest.x) + Mathf.Abs(SentPos.y - SentDest.y))*10);

		NodeParent = SentParent;
		if (NodeParent != null)
		{
			if (Pos.x - NodeParent.Pos.x == 0 || Pos.y - NodeParent.Pos.y == 0)
				ParentWeight = (int)(NodeParent.ParentWeight + (Mathf.Round(Vector2.Distance(Pos, NodeParent.Pos)) * 10));
			else
				ParentWeight = (int)(NodeParent.ParentWeight + (Mathf.Round(Vector2.Distance(Pos, NodeParent.Pos)) * 14));
				
			NodeWeight += ParentWeight;
		}
		
	}
	
	public virtual bool CheckDir(Vector2 SentDir )
	{
				
		bool CurDir = false;
		if(SentDir == new Vector2(1, 0)) CurDir = CR; else
		if(SentDir == new Vector2(-1, 0)) CurDir = CL; else
		if(SentDir == new Vector2(0, 1)) CurDir = CU; else
		if(SentDir == new Vector2(0, -1)) CurDir = CD; else
		if(SentDir == new Vector2(1, 1)) CurDir = CUR; else
		if(SentDir == new Vector2(-1, 1)) CurDir = CUL; else
		if(SentDir == new Vector2(1, -1)) CurDir = CDR; else
		if(SentDir == new Vector2(-1, -1)) CurDir = CDL;
		
		return CurDir;
	}
	
	public virtual void SetDir(Vector2 SentDir )
	{
		if(SentDir == new Vector2(1, 0)) CR = true; else
		if(SentDir == new Vector2(-1, 0)) CL = true; else
		if(SentDir == new Vector2(0, 1)) CU = true; else
		if(SentDir == new Vector2(0, -1)) CD = true; else
		if(SentDir == new Vector2(1, 1)) CUR = true; else
		if(SentDir == new Vector2(-1, 1)) CUL = true; else
		if(SentDir == new Vector2(1, -1)) CDR = true; else
		if(SentDir == new Vector2(-1, -1)) CDL = true;
	}
}
