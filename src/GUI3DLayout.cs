using UnityEngine;

/// <summary>
/// Switches between named layouts of an element. A layout is shown by the child named after it
/// (when there is one): loading a layout hides the previous layout's child and shows its own.
/// </summary>
public class GUI3DLayout : MonoBehaviour
{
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
