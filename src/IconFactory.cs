using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out icons by name from the sprites it is given; an unknown name gives null.
/// </summary>
public abstract class IconFactory<T> : MonoBehaviorSingleton<T> where T : IconFactory<T>
{
	public Sprite[] icons = new Sprite[0];

	private readonly Dictionary<string, Sprite> iconsByName = new Dictionary<string, Sprite>();

	/// <summary>The editor folder the icons are imported from.</summary>
	protected abstract string AssetDirectory { get; }

	protected override void Initialize()
	{
		base.Initialize();
		foreach (Sprite icon in icons)
		{
			if (icon)
			{
				iconsByName[icon.name] = icon;
			}
		}
	}

	public Sprite GetIcon(string name)
	{
		Sprite icon;
		if (name != null && iconsByName.TryGetValue(name, out icon))
		{
			return icon;
		}
		return null;
	}
}
