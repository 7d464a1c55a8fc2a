/*
 * Recolors a character texture by gradient mapping and caches the results by name. A source
 * pixel's alpha picks the gradient (alpha 1 is the first) and its red channel picks the position
 * along it. Pixels with alpha 0 are left as they are. GetTextureForAvatar keeps up to 20 generated
 * textures, drops the five oldest in insertion order when full, and returns the source texture
 * when generation fails.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GradientMapTextureGenerator : TextureGenerator
{
	private const int MAX_TEXTURES = 20;
	private AvatarViewInfo data;

	public GradientMapTextureGenerator(AvatarViewInfo data, bool makeReadOnly) : base(data.characterTexture, makeReadOnly)
	{
		this.data = data;
	}
	protected override void OnGenerateTexture(ref Color32[] pixels, int width, int height)
	{
		var gradients = data.gradientData;
		if (gradients.Count == 0) return;

		// Each gradient is sampled into 256 entries: index 300 is gradient 1 at 44/256.
		var customPixels = new Color32[256 * gradients.Count];
		for (int i = 0; i < customPixels.Length; ++i)
		{
			customPixels[i] = gradients[i/256].Evaluate( (i % 256) / 256f );
		}
		for (int i = 0; i < height; i++)
		{
			for (int j = 0; j < width; j++)
			{
				Color32 pixel = pixels[i * width + j];

				if (pixel.a > 0)
				{
					// Example: alpha 2 with red 128 reads entry 256 + 128, the second gradient
					// sampled at 0.5, and the original alpha 2 is kept.
					Color32 newPixel = customPixels[(pixel.a-1) * 256 + pixel.r];
					newPixel.a = pixel.a;
					pixels[i * width + j] = newPixel;
				}

			}
		}
	}

	private static Dictionary<string, Texture2D> cache = new Dictionary<string, Texture2D>();
	private static Queue<string> keyQueue = new Queue<string>();

	public static Texture2D GetTextureForAvatar(AvatarViewInfo info, string sourceName)
	{
		// A missing info yields no texture.
		if (!info) return null;

		if (cache.ContainsKey(sourceName))
		{
			return cache[sourceName];
		}

		if (cache.Count >= MAX_TEXTURES)
		{
			for (int i = 0; i < MAX_TEXTURES / 4; i++)
			{
				if (cache.Count > 0 && keyQueue.Count > 0)
				{
					cache.Remove(keyQueue.Dequeue());
				}
			}
		}

		Texture2D newTexture = null;
		GradientMapTextureGenerator gen = new GradientMapTextureGenerator(info, true);
		if (gen.CanGenerate)
		{
			newTexture = gen.GenerateTexture();
		}
		if (newTexture)
		{
			cache[sourceName] = newTexture;
			keyQueue.Enqueue(sourceName);
		}
		else
		{
			newTexture = info.characterTexture;
		}
		return newTexture;
	}
}
