using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A row of a scroll list, showing one data item. Rows are reused: Init gives a row its item and
/// click handler, then OnInit draws it; a click on its button reports the item.
/// </summary>
public class GUI3DScrollListItem<TData> : MonoBehaviour
{
	public Button button;

	protected TData dataItem;
	protected Action<TData> onClicked;

	public TData DataItem
	{
		get { return dataItem; }
	}

	public virtual void Awake()
	{
		if (button)
		{
			button.onClick.AddListener(OnButtonClick);
		}
	}

	public void Init(TData data, Action<TData> onClicked = null)
	{
		dataItem = data;
		this.onClicked = onClicked;
		OnInit();
	}

	protected virtual void OnInit()
	{
	}

	protected virtual void OnButtonClick()
	{
		if (onClicked != null)
		{
			onClicked(dataItem);
		}
	}
}
