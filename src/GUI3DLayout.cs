using UnityEngine;

/// <summary>
/// Switches between named layouts of an element. A layout is shown by the child named after it
/// (when there is one): loading a layout hides the previous layout's child and shows its own.
/// A layout may also show some of a set of objects (layoutObjects): loading it shows its own
/// objects and hides those only the other layouts show.
/// </summary>
public class GUI3DLayout : MonoBehaviour
{
	[System.Serializable]
	public class LayoutObjects
	{
		public string layoutId;
		public GameObject[] objects;
	}

	public LayoutObjects[] layoutObjects = new LayoutObjects[0];

	private string activeLayoutId;

	public string ActiveLayoutId
	{
		get { return activeLayoutId; }
	}

	public void LoadFromLayout(string layoutId)
	{
		if (activeLayoutId != null && activeLayoutId != layoutId)
		{
			SetChildActive(activeLayoutId, false);
		}
		activeLayoutId = layoutId;
		SetChildActive(layoutId, true);
		SetObjectsActive(layoutId, false);
		SetObjectsActive(layoutId, true);
	}

	/// <summary>
	/// Shows the layout's own objects (own), or hides the other layouts' objects (!own).
	/// </summary>
	private void SetObjectsActive(string layoutId, bool own)
	{
		foreach (LayoutObjects layout in layoutObjects)
		{
			if ((layout.layoutId == layoutId) == own)
			{
				foreach (GameObject go in layout.objects)
				{
					go.SetActive(own);
				}
			}
		}
	}

	private void SetChildActive(string layoutId, bool active)
	{
		Transform child = transform.Find(layoutId);
		if (child)
		{
			child.gameObject.SetActive(active);
		}
	}
}
