/*
 * Generates a tile map from seeded Perlin noise and holds the grids other systems query. NewMap
 * tears down any previous map through DestroyMap, then runs CreateHeight, CreateMesh, CreateUVs
 * and CreateVegetation in that order, each reading what the previous step left: Heights and
 * Tileset, then the Terra chunk objects. Outside the main menu it also initialises the command
 * systems, adds crypts and the starting keep unless loading, and then starts fog and minimap.
 * ValidPos, CheckPath, CheckTileset and CheckTroopset answer placement queries, and UpdateTileset
 * writes into Tileset and then hands on to UpdateTroopset.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

[System.Serializable]
public class MapGen : MonoBehaviour
{
    public int mapSeed;
    public bool customSeed;
    public int mapWidth = 256;
    public int mapHeight = 256;
    public int chunkSize = 64;

    /// <summary>
    /// One terrain object per chunk, indexed xC + yC times chunks per row; CreateUVs,
    /// CreateVegetation and DestroyMap all rely on that index.
    /// </summary>
    GameObject[] Terra;
    /// <summary>
    /// Rounded levels that index Arc.AtlasCommand.terraCoords; 0 and 1 become Water, higher levels
    /// Open.
    /// </summary>
    public int[,] Heights;
    public int[,] Tileset;
    public int[,] Troopset;
    public FKObj[] Trees;
    public int TreeCount;
    int MaxTrees = 10000;
    public FKObj[] Rocks;
    public int RockCount;
    int MaxRocks = 10000;
    GameObject MapParent;
    /// <summary>
    /// Entries 0 to 2 are the summed octaves; entry 3, with entry 0 again, only roughens the
    /// highest ground. Amplitudes 0.1 + 0.5 + 2.5 give a raw sum of about 0 to 3.1.
    /// </summary>
    float[] Frequencies = { 1.5f, 0.1f, 0.01f, 0.05f };
    float[] Amplitudes = { 0.1f, 0.5f, 2.5f, 0.65f };
    /// <summary>
    /// Thresholds on the scaled height: below 1.1 becomes 0, 1.1 to 1.8 is kept and rounded later,
    /// up to 3.3 becomes 3, above that about 4.
    /// </summary>
    float[] Levels = { 1.1f, 1.8f, 3.3f };
    /// <summary>
    /// Added along with a further -0.25, so the raw sum is shifted down by 0.5 in all.
    /// </summary>
    float LandCoverage = -0.25f;

    // Commands
    public virtual void DestroyMap()
    {
        // Reset all the buildings.
        if (MapParent)
        {
            // Guarded by MapParent, so the first NewMap, with nothing built yet, skips all
            // teardown. The other systems are reset while the map they sit on still exists.
            Arc.BuildCommand.Reset();       // Reset buildings
            Arc.EnemyBuildCommand.Reset();  // Reset enemy buildings
            Arc.CitizenCommand.Reset();     // Reset citizens
            Arc.TroopCommand.Reset();       // Reset troops
            Arc.EnemyCommand.Reset();       // Reset enemies
            Arc.FogMap.Reset();             // Reset the fog of war
            Arc.MiniMap.Reset();            // Reset Minimaps
            Arc.DataCommand.Reset();        // Reset tutorials that we've done
            Arc.GameCommand.Reset();        // Reset Pause

            // Vegetation
            Trees = null;
            // Counts are zeroed here, not in CreateVegetation, which appends from the current
            // counts; NewMap depends on calling this first.
            TreeCount = 0;
            Rocks = null;
            RockCount = 0;

            // Each chunk's own mesh and material copy are destroyed with it.
            for (int i = 0; i < Terra.Length; ++i) { Destroy((Terra[ i ].GetComponent(typeof(MeshFilter)) as MeshFilter).mesh); Destroy(((MeshRenderer)Terra[ i ].GetComponent(typeof(MeshRenderer))).material); }
            // This also removes the Terra chunks parented in NewMap and the tree and rock parents
            // under them.
            Destroy(MapParent);
        }
    }


    /// <summary>
    /// Order matters: meshes need chunk objects before CreateUVs reads Heights into them, and
    /// vegetation parents itself under Terra and reads Heights and Tileset. On the main menu only
    /// terrain and vegetation are made.
    /// </summary>
    public virtual void NewMap()
    {
        DestroyMap();

        MapParent = new GameObject("MapParent");
        CreateHeight();
        CreateMesh();
        CreateUVs();
        CreateVegetation();

        if (Arc.GameCommand.CurrentState != GameState.MainMenu)
        {
            Arc.BuildCommand.Init();       // Reset buildings
            Arc.EnemyBuildCommand.Init();  // Reset enemy buildings
            Arc.CitizenCommand.Init();     // Reset citizens
            Arc.TroopCommand.Init();       // Reset troops
            Arc.EnemyCommand.Init();       // Reset enemies

            // With DataCommand.Loading set, no crypts and no starting keep are created here.
            if (!Arc.DataCommand.Loading)
            {
                CreateEnemy();

                // Start by adding a keep
                Arc.BuildCommand.Add("Keep", "Keep", new int[] { 0, 0, 0, 0 });
            }
        }

        for (int i = 0; i < Terra.Length; ++i) Terra[ i ].transform.parent = MapParent.transform;

        if (Arc.GameCommand.CurrentState != GameState.MainMenu)
        {
            // FogMap.Init comes after the keep is added, so its first visibility pass can already
            // find it in BuildCommand.Buildings.
            Arc.FogMap.Init();             // Reset the fog of war
            Arc.MiniMap.Init();            // Reset Minimaps
        }
    }

    public virtual void CreateHeight()
    {
        // customSeed keeps the current mapSeed; otherwise a nonzero ScenarioSeed is used, and with
        // none the seed is TickCount cut down by integer division. Example: TickCount 1234567
        // gives 1234567 / 100000 = 12, minus 1200000, so seed 34567.
        if (!customSeed && Arc.ScenarioStructure.ScenarioSeed == 0) mapSeed = (int)(System.Environment.TickCount - Mathf.Round(System.Environment.TickCount / 100000) * 100000);
        else if (!customSeed) mapSeed = Arc.ScenarioStructure.ScenarioSeed;

        // Seeding Unity's Random makes PerlinOffset, and with it the whole height field, repeat
        // for the same seed.
        Random.seed = mapSeed;
        Vector2 PerlinOffset = new Vector2(Random.Range(-99999, 99999), Random.Range(-99999, 99999));

        Heights = new int[mapWidth, mapHeight];
        Tileset = new int[mapWidth, mapHeight];
        Troopset = new int[mapWidth, mapHeight];

        for (int y = 0; y < mapHeight; ++y)
        {
            for (int x = 0; x < mapWidth; ++x)
            {
                // Calculate Height based on Perlin Noise where Each Value in the array is a number between 0 and 5
                // Perlin as Alpha (difference between float point height in the texture!)
                float Height = 0;

                // // Layering Perlin Noise
                // "Octaves"
                Height += Mathf.PerlinNoise((x + PerlinOffset[ 0 ]) * Frequencies[ 0 ], (y + PerlinOffset[ 1 ]) * Frequencies[ 0 ]) * Amplitudes[ 0 ];
                Height += Mathf.PerlinNoise((x + PerlinOffset[ 0 ]) * Frequencies[ 1 ], (y + PerlinOffset[ 1 ]) * Frequencies[ 1 ]) * Amplitudes[ 1 ];
                Height += Mathf.PerlinNoise((x + PerlinOffset[ 0 ]) * Frequencies[ 2 ], (y + PerlinOffset[ 1 ]) * Frequencies[ 2 ]) * Amplitudes[ 2 ];
                Height += LandCoverage - 0.25f;

                // Because the texture will range from 0 to (2 - 1) in a sample and perlin noise layering ranges from 0 to 3.25
                Height *= Arc.AtlasCommand.terraCoords.Length -1;

                // Height Levels
                if (Height < Levels[ 0 ]) Height = 0.0f;
                else if (Height > Levels[ 1 ] && Height <= Levels[ 2 ]) Height = 3.0f;
                else if (Height > Levels[ 2 ])
                {
                    // The highest ground starts at 4 and loses up to 0.65 + 0.1 of noise, so after
                    // rounding it lands on 3 or 4, leaving height-3 patches inside the rocky area.
                    Height = 4.0f;

                    // Adding Mountain Stone Tile
                    Height -= Mathf.PerlinNoise((x + PerlinOffset[ 0 ]) * Frequencies[ 3 ], (y + PerlinOffset[ 1 ]) * Frequencies[ 3 ]) * Amplitudes[ 3 ];
                    Height -= Mathf.PerlinNoise((x + PerlinOffset[ 0 ]) * Frequencies[ 0 ], (y + PerlinOffset[ 1 ]) * Frequencies[ 0 ]) * Amplitudes[ 0 ];
                }

                // Clamping to the last terraCoords index keeps CreateUVs inside the atlas.
                // Mathf.Round sends halves to the even number, so 2.5 gives 2 and 3.5 gives 4.
                // Example: a scaled 1.5 passes the level checks unchanged and rounds to 2, an Open
                // tile.
                Heights[ x, y ] = System.Convert.ToInt32(Mathf.Round(Mathf.Clamp(Height, 0.0f, Arc.AtlasCommand.terraCoords.Length-1)));

                // Clear up pathing to be all even in terra set first, troop set second.
                if (Heights[ x, y ] <= 1)
                {
                    Tileset[ x, y ] = (int)TerraSetType.Water;
                    Troopset[ x, y ] = (int)TroopSetType.Water;
                }
                else
                {
                    Tileset[ x, y ] = (int)TerraSetType.Open;
                    Troopset[ x, y ] = (int)TroopSetType.Open;
                }
            }
        }
    }

    /// <summary>
    /// Same chunk layout as the fog overlay: one object per chunk with its own mesh and its own
    /// copy of the map material, and four unshared vertices per tile so each tile can show its own
    /// atlas cell.
    /// </summary>
    public virtual void CreateMesh()
    {
        Terra = new GameObject[ (mapWidth / chunkSize) * (mapHeight / chunkSize) ];
        // Chunks
        for (int yC = 0; yC < mapHeight / chunkSize; ++yC)
        {
            for (int xC = 0; xC < mapWidth / chunkSize; ++xC)
            {
                int xS = xC * chunkSize, yS = yC * chunkSize;
                // MakeMap
                GameObject NewMesh = new GameObject("Terra" + (xC + 1 + (yC * (mapWidth / chunkSize))));
                NewMesh.AddComponent(typeof(MeshFilter));
                Mesh NewMeshFilter = (NewMesh.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
                MeshRenderer NewMeshRend = (MeshRenderer)NewMesh.AddComponent(typeof(MeshRenderer));
                NewMeshRend.reflectionProbeUsage = ReflectionProbeUsage.Off;
                NewMeshRend.shadowCastingMode = ShadowCastingMode.Off;
                NewMeshRend.receiveShadows = false;
                NewMeshRend.useLightProbes = false;
                NewMeshRend.material = Instantiate((Material)Resources.Load("Materials/MapMat", typeof(Material)));
                NewMeshRend.material.SetTexture("_MainTex", Arc.AtlasCommand.TerraAtlas());

                // A 64 by 64 chunk needs 16384 vertices; the default 16-bit index format addresses
                // 65535, so chunkSize must stay at or below 127.
                Vector3[] NewVerts = new Vector3[chunkSize * chunkSize * 4];
                int[] NewTris = new int[chunkSize * chunkSize * 6];

                int NewVert = 0; int NewTri = 0;
                for (int y = yS; y < yS + chunkSize; ++y)
                {
                    for (int x = xS; x < xS + chunkSize; ++x)
                    {
                        NewVerts[ NewVert ] = new Vector3(x, y, 0);
                        NewVerts[ NewVert + 1 ] = new Vector3(x + 1, y, 0);
                        NewVerts[ NewVert + 2 ] = new Vector3(x, y + 1, 0);
                        NewVerts[ NewVert + 3 ] = new Vector3(x + 1, y + 1, 0);

                        NewTris[ NewTri ] = 0 + NewVert;
                        NewTris[ NewTri + 1 ] = 2 + NewVert;
                        NewTris[ NewTri + 2 ] = 1 + NewVert;
                        NewTris[ NewTri + 3 ] = 2 + NewVert;
                        NewTris[ NewTri + 4 ] = 3 + NewVert;
                        NewTris[ NewTri + 5 ] = 1 + NewVert;

                        NewVert += 4;
                        NewTri += 6;
                    }
                }

                NewMeshFilter.vertices = NewVerts;
                NewMeshFilter.triangles = NewTris;
                NewMeshFilter.RecalculateBounds();

                Terra[ xC + yC * (mapWidth/chunkSize) ] = NewMesh;
            }
        }
    }

    /// <summary>
    /// Needs CreateHeight and CreateMesh to have run, and writes four UVs per tile in the vertex
    /// order (x, y), (x+1, y), (x, y+1), (x+1, y+1).
    /// </summary>
    public virtual void CreateUVs()
    {
        // Chunks
        for (int yC = 0; yC < mapHeight / chunkSize; ++yC)
        {
            for (int xC = 0; xC < mapWidth / chunkSize; ++xC)
            {
                int xS = xC * chunkSize, yS = yC * chunkSize;
                Mesh NewMesh = (Terra[ xC + yC * (mapWidth/chunkSize)].GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
                Vector2[] NewUVs = new Vector2[ chunkSize * chunkSize * 4 ];

                int NewUV = 0;
                for (int y = yS; y < yS + chunkSize; ++y)
                {
                    for (int x = xS; x < xS + chunkSize; ++x)
                    {
                        // Heights of everything.
                        Vector4 UV = Arc.AtlasCommand.terraCoords[ Heights[ x, y ] ];
                        // Corners are inset by uvPixelSize so each tile samples inside its own
                        // atlas cell.
                        NewUVs[ NewUV ] = new Vector2(UV.x + Arc.AtlasCommand.uvPixelSize, UV.y + Arc.AtlasCommand.uvPixelSize);
                        NewUVs[ NewUV + 1 ] = new Vector2(UV.z - Arc.AtlasCommand.uvPixelSize, UV.y + Arc.AtlasCommand.uvPixelSize);
                        NewUVs[ NewUV + 2 ] = new Vector2(UV.x + Arc.AtlasCommand.uvPixelSize, UV.w - Arc.AtlasCommand.uvPixelSize);
                        NewUVs[ NewUV + 3 ] = new Vector2(UV.z - Arc.AtlasCommand.uvPixelSize, UV.w - Arc.AtlasCommand.uvPixelSize);
                        NewUV += 4;
                    }
                }

                NewMesh.uv = NewUVs;
            }
        }
    }

    /// <summary>
    /// Runs a tree pass over every chunk, then a rock pass, giving every chunk its own TreeParent
    /// or RockParent under its Terra object even when nothing lands there. Both go only on Open
    /// tiles of height 3, and since the cheap checks come first in each condition, Random.Range is
    /// drawn only for qualifying tiles.
    /// </summary>
    public virtual void CreateVegetation()
    {
        Trees = new FKObj[MaxTrees];
        Rocks = new FKObj[MaxRocks];
        for (int Type = 0; Type < 2; ++Type) // 0 == Tree, 1 == Rock
        {
            for (int yC = 0; yC < mapHeight / chunkSize; ++yC)
            {
                for (int xC = 0; xC < mapWidth / chunkSize; ++xC)
                {
                    int xS = xC * chunkSize, yS = yC * chunkSize;
                    GameObject ChunkObj = Terra[ xC + yC * (mapWidth/chunkSize) ];
                    GameObject Parent = new GameObject();
                    Parent.transform.parent = ChunkObj.transform;
                    Parent.layer = (int)FKLayers.Terrain;
                    if (Type == 0) Parent.name = "TreeParent"; else Parent.name = "RockParent"; 
                    for (int y = yS; y < yS + chunkSize; ++y)
                    {
                        for (int x = xS; x < xS + chunkSize; ++x)
                        {
                            FKObj Obj;
                            // Random.Range(0, 20) returns 0 to 19, so a qualifying tile gets a
                            // tree 1 time in 20; rocks use 1 in 50.
                            if (TreeCount < MaxTrees && Type == 0 && Heights[ x, y ] == 3 && Tileset[ x, y ] == 0 && Random.Range(0, 20) == 0)
                            {
                                Obj = new FKObj("Tree");
                                Obj.SetInitPos(x, y);
                                Obj.SetParent(Parent.transform);
                                Trees[ TreeCount++ ] = Obj;
                            }

                            if (RockCount < MaxRocks && Type == 1 && Heights[ x, y ] == 3 && Tileset[ x, y ] == 0 && Random.Range(0, 50) == 0)
                            {
                                // Rocks skip the bottom row and tiles with a Wall one or two
                                // below; the y tests keep y - 1 and y - 2 inside the array. In
                                // NewMap's order Tileset holds only Water and Open here, so the
                                // Wall tests reject nothing then.
                                if (y < 1 || Tileset[ x, y - 1 ] == (int)TerraSetType.Wall) continue;

                                bool Found = true;
                                if (y >= 2) if (Tileset[ x, y - 2 ] == (int)TerraSetType.Wall) Found = false;

                                if (Found == true)
                                {
                                    Obj = new FKObj("Rock");
                                    Obj.SetInitPos(x, y);
                                    Obj.SetParent(Parent.transform);
                                    Rocks[ RockCount++ ] = Obj;
                                }
                            }
                        }
                    }

                }
            }
        }
    }

    public virtual void CreateEnemy()
    {
        if (Arc.ScenarioStructure.SpawnEnemy) // Only if enemies are wanted.
        {
            // RandomExit sets the odds on the next rocky tile: 1 in 20000, shrinking by one after
            // each miss, so a hit is certain after 19999 misses in a row; a placed crypt restores
            // it. A hit on a tile that is not Open, or at MaxBuildings, neither places nor resets.
            // Each retry call starts again at 20000.
            int RandomExit = 20000;
            bool Open = false; // Whether any rocky tile was still open for a crypt.
            for (int yC = 0; yC < mapHeight / chunkSize; ++yC)
            {
                for (int xC = 0; xC < mapWidth / chunkSize; ++xC)
                {
                    int xS = xC * chunkSize, yS = yC * chunkSize;
                    for (int y = yS; y < yS + chunkSize; ++y)
                    {
                        for (int x = xS; x < xS + chunkSize; ++x)
                        {
                            if (Heights[ x, y ] == 4) // Only on Rocky
                            {
                                // Without any open height-4 tile in the pass, the retry below
                                // stops.
                                if (Tileset[ x, y ] == (int)TerraSetType.Open) Open = true;
                                if (Random.Range(0, RandomExit) == 0)
                                {
                                    // Do not add too many enemies on the same location.
                                    if (Tileset[ x, y ] == (int)TerraSetType.Open && Arc.EnemyBuildCommand.BuildCount < Arc.EnemyBuildCommand.MaxBuildings)
                                    {
                                        Arc.EnemyBuildCommand.Add(new Vector2(x, y), "Crypt", "Enemy"); // Crypts for enemies
                                        RandomExit = 20000;
                                    }
                                }
                                else
                                    RandomExit--;
                            }
                        }
                    }
                }
            }

            // If too few crypts were placed, it scans again until BuildCount reaches Difficulty *
            // 2, while an open height 4 tile and room below MaxBuildings are left.
            if (Open && Arc.EnemyBuildCommand.BuildCount < Arc.EnemyBuildCommand.MaxBuildings && Arc.EnemyBuildCommand.BuildCount < Arc.GameCommand.Difficulty * 2) CreateEnemy(); // Important that we get the amount we really want.
        }
    }

    public virtual bool ValidPos(Vector2 SentPos)
    {
        // Bounds are tested on the raw floats: with mapWidth 256, x from 0 up to but not including
        // 256 passes, so 255.5 is valid and -0.5 is not.
        bool valid = true;
        // Its not to the left or below
        if (SentPos.x < 0 || SentPos.x >= mapWidth) valid = false;
        if (SentPos.y < 0 || SentPos.y >= mapHeight) valid = false;
        return valid;
    }

    public virtual bool CheckPath(int SetType, int xPos, int yPos)
    {
        bool skip;
        // For example, SetType 5 on a 17 tile returns false, while any other SetType there returns
        // true; every tile value other than 0, 13 and 17 returns false.
        if ((Tileset[ xPos, yPos ] == 0 || Tileset[ xPos, yPos ] == 13 || Tileset[ xPos, yPos ] == 17) // Open, Road, Gate
            && !(SetType == 5 && Tileset[ xPos, yPos ] == 17))// Gate Only on Gate
            skip = false;
        else
            skip = true;

        return skip == false;
    }

    public virtual bool CheckTileset(Vector2 SentPos, Vector2 SentSize, int SetType)
    {
        // Covers cells from the truncated SentPos up to SentPos + SentSize, exclusive; a zero size
        // checks nothing and returns true.
        for (int y = (int)SentPos.y; y < SentPos.y + SentSize.y; ++y)
        {
            for (int x = (int)SentPos.x; x < SentPos.x + SentSize.x; ++x)
            {
                if (ValidPos(new Vector2(x, y)))
                {
                    if (Tileset[ x, y ] != 0) // Only on open Sets!
                    {
                        // Except over cliffs for walls!
                        if (Tileset[ x, y ] == (int)TerraSetType.Wall)
                        {
                            switch (SetType)
                            {
                                case (int)TerraSetType.LeftGate:
                                    break;
                                case (int)TerraSetType.RightGate:
                                    break;
                                default:
                                    return false;
                            }
                        }
                        else
                            return false;
                    }
                }
                else
                {
                    return false;
                }
            }
        }
        return true;
    }

    public virtual void UpdateTileset(Vector2 SentPos, Vector2 SentSize, int SetType)
    {
        // There is no bounds check here, so the rectangle must already lie on the map, as a
        // passing CheckTileset ensures.
        for (int y = (int)SentPos.y; y < SentPos.y + SentSize.y; ++y)
        {
            for (int x = (int)SentPos.x; x < SentPos.x + SentSize.x; ++x)
            {
                if (SetType == (int)TerraSetType.LeftGate || SetType == (int)TerraSetType.RightGate) // If Gates, reset walls to dirt
                {
                    if (Tileset[ x, y ] == (int)TerraSetType.Wall)
                    {
                        for (int b = 0; b < Arc.BuildCommand.BuildCount; ++b)
                        {
                            if (new Vector2(x, y) == Arc.BuildCommand.Buildings[ b ].Pos)
                            {
                                if (Arc.BuildCommand.Buildings[ b ].FKType == "StoneWall")
                                {
                                    // Every matching StoneWall under the gate is removed,
                                    // whichever way the gate faces.
                                    Arc.BuildCommand.Remove(Arc.BuildCommand.Buildings[ b ].BuildIndex);
                                }
                                
                            }
                        }
                    }
                }

                // Gates keep one strip of 17, which CheckPath accepts: a LeftGate's third column,
                // x = SentPos.x + 2, or a RightGate's second row, y = SentPos.y + 1; the rest of
                // the footprint takes the gate's own code.
                if (SetType == (int)TerraSetType.LeftGate && x == SentPos.x + 2) Tileset[x, y] = 17; 
                else if (SetType == (int)TerraSetType.RightGate && y == SentPos.y + 1) Tileset[x, y] = 17;
                else Tileset[ x, y ] = SetType;
            }
        }
        UpdateTroopset(SentPos, SentSize, SetType); // We also need to update here.
    }

    public virtual bool CheckTroopset(Vector2 SentPos, Vector2 SentSize, int SetType)
    {
        // Same rectangle as CheckTileset, but every cell must be on the map and hold exactly 0.
        for (int y = (int)SentPos.y; y < SentPos.y + SentSize.y; ++y)
        {
            for (int x = (int)SentPos.x; x < SentPos.x + SentSize.x; ++x)
            {
                if (ValidPos(new Vector2(x, y)))
                {
                    if (Troopset[ x, y ] != 0) // Only on open Sets!
                    {
                        return false;
                    }
                }
                else
                    return false;
            }
        }
        return true;
    }

    public virtual void UpdateTroopset(Vector2 SentPos, Vector2 SentSize, int SetType) // Here to check for updates.
    {
        for (int y = (int)SentPos.y; y < SentPos.y + SentSize.y; ++y)
        {
            for (int x = (int)SentPos.x; x < SentPos.x + SentSize.x; ++x)
            {
                // Only cells holding 0, 8 or 9 change, and a Land request changes nothing, so
                // cells with other codes such as Water keep them.
                if (Troopset[ x, y ] == 0 || Troopset[ x, y ] == 8 || Troopset[ x, y ] == 9)
                {
                    if (SetType != (int)TroopSetType.Land) // Fights affect Marauders and Wyverns specifically, we need to ask for a new destination here.
                    {
                        int OldType = Troopset[ x, y ];
                        Troopset[ x, y ] = SetType;

                        // For any new code other than Open, Airborne or Marauder, troops standing
                        // on or heading for a cell that was Airborne get SetDest with that cell.
                        switch (SetType)
                        {
                            case (int)TroopSetType.Open:
                                break;
                            case (int)TroopSetType.Airborne:
                                break;
                            case (int)TroopSetType.Marauder:
                                break;
                            default:
                                if (OldType == (int)TroopSetType.Airborne)
                                {
                                    for (int i = 0; i < Arc.TroopCommand.CurrentArmy; ++i)
                                        if (Arc.TroopCommand.Troops[ i ].Pos == new Vector2(x, y) || Arc.TroopCommand.Troops[ i ].Dest == new Vector2(x, y)) Arc.TroopCommand.Troops[ i ].SetDest(new Vector2(x, y));
                                    break;
                                }
                                break;
                        }
                        switch (SetType)
                        {
                            case (int)TroopSetType.Open:
                                break;
                            case (int)TroopSetType.Airborne:
                                break;
                            case (int)TroopSetType.Marauder:
                                break;
                            default:
                                
                                // Likewise for enemies when the cell was Marauder.
                                if (OldType == (int)TroopSetType.Marauder)
                                {
                                    for (int e = 0; e < Arc.EnemyCommand.CurrentArmy; ++e)
                                        if (Arc.EnemyCommand.Enemies[ e ].Pos == new Vector2(x, y) || Arc.EnemyCommand.Enemies[ e ].Dest == new Vector2(x, y)) Arc.EnemyCommand.Enemies[ e ].SetDest(new Vector2(x, y));
                                }
                                break;
                        }
                    }
                }
            }
        }
    }
}

/// <summary>
/// Tile codes stored as ints in Tileset; CheckPath and UpdateTileset also use the raw codes 13 and
/// 17, which have no name here.
/// </summary>
[System.Serializable]
public enum TerraSetType
{
    Open = 0,
    Water = 1,
    Wall = 6,
    LeftGate = 15,
    RightGate = 16,
}

/// <summary>
/// Codes stored as ints in Troopset; UpdateTroopset overwrites only 0, 8 and 9 and ignores Land.
/// </summary>
[System.Serializable]
public enum TroopSetType
{
    Open = 0,
    Water = 1,
    Airborne = 8,
    Marauder = 9,
    Land = 13,
}

/// <summary>
/// Unity layer index given to the tree and rock parent objects.
/// </summary>
[System.Serializable]
public enum FKLayers
{
    Terrain = 9,
}
