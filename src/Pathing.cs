/*
 * Searches a tile grid for a route from Pos to Dest that keeps to tiles MapGen.CheckPath accepts
 * for the given SetType, and stores the route in Path. CreatePath keeps picking the unchecked node
 * with the lowest NodeWeight and asks GetNodeDir for a direction to try from it. It then walks
 * that way until it leaves the map, hits a blocked tile, reaches Dest or finds a blocked tile
 * beside its line, where NewNode records a child node. OpenNodes allows at most one node per tile.
 * Pos and Dest must be set and lie inside the map before CreatePath is called.
 */
using UnityEngine;

[System.Serializable]
public class Pathing{
	/// <summary>
	/// Nodes created in the current search, in creation order; only the first NodeCount entries are
	/// set.
	/// </summary>
	private PathNode[] Nodes;
	/// <summary>
	/// Map-sized grid holding the node placed on each tile, or null; rebuilt by every CreatePath
	/// and read by GetNodeDir to avoid tiles that already hold a node.
	/// </summary>
	private PathNode[,] OpenNodes;
	private int NodeCount;
	private int MaxNodes;
	public Vector2 Pos;
	public Vector2 Dest;
	
	/// <summary>
	/// Result of the last CreatePath: the start node first, the node on Dest last and its parent
	/// chain in between; null when no route was found.
	/// </summary>
	public PathNode[] Path;
	public bool FindPath;
	
	public Pathing(){
		MaxNodes = 10000;
	}
	
