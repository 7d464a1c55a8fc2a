using UnityEngine;

/// <summary>
/// The tutorial's overlay: an arrow and a text that follow the element the tutorial points at, and
/// the faction explanation. While it shows, the screen and popup under it take no input, unless
/// ReactivateBackGUIs lets them (so the element pointed at can be used).
/// </summary>
public class TutorialScreen : GUI3DScreenSingleton<TutorialScreen>
{
	public const string GUI_NAME = "TutorialScreen";

	public RectTransform arrow;
	public RectTransform textContainer;
	public GUI3DText text;
	public GameObject factionTutorial;

	private GUI3D guiBelow;
	private bool guiBelowCheckEvents;
	private GUI3DPopup popupBelow;
	private bool popupBelowCheckEvents;

	private Target arrowTarget;
	private Target textTarget;

	private class Target
	{
		public Camera camera;
		public Transform follow;
		public Vector3 position;
		public Vector3 offset;
	}

	/// <summary>The tutorial overlay, shown if it was not.</summary>
	public static new TutorialScreen Instance
	{
		get
		{
			Show();
			return GUI3DScreenSingleton<TutorialScreen>.Instance;
		}
	}

	public void ShowArrow(ArrowOrientation orientation, Camera camera, Transform follow, Vector3 position, Vector3 offset)
	{
		Show();
		arrow.gameObject.SetActive(true);
		arrow.localRotation = Quaternion.Euler(0f, 0f, ArrowAngle(orientation));
		arrowTarget = new Target { camera = camera, follow = follow, position = position, offset = offset };
		Place(arrow, arrowTarget);
	}

	public void ShowText(string message, Camera camera, Transform follow, Vector3 position, Vector3 offset)
	{
		Show();
		textContainer.gameObject.SetActive(true);
		text.SetTags(message);
		textTarget = new Target { camera = camera, follow = follow, position = position, offset = offset };
		Place(textContainer, textTarget);
	}

	public void ShowFactionTutorial()
	{
		Show();
		factionTutorial.SetActive(true);
	}

	public void HideFactionTutorial()
	{
		factionTutorial.SetActive(false);
		if (arrowTarget == null && textTarget == null)
		{
			Hide();
		}
	}

	/// <summary>Gives the screen and popup under the overlay their input back.</summary>
	public void ReactivateBackGUIs()
	{
		if (guiBelow)
		{
			guiBelow.SetCheckEvents(guiBelowCheckEvents);
			guiBelow = null;
		}
		if (popupBelow)
		{
			popupBelow.GUI3D.SetCheckEvents(popupBelowCheckEvents);
			popupBelow = null;
		}
	}

	/// <summary>Closes the overlay.</summary>
	public void Hide()
	{
		MonoBehaviorSingleton<GUI3DManager>.Instance.DeactivateGUI(GUI_NAME);
	}

	protected override void OnGui3DInit()
	{
		arrow.gameObject.SetActive(false);
		textContainer.gameObject.SetActive(false);
		factionTutorial.SetActive(false);

		// The screen and popup under the overlay stop taking input.
		guiBelow = MonoBehaviorSingleton<GUI3DManager>.Instance.GetActiveGUI(MonoBehaviorSingleton<GUI3DManager>.Instance.TransitionManager.CurrentState);
		if (guiBelow)
		{
			guiBelowCheckEvents = guiBelow.CheckEvents;
			guiBelow.SetCheckEvents(false);
		}
		popupBelow = GUI3DPopupManager.Instance.CurrentPopup;
		if (popupBelow)
		{
			popupBelowCheckEvents = popupBelow.GUI3D.CheckEvents;
			popupBelow.GUI3D.SetCheckEvents(false);
		}
	}

	protected override void OnAboutToBeHidden()
	{
		arrowTarget = null;
		textTarget = null;
		ReactivateBackGUIs();
	}

	public void LateUpdate()
	{
		// The arrow and the text follow their element as it moves.
		if (arrowTarget != null)
		{
			Place(arrow, arrowTarget);
		}
		if (textTarget != null)
		{
			Place(textContainer, textTarget);
		}
	}

	private static void Show()
	{
		if (!MonoBehaviorSingleton<GUI3DManager>.Instance.IsActive(GUI_NAME))
		{
			MonoBehaviorSingleton<GUI3DManager>.Instance.ActivateGUI(GUI_NAME, false, true, false, null, null);
		}
	}

	private void Place(RectTransform element, Target target)
	{
		Vector3 world = target.follow ? target.follow.position + target.position : target.position;
		Vector2 screenPoint = target.camera ? (Vector2)target.camera.WorldToScreenPoint(world) : (Vector2)world;
		RectTransform parent = element.parent as RectTransform;
		Vector2 local;
		if (parent && RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, screenPoint, MonoBehaviorSingleton<GUI3DManager>.Instance.GetParentCanvasCamera(gameObject), out local))
		{
			element.anchoredPosition = local + (Vector2)target.offset;
		}
		else
		{
			element.position = world + target.offset;
		}
	}

	private static float ArrowAngle(ArrowOrientation orientation)
	{
		switch (orientation)
		{
		case ArrowOrientation.Up:
			return 180f;
		case ArrowOrientation.Left:
			return -90f;
		case ArrowOrientation.Right:
			return 90f;
		default:
			return 0f;
		}
	}
}
