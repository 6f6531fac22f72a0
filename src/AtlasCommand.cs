/*
 * Builds a terrain texture atlas on first request, caches it, and keeps fixed UV rectangles for
 * each terrain tile.
 */
using UnityEngine;

[System.Serializable]
public class AtlasCommand : MonoBehaviour {
	
	private Texture2D terraAtlas;
	public float uvPixelSize = 0.1f;
	/// <summary>
	/// Each rectangle spans a quarter of the width and half of the height.
	/// </summary>
	public Vector4[] terraCoords = new Vector4[] {
		new Vector4(0.0f, 0.5f, 0.25f, 1.0f), //tiledInvisible
		new Vector4(0.5f, 0.0f, 0.75f, 0.5f), //tiledPlains
		new Vector4(0.25f, 0.0f, 0.5f, 0.5f), //tiledMountains
		new Vector4(0.0f, 0.0f, 0.25f, 0.5f), //tiledSea
		new Vector4(0.25f, 0.5f, 0.50f, 1.0f)  //tiledForest
		};
	
	public virtual Texture2D TerraAtlas() {
		// Later calls return the cached atlas without reloading resources.
		if (terraAtlas == null) {
			Object[] objects = Resources.LoadAll("Materials/Textures/World/");
			var textures = new Texture2D[objects.Length];
			var atlassize = 64;
			for(var i=0; i < objects.Length; i++)
				textures[i] = objects[i] as Texture2D;
			terraAtlas = new Texture2D(atlassize,atlassize);
			// Packs with no padding, capped at 64 pixels.
			terraAtlas.PackTextures(textures, 0, atlassize, false);
			terraAtlas.filterMode = FilterMode.Point;
			terraAtlas.wrapMode = TextureWrapMode.Clamp;
		}
		return terraAtlas;
	}
	
}
