using UnityEngine;

/// <summary>
/// A part of a GUI that takes input; CheckEvents tells whether it currently does.
/// </summary>
public class GUI3DPanel : MonoBehaviour
{
	private GUI3D gui3d;
	private bool checkEvents = true;

	/// <summary>The GUI this panel belongs to.</summary>
	public GUI3D Gui3d
	{
		get
		{
			if (!gui3d)
			{
				gui3d = GetComponentInParent<GUI3D>();
			}
			return gui3d;
		}
	}

	public bool CheckEvents
	{
		get { return checkEvents; }
		set { checkEvents = value; }
	}
}
