using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controller of a popup GUI, shown through GUI3DPopupManager.ShowPopup. It shows the title and
/// text it was given; its OK button closes it with Yes and its Close button with No. Close
/// takes it off the popup stack, hides it and calls the close handler with the result.
/// </summary>
[RequireComponent(typeof(GUI3D))]
public class GUI3DPopup : MonoBehaviour
{
	public delegate void OnPopupCloseHandler(GUI3DPopup popup, PopupResult result);

	public GUI3DText Title;
	public GUI3DText Body;
	public Button OkButton;
	public Button CloseButton;

	private GUI3D gui3d;
	private GUI3DTransition mainTransition;
	private OnPopupCloseHandler onClose;

	public GUI3D GUI3D
	{
		get
		{
			if (!gui3d)
			{
				gui3d = GetComponent<GUI3D>();
			}
			return gui3d;
		}
	}

	/// <summary>The transition that shows and hides the popup.</summary>
	public GUI3DTransition MainTransition
	{
		get
		{
			if (!mainTransition)
			{
				mainTransition = GUI3D.RootTransition;
			}
			return mainTransition;
		}
	}

	protected virtual void Awake()
	{
		if (OkButton)
		{
			OkButton.onClick.AddListener(OnOkButtonClick);
		}
		if (CloseButton)
		{
			CloseButton.onClick.AddListener(OnCloseButtonClick);
		}
		OnAwake();
	}

	/// <summary>Takes the popup off the stack, hides it (at once if immediate) and calls the close handler.</summary>
	public void Close(PopupResult result, bool immediate = false)
	{
		GUI3DPopupManager.Instance.Remove(this);
		GUI3DManager.Instance.DeactivateGUI(gameObject.name, !immediate);
		OnPopupCloseHandler handler = onClose;
		onClose = null;
		if (handler != null)
		{
			handler(this, result);
		}
	}

	/// <summary>Sets what ShowPopup was given, before OnPopupInit.</summary>
	internal void Setup(string text, string title, OnPopupCloseHandler onClose)
	{
		this.onClose = onClose;
		SetText(Body, text);
		SetText(Title, title);
	}

	internal void Init(GUI3DPopupParameters parameters)
	{
		OnPopupInit(parameters);
	}

	protected virtual void OnAwake()
	{
	}

	protected virtual void OnPopupInit(GUI3DPopupParameters parameters)
	{
	}

	private void OnOkButtonClick()
	{
		Close(PopupResult.Yes);
	}

	private void OnCloseButtonClick()
	{
		Close(PopupResult.No);
	}

	private static void SetText(GUI3DText field, string text)
	{
		if (field)
		{
			if (text != null)
			{
				field.SetTags(text);
			}
			else
			{
				field.SetTags();
			}
		}
	}
}
