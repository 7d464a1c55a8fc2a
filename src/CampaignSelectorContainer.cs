using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// This component is appended to the Container in the Campaign ScrollList.
/// </summary>
public class CampaignSelectorContainer : MonoBehaviour, IDragHandler {

	/// <summary>
	/// Implementing IDragHandler with an empty body still makes this object the drag target.
	/// </summary>
	public void OnDrag(PointerEventData eventData) {
	}
}