	/// <summary>
	/// Each pass of the outer loop adds at most one node, because every NewNode call in the walk
	/// ends the walk.
	/// </summary>
	public virtual bool CreatePath(int SetType){
		Path = null;
		bool Found = false;
		bool Failed = false;
		
		OpenNodes = new PathNode[Arc.MapGen.mapWidth,Arc.MapGen.mapHeight];
		
		Nodes = new PathNode[MaxNodes];
		NodeCount = 0;
		
		// The start node has no parent, which makes GetNodeDir pick its first direction by
		// distance to Dest.
		NewNode(Pos,Dest,null);
		
		Vector2 NodeDir = new Vector2();
		int NodeIndex = 0;
		
		while(!Found && !Failed){
			float LowestWeight = -1;
			// A node already on Dest ends the search; if Pos equals Dest this is the start node
			// and Path gets one node. Otherwise the unchecked node with the lowest weight is
			// chosen, and with <= a later node wins a tie.
			for(int i= 0;i < NodeCount;i++){
				if(Nodes[i].Pos == Dest){
					NodeIndex = i;
					Found = true;
					break;
				}
				if(!Nodes[i].Checked) if(Nodes[i].NodeWeight <= LowestWeight || LowestWeight < 0){
					LowestWeight = Nodes[i].NodeWeight;
					NodeIndex = i;
				}
			}
			
			// With no unchecked node left, every direction is used up. The limit stops five short
			// of MaxNodes, and since a pass adds at most one node, Nodes never overflows.
			if(LowestWeight < 0 || NodeCount >= MaxNodes - 5){
				Failed = true; break;
			}
			
			// GetNodeDir returns either a non-zero step or zero with the node marked Checked, so
			// the walk never runs with a zero step. An unchecked node stays selectable and can be
			// expanded again in another direction.
			NodeDir = GetNodeDir(SetType, Nodes[NodeIndex], Dest);
			
			bool SpaceFound = false;
			int ofSet = 1;
			while(!SpaceFound && !Nodes[NodeIndex].Checked){
				Vector2 CheckPos = new Vector2(Nodes[NodeIndex].Pos.x + NodeDir.x * ofSet, Nodes[NodeIndex].Pos.y + NodeDir.y * ofSet);
				
				// Leaving the map or meeting a blocked tile ends the walk without a new node, so
				// that direction is a dead end.
				if(!Arc.MapGen.ValidPos(CheckPos)){
					SpaceFound = true; break;
				}
				if(CheckPos == Dest){
					NewNode(CheckPos, Dest, Nodes[NodeIndex]);
					// The path is built back from the node just placed on Dest.
					NodeIndex = NodeCount - 1;
					SpaceFound = true;
					Found = true;
					break;
				}
				if(!Arc.MapGen.CheckPath(SetType, (int) CheckPos.x, (int) CheckPos.y)){
					SpaceFound = true; break;
				}
				
				// Straight step: a blocked tile, or Dest, on either side of the walked tile puts a
				// node on the walked tile. For NodeDir (1, 0) the side tiles are (x, y + 1) and
				// (x, y - 1).
				if(NodeDir.x == 0 || NodeDir.y == 0){
					
					
					Vector2 CheckPos_01 = new Vector2(CheckPos.x + NodeDir.y, CheckPos.y + NodeDir.x);
					if(Arc.MapGen.ValidPos(CheckPos_01)) if(!Arc.MapGen.CheckPath(SetType, (int) CheckPos_01.x, (int) CheckPos_01.y) || CheckPos_01 == Dest)if(!SpaceFound){
						// NewNode does nothing if the tile already holds a node, but the walk
						// still ends here.
						NewNode(CheckPos, Dest, Nodes[NodeIndex]);
						SpaceFound = true;
						break;
					}
					Vector2 CheckPos_02 = new Vector2(CheckPos.x - NodeDir.y, CheckPos.y - NodeDir.x);
					if(Arc.MapGen.ValidPos(CheckPos_02)) if(!Arc.MapGen.CheckPath(SetType, (int) CheckPos_02.x, (int) CheckPos_02.y) || CheckPos_02 == Dest )if(!SpaceFound){
						NewNode(CheckPos, Dest, Nodes[NodeIndex]);
						SpaceFound = true;
						break;
					}
						
				}else{
					
					// Diagonal step: scan from the walked tile along the x part of NodeDir, then
					// along the y part. A scan stops at the map edge or a blocked tile. If it
					// reaches Dest, or finds a blocked tile beside a scanned tile, the node goes
					// on the walked diagonal tile, not on the scanned one.
					int ofSet_01 = 1;
					Vector2 CheckPos_01 = CheckPos;
					bool SubSpaceFound_01 = false;
					while(!SubSpaceFound_01 && !SpaceFound){
					
					CheckPos_01 = CheckPos + new Vector2(NodeDir.x * ofSet_01, 0);
					
					if(!Arc.MapGen.ValidPos(CheckPos_01)){
						SubSpaceFound_01 = true; break;
					}
					if(CheckPos_01 == Dest){
						NewNode(CheckPos, Dest, Nodes[NodeIndex]);
						SubSpaceFound_01 = true;
						SpaceFound = true;
						break;
					}
					if(!Arc.MapGen.CheckPath(SetType, (int) CheckPos_01.x, (int) CheckPos_01.y)){
						SubSpaceFound_01 = true; break;
					}
					
					// The horizontal scan tests the tiles above and below each scanned tile.
					if(Arc.MapGen.ValidPos(new Vector2(CheckPos_01.x, CheckPos_01.y + 1))) if(!Arc.MapGen.CheckPath(SetType, (int) CheckPos_01.x, (int) CheckPos_01.y + 1) || new Vector2(CheckPos_01.x, CheckPos_01.y + 1) == Dest)if(!SubSpaceFound_01){
						NewNode(CheckPos, Dest, Nodes[NodeIndex]);
						SubSpaceFound_01 = true;
						SpaceFound = true;
						break;
					}
						
					if(Arc.MapGen.ValidPos(new Vector2(CheckPos_01.x, CheckPos_01.y - 1))) if(!Arc.MapGen.CheckPath(SetType, (int) CheckPos_01.x, (int) CheckPos_01.y - 1) || new Vector2(CheckPos_01.x, CheckPos_01.y - 1) == Dest)if(!SubSpaceFound_01){
						NewNode(CheckPos, Dest, Nodes[NodeIndex]);
						SubSpaceFound_01 = true;
						SpaceFound = true;
						break;
					}
					
					ofSet_01++;
					
					}
					
					// The vertical scan runs only if the horizontal one placed no node, and tests
					// the tiles to the right and left.
					int ofSet_02 = 1;
					Vector2 CheckPos_02 = CheckPos;
					bool SubSpaceFound_02 = false;
					while(!SubSpaceFound_02 && !SpaceFound){
					
					CheckPos_02 = CheckPos + new Vector2(0, NodeDir.y * ofSet_02);
					
					if(!Arc.MapGen.ValidPos(CheckPos_02)){
						SubSpaceFound_02 = true; break;
					}
					if(CheckPos_02 == Dest){
						NewNode(CheckPos, Dest, Nodes[NodeIndex]);
						SubSpaceFound_02 = true;
						SpaceFound = true;
						break;
					}
					if(!Arc.MapGen.CheckPath(SetType, (int) CheckPos_02.x, (int) CheckPos_02.y)){
						SubSpaceFound_02 = true; break;
					}
					
					if(Arc.MapGen.ValidPos(new Vector2(CheckPos_02.x + 1, CheckPos_02.y))) if(!Arc.MapGen.CheckPath(SetType, (int) CheckPos_02.x + 1, (int) CheckPos_02.y) || new Vector2(CheckPos_02.x + 1, CheckPos_02.y) == Dest)if(!SubSpaceFound_02){
						NewNode(CheckPos, Dest, Nodes[NodeIndex]);
						SubSpaceFound_02 = true;
						SpaceFound = true;
						break;
					}
					
					if(Arc.MapGen.ValidPos(new Vector2(CheckPos_02.x - 1, CheckPos_02.y))) if(!Arc.MapGen.CheckPath(SetType, (int) CheckPos_02.x - 1, (int) CheckPos_02.y) || new Vector2(CheckPos_02.x - 1, CheckPos_02.y) == Dest)if(!SubSpaceFound_02){
						NewNode(CheckPos, Dest, Nodes[NodeIndex]);
						SubSpaceFound_02 = true;
						SpaceFound = true;
						break;
					}
						
					
					ofSet_02++;
					
					}
					
					// A blocked tile behind the walked tile in x or in y also gets a node; walking
					// (1, 1) onto (5, 5) tests (4, 5) and (5, 4). The !SpaceFound guards skip this
					// once a scan has placed a node.
					if(Arc.MapGen.ValidPos(new Vector2(CheckPos.x - NodeDir.x, CheckPos.y)))if(!Arc.MapGen.CheckPath(SetType, (int)(CheckPos.x - NodeDir.x), (int)CheckPos.y) || new Vector2(CheckPos.x - NodeDir.x, CheckPos.y) == Dest)if(!SpaceFound){
						NewNode(CheckPos, Dest, Nodes[NodeIndex]);
						SpaceFound = true;
						break;
					}
					
					if(Arc.MapGen.ValidPos(new Vector2(CheckPos.x, CheckPos.y - NodeDir.y)))if(!Arc.MapGen.CheckPath(SetType, (int) CheckPos.x, (int)(CheckPos.y - NodeDir.y)) || new Vector2(CheckPos.x, CheckPos.y - NodeDir.y) == Dest)if(!SpaceFound){
						NewNode(CheckPos, Dest, Nodes[NodeIndex]);
						SpaceFound = true;
						break;
					}
					
				}
				
				ofSet++;
				
			}
			
		}
		
		// Follows NodeParent from the node on Dest back to the start, filling ReversePath from its
		// last slot downward. Start, A, Dest fill slots 9999, 9998 and 9997, which leaves
		// ReverseCount at 9997 and gives a Path of 10000 - 9997 = 3 nodes in start-to-Dest order.
		if(Found){
			PathNode[] ReversePath = new PathNode[MaxNodes];
			int ReverseCount = ReversePath.Length - 1;
			ReversePath[ReverseCount] = Nodes[NodeIndex];
			
			while(ReversePath[ReverseCount].NodeParent != null){
	            ReversePath[ReverseCount - 1] = ReversePath[ReverseCount].NodeParent;
	            ReverseCount--;
	        }
			
			Path = new PathNode[MaxNodes - ReverseCount];
			for(int i = 0; i < MaxNodes - ReverseCount; i++){
				Path[i] = ReversePath[ReverseCount + i];
			}
			
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Adds a node unless the tile already holds one, so duplicates are dropped. SentPos must lie
	/// inside the map, since it indexes OpenNodes.
	/// </summary>
	public virtual void NewNode(Vector2 SentPos,Vector2 SentDest,PathNode SentParent){
		if(OpenNodes[(int)SentPos.x, (int)SentPos.y] == null){
			Nodes[NodeCount++] = new PathNode(SentPos,SentDest,SentParent);
			OpenNodes[(int)SentPos.x, (int)SentPos.y] = Nodes[NodeCount - 1];
		}
	}
	
	/// <summary>
	/// Chooses the next direction to try from SentNode. A candidate is skipped when
	/// SentNode.CheckDir returns true for it, and a considered candidate is passed to SetDir
	/// whether or not it is chosen. If none is chosen, the node is marked Checked and zero is
	/// returned.
	/// </summary>
	public virtual Vector2 GetNodeDir(int SetType, PathNode SentNode,Vector2 SentDest){
		Vector2 NodeDir = new Vector2(0,0);
		
		if(SentNode.NodeParent != null){
			bool ChosenDir = false;
			if((SentNode.Pos.x - SentNode.NodeParent.Pos.x) == 0 || (SentNode.Pos.y - SentNode.NodeParent.Pos.y) == 0){
				
				if(!ChosenDir) if(!SentNode.CheckDir((SentNode.Pos - SentNode.NodeParent.Pos).normalized)){
					NodeDir = (SentNode.Pos - SentNode.NodeParent.Pos).normalized;
					SentNode.SetDir(NodeDir);
					ChosenDir = true;
				}
				
				// Moving along x: a forward diagonal is chosen only when the tile directly above
				// (or below) the node is blocked and the diagonal tile is on the map and holds no
				// node. Arriving at (5, 3) from (2, 3) with (5, 4) blocked gives (1, 1).
				if((SentNode.Pos.y - SentNode.NodeParent.Pos.y) == 0){ 
					
					if(!ChosenDir) if(!SentNode.CheckDir(new Vector2((SentNode.Pos - SentNode.NodeParent.Pos).normalized.x, 1))){
						if(Arc.MapGen.ValidPos(new Vector2(SentNode.Pos.x, SentNode.Pos.y + 1))) if(Arc.MapGen.ValidPos(SentNode.Pos + new Vector2((SentNode.Pos - SentNode.NodeParent.Pos).normalized.x, 1)))if(OpenNodes[(int)(SentNode.Pos.x + (SentNode.Pos - SentNode.NodeParent.Pos).normalized.x),(int)SentNode.Pos.y + 1] == null) if(!Arc.MapGen.CheckPath(SetType, (int) SentNode.Pos.x, (int) SentNode.Pos.y + 1)){
							NodeDir = new Vector2((SentNode.Pos - SentNode.NodeParent.Pos).normalized.x, 1);
							ChosenDir = true;
						}
						SentNode.SetDir(new Vector2((SentNode.Pos - SentNode.NodeParent.Pos).normalized.x, 1));
					}
					
					if(!ChosenDir) if(!SentNode.CheckDir(new Vector2((SentNode.Pos - SentNode.NodeParent.Pos).normalized.x,-1))){
						if(Arc.MapGen.ValidPos(new Vector2(SentNode.Pos.x, SentNode.Pos.y - 1))) if(Arc.MapGen.ValidPos(SentNode.Pos + new Vector2((SentNode.Pos - SentNode.NodeParent.Pos).normalized.x, -1)))if(OpenNodes[(int)(SentNode.Pos.x + (SentNode.Pos - SentNode.NodeParent.Pos).normalized.x),(int)SentNode.Pos.y - 1] == null)if(!Arc.MapGen.CheckPath(SetType, (int) SentNode.Pos.x, (int) SentNode.Pos.y - 1)){
							NodeDir = new Vector2((SentNode.Pos - SentNode.NodeParent.Pos).normalized.x, -1);
							ChosenDir = true;
						}
						SentNode.SetDir(new Vector2((SentNode.Pos - SentNode.NodeParent.Pos).normalized.x, -1));
					}
					
					if(!ChosenDir)SentNode.Checked = true;
					
					
				}else{
					
					// Moving along y: the same test, using the tiles to the right and left of the
					// node.
					if(!ChosenDir) if(!SentNode.CheckDir(new Vector2(1, (SentNode.Pos - SentNode.NodeParent.Pos).normalized.y))){
						if(Arc.MapGen.ValidPos(new Vector2(SentNode.Pos.x + 1, SentNode.Pos.y))) if(Arc.MapGen.ValidPos(SentNode.Pos + new Vector2(1, (SentNode.Pos - SentNode.NodeParent.Pos).normalized.y)))if(OpenNodes[(int)SentNode.Pos.x + 1,(int)(SentNode.Pos.y + (SentNode.Pos - SentNode.NodeParent.Pos).normalized.y)] == null)if(!Arc.MapGen.CheckPath(SetType, (int) SentNode.Pos.x + 1,(int) SentNode.Pos.y)){
							NodeDir = new Vector2(1, (SentNode.Pos - SentNode.NodeParent.Pos).normalized.y);
							ChosenDir = true;
						}
						SentNode.SetDir(new Vector2(1, (SentNode.Pos - SentNode.NodeParent.Pos).normalized.y));
					}
					
					if(!ChosenDir) if(!SentNode.CheckDir(new Vector2(-1, (SentNode.Pos - SentNode.NodeParent.Pos).normalized.y))){
						if(Arc.MapGen.ValidPos(new Vector2(SentNode.Pos.x - 1, SentNode.Pos.y))) if(Arc.MapGen.ValidPos(new Vector2(SentNode.Pos.x - 1, (SentNode.Pos.y + (SentNode.Pos - SentNode.NodeParent.Pos).normalized.y))))if(OpenNodes[(int)SentNode.Pos.x - 1,(int)(SentNode.Pos.y + (SentNode.Pos - SentNode.NodeParent.Pos).normalized.y)] == null)if(!Arc.MapGen.CheckPath(SetType, (int) SentNode.Pos.x - 1, (int) SentNode.Pos.y)){
							NodeDir = new Vector2(-1, (SentNode.Pos - SentNode.NodeParent.Pos).normalized.y);
							ChosenDir = true;
						}
						SentNode.SetDir(new Vector2(-1, (SentNode.Pos - SentNode.NodeParent.Pos).normalized.y));
					}
					
					if(!ChosenDir)SentNode.Checked = true;
					
				}
				
			}else{
				
				// Diagonal step from the parent. Mathf.Round turns the normalized offset back into
				// a unit step: (3, -3) becomes about (0.71, -0.71) and rounds to (1, -1).
				// Candidates are tried in order: x part, y part, full diagonal, then the two
				// diagonals that bend back.
				if(!ChosenDir) if(!SentNode.CheckDir(new Vector2(Mathf.Round((SentNode.Pos - SentNode.NodeParent.Pos).normalized.x),0))){
					NodeDir = new Vector2(Mathf.Round((SentNode.Pos - SentNode.NodeParent.Pos).normalized.x),0);
					SentNode.SetDir(NodeDir);
					ChosenDir = true;
				}
				
				if(!ChosenDir) if(!SentNode.CheckDir(new Vector2(0, Mathf.Round((SentNode.Pos - SentNode.NodeParent.Pos).normalized.y)))){
					NodeDir = new Vector2(0, Mathf.Round((SentNode.Pos - SentNode.NodeParent.Pos).normalized.y));
					SentNode.SetDir(NodeDir);
					ChosenDir = true;
				}
				
				if(!ChosenDir) if(!SentNode.CheckDir(new Vector2(Mathf.Round((SentNode.Pos - SentNode.NodeParent.Pos).normalized.x), Mathf.Round((SentNode.Pos - SentNode.NodeParent.Pos).normalized.y)))){
					NodeDir = new Vector2(Mathf.Round((SentNode.Pos - SentNode.NodeParent.Pos).normalized.x), Mathf.Round((SentNode.Pos - SentNode.NodeParent.Pos).normalized.y));
					SentNode.SetDir(NodeDir);
					ChosenDir = true;
				}
				
				// Taken only when the tile beside the node on the reversed x side is blocked and
				// the target tile holds no node.
				if(!ChosenDir) if(!SentNode.CheckDir(new Vector2(Mathf.Round(-(SentNode.Pos - SentNode.NodeParent.Pos).normalized.x), Mathf.Round((SentNode.Pos - SentNode.NodeParent.Pos).normalized.y)))){
					if(Arc.MapGen.ValidPos(new Vector2(SentNode.Pos.x + Mathf.Round(-(SentNode.Pos - SentNode.NodeParent.Pos).normalized.x), SentNode.Pos.y))) if(Arc.MapGen.ValidPos(new Vector2(SentNode.Pos.x + Mathf.Round(-(SentNode.Pos - SentNode.NodeParent.Pos).normalized.x), SentNode.Pos.y + Mathf.Round((SentNode.Pos - SentNode.NodeParent.Pos).normalized.y))))if(OpenNodes[(int)SentNode.Pos.x + (int)Mathf.Round(-(SentNode.Pos - SentNode.NodeParent.Pos).normalized.x),(int)SentNode.Pos.y + (int)Mathf.Round((SentNode.Pos - SentNode.NodeParent.Pos).normalized.y)] == null) if(!Arc.MapGen.CheckPath(SetType, (int) SentNode.Pos.x + (int)Mathf.Round(-(SentNode.Pos - SentNode.NodeParent.Pos).normalized.x), (int) SentNode.Pos.y)){
						NodeDir = new Vector2(Mathf.Round(-(SentNode.Pos - SentNode.NodeParent.Pos).normalized.x), Mathf.Round((SentNode.Pos - SentNode.NodeParent.Pos).normalized.y));
						ChosenDir = true;
					}
					SentNode.SetDir(new Vector2(Mathf.Round(-(SentNode.Pos - SentNode.NodeParent.Pos).normalized.x), Mathf.Round((SentNode.Pos - SentNode.NodeParent.Pos).normalized.y)));
				}
				
				if(!ChosenDir) if(!SentNode.CheckDir(new Vector2(Mathf.Round((SentNode.Pos - SentNode.NodeParent.Pos).normalized.x), Mathf.Round(-(SentNode.Pos - SentNode.NodeParent.Pos).normalized.y)))){
					if(Arc.MapGen.ValidPos(new Vector2(SentNode.Pos.x + 0, SentNode.Pos.y + Mathf.Round(-(SentNode.Pos - SentNode.NodeParent.Pos).normalized.y)))) if(Arc.MapGen.ValidPos(new Vector2(SentNode.Pos.x + Mathf.Round((SentNode.Pos - SentNode.NodeParent.Pos).normalized.x), SentNode.Pos.y + Mathf.Round(-(SentNode.Pos - SentNode.NodeParent.Pos).normalized.y)))) if(OpenNodes[(int)SentNode.Pos.x + (int)Mathf.Round((SentNode.Pos - SentNode.NodeParent.Pos).normalized.x),(int)SentNode.Pos.y + (int)Mathf.Round(-(SentNode.Pos - SentNode.NodeParent.Pos).normalized.y)] == null)if(!Arc.MapGen.CheckPath(SetType, (int) SentNode.Pos.x, (int) SentNode.Pos.y + (int)Mathf.Round(-(SentNode.Pos - SentNode.NodeParent.Pos).normalized.y))){
						NodeDir = new Vector2(Mathf.Round((SentNode.Pos - SentNode.NodeParent.Pos).normalized.x), Mathf.Round(-(SentNode.Pos - SentNode.NodeParent.Pos).normalized.y));
						ChosenDir = true;
					}
					SentNode.SetDir(new Vector2(Mathf.Round((SentNode.Pos - SentNode.NodeParent.Pos).normalized.x), Mathf.Round(-(SentNode.Pos - SentNode.NodeParent.Pos).normalized.y)));
				}
				
				if(!ChosenDir)SentNode.Checked = true;
				
			}
			
			
		}else{
			
			// Start node: of the eight neighbours that are on the map, walkable, free of nodes and
			// not reported by CheckDir, pick the one nearest SentDest. Rows run from y = -1, and
			// the strict < keeps the first of equal distances.
			float LowestWeight = -1;
			for(int y = -1; y < 2; y++){
				
				for(int x = -1; x < 2; x++){
					
					if(x != 0 || y != 0){
					
						Vector2 CheckPos = SentNode.Pos + new Vector2(x, y);
						
						if(Arc.MapGen.ValidPos(CheckPos)) if(OpenNodes[(int)CheckPos.x,(int)CheckPos.y] == null) if(Arc.MapGen.CheckPath(SetType, (int) CheckPos.x, (int) CheckPos.y)) if(Vector2.Distance(CheckPos, SentDest) < LowestWeight || LowestWeight < 0) if(!SentNode.CheckDir(new Vector2(x, y))){
							LowestWeight = Vector2.Distance(CheckPos, SentDest);
							NodeDir = new Vector2(x, y);
						}
						
					}
					
				}
				
			}
			
			if(LowestWeight < 0)
				SentNode.Checked = true;
			else
				SentNode.SetDir(NodeDir);
		}
		
		return NodeDir;
	}
}
