/*
 * Builds a Unity Color from the JSON R, G and B values, each cast to byte and divided by 255, so a
 * missing channel's fallback of 128 becomes about 0.502.
 */
using System.Collections;
using UnityEngine;

public class AvatarSkinColorEntry : MasterListEntry
{
    public Color Color
    {
        get;
		protected set;
    }

    public override void InitFromJson(Hashtable ht)
    {
        base.InitFromJson(ht);

        byte R = (byte)MiniJSONUtils.GetInt32(ht, "R", 128);
        byte G = (byte)MiniJSONUtils.GetInt32(ht, "G", 128);
        byte B = (byte)MiniJSONUtils.GetInt32(ht, "B", 128);
        Color = new Color(R / 255.0f, G / 255.0f, B / 255.0f, 255.0f);
    }
}
