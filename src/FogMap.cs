/*
 * Keeps a per-tile visibility grid and draws it as a fog overlay made of chunk meshes, one quad
 * per tile. Init fills the grid, builds the chunks through CreateMesh, then starts two loops that
 * share Visibility. The GetFog coroutine keeps running UpdateVisibility, which marks tiles near
 * placed buildings, troops and citizens as 3. UpdateFog, invoked every 0.2 seconds, turns pending
 * tiles into UVs through UpdateFogChunk: 2 settles to 0 (fogged) and 3 to 1 (seen), and a seen
 * tile drops back to 2 on the next UpdateFog unless it was marked 3 again. Reset stops both loops
 * and frees the chunks.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering;

[System.Serializable]
public class FogMap : MonoBehaviour
{
    /// <summary>
    /// Indexed [x, y] over the whole map; 2 and 3 are pending states that wait for their chunk to
    /// be rebuilt, 0 is drawn as fog and 1 as seen.
    /// </summary>
    public int[,] Visibility;

    /// <summary>
    /// Radii in tiles; a tile is seen when its distance from the source is strictly less than the
    /// radius. UnitRange is tripled and restored around each archer, so it is back at 10 after
    /// every troop.
    /// </summary>
    int BuildingRange = 20, UnitRange = 10;
    int mapWidth, mapHeight, chunkSize;
    GameObject FogParent;
    GameObject[] FogChunks;
    Mesh[] FogMeshes;
    Texture FogTexture;
    /// <summary>
    /// Atlas rectangles as (uMin, vMin, uMax, vMax): index 0, the left half of the fog texture, is
    /// used for fogged tiles and index 1, the right half, for seen ones.
    /// </summary>
    Vector4[] FogUVs = { new Vector4(0.0f, 0.0f, 0.5f, 1.0f), new Vector4(0.5f, 0.0f, 1.0f, 1.0f) };

    public virtual void Init()
    {
        FogTexture = (Texture2D)Resources.Load("Materials/Textures/UI/Fog", typeof(Texture2D));

        // Set Visibility
        Visibility = new int[Arc.MapGen.mapWidth, Arc.MapGen.mapHeight];
        // Starting every tile at 2 makes the first UpdateFog find a pending tile in every chunk,
        // so each chunk gets UVs and all tiles settle at 0.
        for (int y = 0; y < Arc.MapGen.mapHeight; ++y)
            for (int x = 0; x < Arc.MapGen.mapWidth; ++x) Visibility[x, y] = 2;

        mapWidth = Arc.MapGen.mapWidth;
        mapHeight = Arc.MapGen.mapHeight;
        chunkSize = Arc.MapGen.chunkSize;
        CreateMesh();

        FogParent = new GameObject("FogParent");
        // Parent also has no parent
        for (int i = 0; i < FogChunks.Length; ++i) FogChunks[i].transform.parent = FogParent.transform;
        // UpdateFog starts at once and GetFog runs beside it, so visibility marks and chunk
        // rebuilds interleave in any order.
        InvokeRepeating("UpdateFog", 0.0f, .2f);
        StartCoroutine("GetFog");
    }

    /// <summary>
    /// This destroys FogParent, which takes the child chunks with it, and stops the GetFog
    /// coroutine; the next Init starts it again.
    /// </summary>
    public virtual void Reset()
    {
        CancelInvoke();
        StopAllCoroutines();
        // Each chunk's own mesh and material copy are destroyed with it.
        if (FogParent) for (int i = 0; i < FogChunks.Length; ++i) { Object.Destroy(FogMeshes[ i ]); Object.Destroy(((MeshRenderer)FogChunks[ i ].GetComponent(typeof(MeshRenderer))).material); }
        Object.Destroy(FogParent);
    }

    // Coroutines
    public virtual IEnumerator GetFog()
    {
        while (true) yield return StartCoroutine(UpdateVisibility());
    }

    // Coroutines
    public virtual IEnumerator UpdateVisibility()
    {
        // Skipped once Reset has destroyed FogParent. The method yields nothing, so each start
        // from GetFog is one complete pass over buildings, troops and citizens.
        if (FogParent)
        {
            // Buildings
            for (int b = 0; b < Arc.BuildCommand.BuildCount; ++b)
            {
                if (Arc.BuildCommand.Buildings[ b ].Placed)
                {
                    // Centre of the footprint. Example: Pos (10, 10) and Size (4, 4) give (12,
                    // 12); with BuildingRange 20 the loops cover -8 to 32 on both axes, and the
                    // distance test plus ValidPos keep the on-map disc.
                    Vector2 FogPos = new Vector2(Arc.BuildCommand.Buildings[ b ].Pos.x + Arc.BuildCommand.Buildings[ b ].Size.x / 2, Arc.BuildCommand.Buildings[ b ].Pos.y + Arc.BuildCommand.Buildings[ b ].Size.y / 2);
                    for (int y = (int)(FogPos.y - BuildingRange); y < FogPos.y + BuildingRange + 1; ++y)
                    {
                        for (int x = (int)(FogPos.x - BuildingRange); x < FogPos.x + BuildingRange + 1; ++x)
                        {
                            Vector2 FogCalc = new Vector2(x - FogPos.x, y - FogPos.y);
                            if (FogCalc.magnitude < BuildingRange && Arc.MapGen.ValidPos(new Vector2(x, y)))
                                Visibility[ x, y ] = 3;
                        }
                    }
                }
            }

            // Troops
            for (int t = 0; t < Arc.TroopCommand.CurrentArmy; ++t)
            {
                // Archers see three times as far: 10 becomes 30 for this troop and is divided back
                // to 10 at the end of its loop body.
                if (Arc.TroopCommand.Troops[ t ].FKType == "Archer") UnitRange *= 3;
               
                for (int y = (int)(Arc.TroopCommand.Troops[ t ].Pos.y - UnitRange); y < Arc.TroopCommand.Troops[ t ].Pos.y + UnitRange + 1; ++y)
                {
                    for (int x = (int)(Arc.TroopCommand.Troops[ t ].Pos.x - UnitRange); x < Arc.TroopCommand.Troops[ t ].Pos.x + UnitRange + 1; ++x)
                    {
                        Vector2 FogCalc = new Vector2(x - Arc.TroopCommand.Troops[ t ].Pos.x, y - Arc.TroopCommand.Troops[ t ].Pos.y);
                        if (FogCalc.magnitude < UnitRange && Arc.MapGen.ValidPos(new Vector2(x, y)))
                            Visibility[ x, y ] = 3;
                    }
                }

                if (Arc.TroopCommand.Troops[t].FKType == "Archer") UnitRange /= 3;
            }

            // Citizens
            for (int c = 0; c < Arc.CitizenCommand.CurrentPopulation; ++c)
            {
                for (int y = (int)(Arc.CitizenCommand.Citizens[ c ].Pos.y - UnitRange); y < Arc.CitizenCommand.Citizens[ c ].Pos.y + UnitRange + 1; ++y)
                {
                    for (int x = (int)(Arc.CitizenCommand.Citizens[ c ].Pos.x - UnitRange); x < Arc.CitizenCommand.Citizens[ c ].Pos.x + UnitRange + 1; ++x)
                    {
                        Vector2 FogCalc = new Vector2(x - Arc.CitizenCommand.Citizens[ c ].Pos.x, y - Arc.CitizenCommand.Citizens[ c ].Pos.y);
                        if (FogCalc.magnitude < UnitRange && Arc.MapGen.ValidPos(new Vector2(x, y)))
                            Visibility[ x, y ] = 3;
                    }
                }
            }
        }
        yield break;
    }

    /// <summary>
    /// Scans the grid chunk by chunk in two passes. Pass 0 sends every 1 back to 2, so a tile stays
    /// seen only if UpdateVisibility marked it 3 again since the last call. Pass 1 rebuilds the
    /// chunk once at its first 2 or 3; chunks holding only 0 keep their current UVs.
    /// </summary>
    public virtual void UpdateFog()
    {
        // Chunks
        for (int yC = 0; yC < mapHeight/chunkSize; ++yC)
        {
            for (int xC = 0; xC < mapWidth/chunkSize; ++xC)
            {
                bool Redo = false;
                int xS = xC * chunkSize, yS = yC * chunkSize;
                for (int testRun = 0; testRun < 2; ++testRun)
                {
                    for (int y = yS; y < yS + chunkSize && !Redo; ++y)
                    {
                        for (int x = xS; x < xS + chunkSize && !Redo; ++x)
                        {
                            // Testing of Fog Degradation
                            if (testRun == 0)
                                if (Visibility[ x, y ] != 3 && Visibility[ x, y ] == 1) Visibility[ x, y ] = 2;

                            if (testRun == 1)
                                if (Visibility[ x, y ] == 2 || Visibility[ x, y ] == 3)
                                {
                                    // Redo also ends both inner loops, since one rebuild already
                                    // settles the whole chunk.
                                    Redo = true; // Only if a Mesh should be remade
                                    UpdateFogChunk(xC, yC);
                                }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Settles every tile of one chunk and rewrites its whole UV array, four UVs per tile in the
    /// vertex order CreateMesh laid down, so size and order must match.
    /// </summary>
    public virtual void UpdateFogChunk(int xC, int yC)
    {
        // Pixels
        int xS = xC * chunkSize, yS = yC * chunkSize;
        Vector2[] UVs = new Vector2[chunkSize * chunkSize * 4];
        int index = 0;
        for (int y = yS; y < yS + chunkSize; ++y)
        {
            for (int x = xS; x < xS + chunkSize; ++x)
            {
                if (Visibility[ x, y ] == 2) Visibility[ x, y ] = 0;
                else if (Visibility[ x, y ] == 3) Visibility[ x, y ] = 1;

                Vector4 UV = FogUVs[((Visibility[ x, y ] == 3 || Visibility[ x, y ] == 1) ? 1 : 0)];
                // Corners are pulled in by uvPixelSize so the quad samples only inside its half of
                // the texture.
                UVs[ index ] = new Vector2(UV.x + Arc.AtlasCommand.uvPixelSize, UV.y + Arc.AtlasCommand.uvPixelSize);
                UVs[ index + 1 ] = new Vector2(UV.z - Arc.AtlasCommand.uvPixelSize, UV.y + Arc.AtlasCommand.uvPixelSize);
                UVs[ index + 2 ] = new Vector2(UV.x + Arc.AtlasCommand.uvPixelSize, UV.w - Arc.AtlasCommand.uvPixelSize);
                UVs[ index + 3 ] = new Vector2(UV.z - Arc.AtlasCommand.uvPixelSize, UV.w - Arc.AtlasCommand.uvPixelSize);
                index += 4;
            }
        }

        // Chunk index is xC + yC times chunks per row; a 256-wide map in 64-tile chunks has 4 per
        // row, so chunk (2, 1) is mesh 6.
        FogMeshes[ xC + yC * (mapWidth/chunkSize)].uv = UVs;
    }

    /// <summary>
    /// Each chunk gets its own mesh and its own copy of the fog material, stored in FogChunks and
    /// FogMeshes under one index. Every tile has four unshared vertices, which lets each tile carry
    /// its own UVs.
    /// </summary>
    public virtual void CreateMesh()
    {
        FogChunks = new GameObject[(mapWidth/chunkSize) * (mapHeight/chunkSize)];
        FogMeshes = new Mesh[ (mapWidth/chunkSize) * (mapHeight/chunkSize) ];

        // Chunks
        for (int yC = 0; yC < mapHeight/chunkSize; ++yC)
        {
            for (int xC = 0; xC < mapWidth/chunkSize; ++xC)
            {
                int xS = xC * chunkSize, yS = yC * chunkSize;
                // MakeMap
                GameObject NewMesh = new GameObject("FogChunk" + (xC + 1 + (yC * (mapWidth / chunkSize))));
                NewMesh.AddComponent(typeof(MeshFilter));
                FogMeshes[xC + yC * (mapWidth / chunkSize)] = (NewMesh.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;

                MeshRenderer NewMeshRend = (MeshRenderer)NewMesh.AddComponent(typeof(MeshRenderer));
                NewMeshRend.reflectionProbeUsage = ReflectionProbeUsage.Off;
                NewMeshRend.shadowCastingMode = ShadowCastingMode.Off;
                NewMeshRend.receiveShadows = false;
                NewMeshRend.useLightProbes = false;
                NewMeshRend.material = Instantiate((Material)Resources.Load("Materials/FogMat", typeof(Material)));
                NewMeshRend.material.SetTexture("_MainTex", FogTexture);

                // A 64 by 64 chunk needs 16384 vertices, within the 65535 that the default 16-bit
                // mesh index format can address.
                Vector3[] NewVerts = new Vector3[chunkSize * chunkSize * 4];
                int[] NewTris = new int[chunkSize * chunkSize * 6];
                int NewVert = 0;
                int NewTri = 0;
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

                FogMeshes[ xC + yC * (mapWidth / chunkSize) ].vertices = NewVerts;
                FogMeshes[ xC + yC * (mapWidth / chunkSize) ].triangles = NewTris;
                FogMeshes[ xC + yC * (mapWidth / chunkSize) ].RecalculateBounds();
                FogChunks[ xC + yC * (mapWidth / chunkSize) ] = NewMesh;
            }
        }
    }
}
