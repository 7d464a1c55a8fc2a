/*
 * Icon factory that gives its base class the special dungeon icon folder as the asset directory.
 */
using UnityEngine;

public class SpecialDungeonsIconFactory : IconFactory<SpecialDungeonsIconFactory>
{
	protected override string AssetDirectory { get { return "Assets/Art/UI/Icons/SpecialDungeons/"; } }
}
