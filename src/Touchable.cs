/*
 * A UI Graphic that counts every raycast as a hit, ignoring the point.
 */
using UnityEngine;
using UnityEngine.UI;

public class Touchable:Graphic
{
	public Touchable ()
	{
	}

	public override bool Raycast (Vector2 sp, Camera eventCamera)
		=>	true;

	public override Material defaultMaterial
		=>	null;
}
