/*
 * Regenerates the gradient-mapped texture every frame and assigns it to the character renderer;
 * the generator stays writable for repeated generation.
 */
using UnityEngine;

public class GradientMapPreview : MonoBehaviour
{
	private AvatarViewInfo data;
	private GradientMapTextureGenerator gen;

	public void Start()
	{
		data = GetComponent<AvatarViewInfo>();
		gen = new GradientMapTextureGenerator(data, false);
	}

	public void Update()
	{
		data.characterRenderer.material.mainTexture = gen.GenerateTexture();
	}
}
