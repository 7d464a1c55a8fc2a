/*
 * Plays a sprite-sheet animation by moving and scaling the material's main texture every frame, so
 * that only the current cell shows. Awake caches the renderer's material, and Update recomputes
 * the cell from elapsed time and fps, counting from the starting row and column.
 */
using UnityEngine;

public class AnimatedTextureExtendedUV : MonoBehaviour {

	public int rowNumber = 0; //Zero Indexed
	public int colNumber = 0; //Zero Indexed
	public int colCount =4;
	public int rowCount =4;
	public int totalCells = 4;
	public int fps = 10;

	private Vector2 offset;
	private Renderer meshRenderer;
	private Material material;

	public void Awake()
	{
		meshRenderer = GetComponent<Renderer>();
		if (meshRenderer)
		{
			material = meshRenderer.material;
		}
	}

	public void Update()
	{
		if (material)
		{
			SetSpriteAnimation(colCount ,rowCount  ,rowNumber  ,colNumber, totalCells, fps);
		}
	}

	void SetSpriteAnimation(int colCount ,int rowCount ,int rowNumber ,int colNumber, int totalCells ,int fps)
	{
		// Frame from elapsed time: Time.time 2.35 at fps 10 gives 23, and 23 % totalCells 4 gives
		// 3, which maps to u 3, v 0 with colCount 4.
		int index = (int)(Time.time * fps);
		index = index % totalCells;

		float sizeW = 1.0f / colCount;
		float sizeH = 1.0f / rowCount;

		var size = new Vector2(sizeW,sizeH);

		int u = index % colCount;
		int v = index / colCount;

		float offU = ( u + colNumber ) * size.x;
		// V counts from the bottom of the texture, so row 0 is the top strip: with rowCount 4, v 0
		// and rowNumber 0, offV = 1 - 0.25 - 0 = 0.75.
		float offV = 1.0f - size.y - ( v + rowNumber ) * size.y;

		Vector2 offset = new Vector2(offU,offV);

		material.SetTextureOffset("_MainTex", offset);
		material.SetTextureScale("_MainTex", size);
	}
}
