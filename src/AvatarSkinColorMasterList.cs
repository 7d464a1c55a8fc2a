/*
 * Loads avatar skin color rows from "avatarSkinColors" without any extra indexing.
 */
using UnityEngine;

public class AvatarSkinColorMasterList : MasterList<AvatarSkinColorMasterList,AvatarSkinColorEntry>
{
	public AvatarSkinColorMasterList() 
		: base("avatarSkinColors")
	{
	}
}
