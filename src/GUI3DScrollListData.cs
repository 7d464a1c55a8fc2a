using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scrolling list with one row per data item. Rows are copies of the row prefab placed under
/// content; Init reuses the rows it has, makes the missing ones and hides the extra ones.
/// </summary>
public class GUI3DScrollListData<TItem, TData> : MonoBehaviour where TItem : GUI3DScrollListItem<TData>
{
	/// <summary>The row copied for each data item.</summary>
	public TItem itemPrefab;
	/// <summary>What the rows are placed under, and what scrolls.</summary>
	public Transform content;

	protected List<TData> dataItems = new List<TData>();
	protected Action<TData> onClicked;

	private readonly List<TItem> items = new List<TItem>();
	private readonly List<TItem> spareItems = new List<TItem>();
	private Vector3 scrollStart;
	private Vector3 scrollTarget;
	private float scrollDuration;
	private float scrollTime;

	public List<TData> DataItems
	{
		get { return dataItems; }
	}

	/// <summary>The rows in use, in data order.</summary>
	public List<TItem> Items
	{
		get { return items; }
	}

	protected Transform Content
	{
		get { return content ? content : transform; }
	}

	public virtual void Awake()
	{
		// The row prefab is only a model.
		if (itemPrefab)
		{
			itemPrefab.gameObject.SetActive(false);
		}
	}

	public void Init(List<TData> data, Action<TData> onClicked = null)
	{
		gameObject.SetActive(true);
		dataItems = data ?? new List<TData>();
		this.onClicked = onClicked;
		while (items.Count > dataItems.Count)
		{
			TItem extra = items[items.Count - 1];
			items.RemoveAt(items.Count - 1);
			extra.gameObject.SetActive(false);
			spareItems.Add(extra);
		}
		while (items.Count < dataItems.Count)
		{
			TItem item;
			if (spareItems.Count > 0)
			{
				item = spareItems[spareItems.Count - 1];
				spareItems.RemoveAt(spareItems.Count - 1);
			}
			else
			{
				item = CreateItem();
			}
			item.transform.SetAsLastSibling();
			items.Add(item);
		}
		for (int i = 0; i < items.Count; i++)
		{
			items[i].gameObject.SetActive(true);
			InitItemFromPool(i, items[i]);
		}
	}

	public int GetItemsCount()
	{
		return items.Count;
	}

	public TItem GetItemFromDataItem(TData data)
	{
		return items.Find(x => EqualityComparer<TData>.Default.Equals(x.DataItem, data));
	}

	/// <summary>Draws every row again from its data item.</summary>
	public void Refresh()
	{
		for (int i = 0; i < items.Count; i++)
		{
			InitItemFromPool(i, items[i]);
		}
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	/// <summary>Back to the top of the list.</summary>
	public void ResetScroll()
	{
		scrollDuration = 0f;
		Content.localPosition = Vector3.zero;
	}

	/// <summary>Scrolls until the row is at the top, at once or over duration seconds; with no row the list stays.</summary>
	public void ScrollTo(TItem item, bool immediate, float duration)
	{
		if (item == null)
		{
			return;
		}
		scrollTarget = -item.transform.localPosition;
		scrollTarget.x = Content.localPosition.x;
		scrollTarget.z = Content.localPosition.z;
		scrollStart = Content.localPosition;
		scrollTime = 0f;
		scrollDuration = immediate ? 0f : duration;
		if (scrollDuration <= 0f)
		{
			Content.localPosition = scrollTarget;
		}
	}

	protected virtual void InitItemFromPool(int n, TItem item)
	{
		item.Init(dataItems[n], onClicked);
	}

	private void Update()
	{
		if (scrollDuration > 0f)
		{
			scrollTime += Time.unscaledDeltaTime;
			Content.localPosition = Vector3.Lerp(scrollStart, scrollTarget, Mathf.Clamp01(scrollTime / scrollDuration));
			if (scrollTime >= scrollDuration)
			{
				scrollDuration = 0f;
			}
		}
	}

	private TItem CreateItem()
	{
		if (itemPrefab)
		{
			TItem copy = UnityEngine.Object.Instantiate(itemPrefab, Content);
			copy.gameObject.SetActive(false);
			return copy;
		}
		GameObject row = new GameObject(typeof(TItem).Name);
		row.SetActive(false);
		row.transform.SetParent(Content, false);
		return row.AddComponent<TItem>();
	}
}
