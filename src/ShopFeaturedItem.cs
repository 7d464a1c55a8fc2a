/*
 * Wraps one of four kinds of shop content in a single scroll-list row. ShopFeaturedData holds
 * whichever object its constructor received. On OnInit, ShopFeaturedItem takes a matching pooled
 * child view, fits it to its container and forwards that child's clicks as clicks on the wrapper
 * data. The previous child is returned or destroyed first, so a recycled row never keeps an old
 * view.
 */
using UnityEngine;

/// <summary>
/// Each constructor sets exactly one field and leaves the other three null.
/// </summary>
public class ShopFeaturedData
{
	public ShopEntry shopEntry;
	public VaultData vaultData;
	public SummonScrollsEntry scrollEntry;
	public PackOfferData packOfferData;

	public ShopFeaturedData(ShopEntry shopEntry)
	{
		this.shopEntry = shopEntry;
	}

	public ShopFeaturedData(VaultData vaultData)
	{
		this.vaultData = vaultData;
	}

	public ShopFeaturedData(SummonScrollsEntry scrollEntry)
	{
		this.scrollEntry = scrollEntry;
	}

	public ShopFeaturedData(PackOfferData packOfferData)
	{
		this.packOfferData = packOfferData;
	}
}

public class ShopFeaturedItem : GUI3DScrollListItem<ShopFeaturedData>
{
	public ShopItem shopItemPrefab;
	public SummonShopItem shopSummonItemPrefab;
	public VaultShopItem vaultShopItemPrefab;
	public PackOfferShopItem packOfferShopItemPrefab;

	public RectTransform itemContainer;

	/// <summary>
	/// The current child object. ReturnItem clears all four typed fields and OnInit sets at most
	/// one, which points at the child's component.
	/// </summary>
	private GameObject item;

	private SummonShopItem summonShopItem;
	private ShopItem shopItem;
	private VaultShopItem vaultShopItem;
	private PackOfferShopItem packOfferShopItem;

	private void ReturnItem()
	{
		// A child without a PoolGameObject component is destroyed instead of being returned.
		if (item)
		{
			var po = item.GetComponent<PoolGameObject>();
			if (po)
			{
				po.Return();
			}
			else
			{
				Object.Destroy(item);
			}
			item = null;

			summonShopItem = null;
			shopItem = null;
			vaultShopItem = null;
			packOfferShopItem = null;
		}
	}

	protected override void OnInit()
	{
		ReturnItem();

		// The branch order decides the view if more than one field were set: summon scrolls first,
		// then shop entry, vault and pack offer.
		if (dataItem.scrollEntry != null)
		{
			item = MonoBehaviorSingleton<PoolManager>.Instance.GetPool(shopSummonItemPrefab.name).Retrieve().gameObject;
			summonShopItem = item.GetComponent<SummonShopItem>();
			summonShopItem.Init(dataItem.scrollEntry, OnScrollEntryClicked);
		}
		else if (dataItem.shopEntry != null)
		{
			item = MonoBehaviorSingleton<PoolManager>.Instance.GetPool(shopItemPrefab.name).Retrieve().gameObject;
			shopItem = item.GetComponent<ShopItem>();
			shopItem.Init(dataItem.shopEntry, OnShopEntryClicked);
		}
		else if (dataItem.vaultData != null)
		{
			item = MonoBehaviorSingleton<PoolManager>.Instance.GetPool(vaultShopItemPrefab.name).Retrieve().gameObject;
			vaultShopItem = item.GetComponent<VaultShopItem>();
			vaultShopItem.Init(dataItem.vaultData, OnVaultEntryClicked);
		}
		else if (dataItem.packOfferData != null)
		{
			item = MonoBehaviorSingleton<PoolManager>.Instance.GetPool(packOfferShopItemPrefab.name).Retrieve().gameObject;
			packOfferShopItem = item.GetComponent<PackOfferShopItem>();
			packOfferShopItem.Init(dataItem.packOfferData, OnPackOfferEntryClicked);
		}

		// When all four fields are null, no child is created and the row stays empty.
		if (item)
		{
			RectTransform itemRect = item.GetComponent<RectTransform>();
			itemRect.SetParent(itemContainer, false);
			itemRect.localScale = Vector3.one;
			itemRect.localRotation = Quaternion.identity;
			// Stretch anchors, a centred pivot and a zero position tie the child to
			// itemContainer's rect. sizeDelta keeps its prefab value.
			itemRect.pivot = Vector2.one * 0.5f;
			itemRect.anchorMin = Vector2.zero;
			itemRect.anchorMax = Vector2.one;
			itemRect.anchoredPosition = Vector2.zero;
		}
	}

	private void OnShopEntryClicked(ShopEntry shopEntry)
	{
		// Each child callback ignores its own argument and reports the wrapper's dataItem, so the
		// tab receives ShopFeaturedData.
		if (onClicked != null)
		{
			onClicked(dataItem);
		}
	}

	private void OnScrollEntryClicked(SummonScrollsEntry scrollEntry)
	{
		if (onClicked != null)
		{
			onClicked(dataItem);
		}
	}

	private void OnVaultEntryClicked(VaultData vaultData)
	{
		if (onClicked != null)
		{
			onClicked(dataItem);
		}
	}

	private void OnPackOfferEntryClicked(PackOfferData packOfferData)
	{
		if (onClicked != null)
		{
			onClicked(dataItem);
		}
	}

	public void Refresh()
	{
		// Refreshes whichever child view is present. With none, nothing happens.
		if (shopItem)
		{
			shopItem.Refresh();
		}
		else if (summonShopItem)
		{
			summonShopItem.Refresh();
		}
		else if (vaultShopItem)
		{
			vaultShopItem.Refresh();
		}
		else if (packOfferShopItem)
		{
			packOfferShopItem.Refresh();
		}
	}
}
