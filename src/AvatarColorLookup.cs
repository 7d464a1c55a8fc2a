using UnityEngine;

public class AvatarColorLookup : MonoBehaviour
{
	/// <summary>
	/// Returns a new texture on each call; callers own it and must destroy it when finished.
	/// </summary>
	public static Texture2D GetColorLookupTexture(Color32 c1, Color32 c2)
	{
		int width = 3;
		int height = 3;
		
		// A nine-by-one strip with three texels per colour, so bilinear sampling near a band
		// centre stays inside one colour.
		Texture2D tex = new Texture2D(width * height, 1, TextureFormat.RGBA32, false);
		tex.wrapMode = TextureWrapMode.Clamp;
		tex.filterMode = FilterMode.Bilinear;
		
		Color32[] pixelArray = new Color32[width * height];
		
		// the first colour, the transparent colour,
		// is needed because Mary has a hole in her skirt.
		Color32 transparent;
		transparent.r = 0;
		transparent.g = 0;
		transparent.b = 0;
		transparent.a = 0;
		pixelArray[0] = transparent;
		pixelArray[1] = transparent;
		pixelArray[2] = transparent;
		
		// the other colours used in lookup table.
		pixelArray[3] = c1;
		pixelArray[4] = c1;
		pixelArray[5] = c1;
		
		pixelArray[6] = c2;
		pixelArray[7] = c2;
		pixelArray[8] = c2;
		
		tex.SetPixels32(pixelArray);
		tex.Apply();
		
		return tex;
	}
}
