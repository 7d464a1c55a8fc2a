/*
 * Base for making a processed copy of a texture. The constructor allocates an ARGB32 output the
 * size of the source. GenerateTexture reads the source pixels, lets a subclass rewrite them in
 * OnGenerateTexture, uploads them to the output and returns it; the same output object is reused
 * on every call.
 */
using UnityEngine;

public class TextureGenerator
{
	private Texture2D sourceTexture;
	private Texture2D outTexture;
	private bool makeReadOnly;

	public bool CanGenerate {get;protected set;}

	public TextureGenerator(Texture2D sourceTexture, bool makeReadOnly)
	{
		this.sourceTexture = sourceTexture;
		this.makeReadOnly = makeReadOnly;
		CanGenerate = false;
		if (sourceTexture)
		{
			outTexture = new Texture2D(sourceTexture.width, sourceTexture.height, TextureFormat.ARGB32, false);
			CanGenerate = outTexture != null;
		}
		if (!CanGenerate) Debug.LogWarning("Warning: Texture Generator returned a null texture.");
	}

	public Texture2D GenerateTexture()
	{
		if (sourceTexture && outTexture)
		{
			Color32[] pixels = sourceTexture.GetPixels32();
			// On a size mismatch the output is returned without being written.
			if (pixels != null && pixels.Length == sourceTexture.width * sourceTexture.height)
			{
				OnGenerateTexture(ref pixels, sourceTexture.width, sourceTexture.height);
				outTexture.SetPixels32(pixels);
				// Mipmaps are not rebuilt; with makeReadOnly true the CPU copy is released, so
				// this instance cannot write pixels into the output again.
				outTexture.Apply(false, makeReadOnly);
			}
		}
		return outTexture;
	}

	protected virtual void OnGenerateTexture(ref Color32[] pixels, int width,int height)
	{
	}
}
