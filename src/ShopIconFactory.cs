/*
 * Icon factory that gives its base class the shop icon folder as the asset directory.
 */
using UnityEngine;

public class ShopIconFactory : IconFactory<ShopIconFactory>
{
	protected override string AssetDirectory { get { return "Assets/Art/UI/Icons/Shop/"; } }
}
