/*
 * Floating action panel for a chat bubble. It has a private-chat button, and profile and hide
 * buttons that only close it. Show binds the panel to a bubble, loads the Left or Right layout
 * from the bubble's showActionsOnSide, and targets either the bubble's portrait or the bubble
 * itself. LateUpdate then re-anchors the panel on that target every frame. Awake must run before
 * Show, since it caches the transforms UpdatePosition needs and starts the panel hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class BubbleChatActions : MonoBehaviour
{
	public GUI3DLayout layout;
	public Button privateButton;
	public Button profileButton;
	public Button hideActionsButton;

	private BubbleChat bubbleChat;
	private RectTransform parentRectTransform;
	private RectTransform rectTransform;
	private RectTransform targetRectTransform;

	public void Awake()
	{
		privateButton.onClick.AddListener(OnPrivateButtonClick);
		profileButton.onClick.AddListener(OnProfileButtonClick);
		hideActionsButton.onClick.AddListener(OnHideActionsButtonClick);

		rectTransform = GetComponent<RectTransform>();
		// The panel is positioned in its parent's local space, so it needs a parent with a
		// RectTransform.
		parentRectTransform = transform.parent.GetComponent<RectTransform>();

		Hide();
	}

	public void Show(BubbleChat bubbleChat)
	{
		this.bubbleChat = bubbleChat;

		gameObject.SetActive(true);

		if (bubbleChat.showActionsOnSide == BubbleChatActionsShowOnSide.Left)
		{
			layout.LoadFromLayout("Left");
		}
		else
		{
			layout.LoadFromLayout("Right");
		}

		if (bubbleChat.playerPortraitImage)
		{
			targetRectTransform = bubbleChat.playerPortraitImage.rectTransform;	
		}
		else
		{
			targetRectTransform = bubbleChat.GetComponent<RectTransform>();
		}

		// Positions the panel at once, so it does not appear for a frame at its old spot.
		UpdatePosition();
	}

	public void LateUpdate()
	{
		// Follows the target after other updates in the frame, so a moving bubble keeps its panel
		// attached.
		UpdatePosition();
	}

	private void UpdatePosition()
	{
		// The target rect's world-space centre goes through the bubble canvas's UI camera to
		// screen space, then into the parent's local space. If that conversion fails, the panel
		// hides instead of keeping a stale position.
		Camera cameraUI = MonoBehaviorSingleton<GUI3DManager>.Instance.GetParentCanvasCamera(bubbleChat.gameObject);
		Vector2 worldPosition2D = GUI3DRectUtils.GetWorldCornersRect(targetRectTransform).center;
		Vector2 screenPosition = cameraUI.WorldToScreenPoint(worldPosition2D);
		
		Vector2 localPosition;
		if (RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRectTransform, screenPosition, cameraUI, out localPosition))
			rectTransform.anchoredPosition = new Vector2(localPosition.x, localPosition.y);
		else
			Hide();
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	private void OnPrivateButtonClick()
	{
		Hide();
		// Hides first, then opens a private chat using the bound bubble's player id, name and
		// portrait id.
		GUI3DScreenSingleton<CommunicationsScreen>.Instance.ShowPrivateChat(bubbleChat.PlayerId, bubbleChat.PlayerName, bubbleChat.PlayerPortraitId);
	}

	private void OnProfileButtonClick()
	{
		Hide();
	}

	private void OnHideActionsButtonClick()
	{
		Hide();
	}
}
