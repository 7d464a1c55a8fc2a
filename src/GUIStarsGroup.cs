/*
 * Draws a row of star icons for a hero's rank, reusing pooled star instances. Awake removes the
 * container's scene children, Init hides every pooled star and then shows or creates as many as
 * asked, and the color methods tint every pooled star, hidden ones included.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GUIStarsGroup : MonoBehaviour {
	public RectTransform starsContainer;
	public HeroGUIStar heroGUIStarPrefab;
	public Color disabledColor;
	
	private List<HeroGUIStar> starsGUI = new List<HeroGUIStar>();
	
	public void Awake()
	{
		// destroy original child
		int childs = starsContainer.childCount; 
		for (int i = childs - 1; i >= 0; i--) { 
			Destroy( starsContainer.GetChild(i).gameObject ); 
		}
	}
	
	public void Init(HeroData hero)
	{
		// Star count is the quality value plus one, so quality 2 shows 3 stars; awakened heroes
		// get the awakened star type.
		Init((int)hero.Quality + 1, hero.Parameters.IsAwaken ? HeroGUIStarType.Awakened : HeroGUIStarType.Normal);
	}
	
	public void Init(int starsAmount, HeroGUIStarType starType=HeroGUIStarType.Normal)
	{
		ClearStars();
		for (int i=0; i<starsAmount; i++)
		{
			HeroGUIStar newInstance;
			// Because i rises by one each step, the pool grows one star at a time: with 3 pooled
			// stars and 5 requested, stars 0 to 2 are reused and 3 and 4 are created.
			if (i == starsGUI.Count)
			{
				newInstance = ((HeroGUIStar)Instantiate(heroGUIStarPrefab)).GetComponent<HeroGUIStar>();
				newInstance.transform.SetParent(starsContainer);
				newInstance.transform.localScale = Vector3.one;
				newInstance.transform.localPosition = Vector3.zero;
				newInstance.transform.localRotation = Quaternion.identity;
				starsGUI.Add(newInstance);
			}
			else
			{
				newInstance = starsGUI[i];
				newInstance.gameObject.SetActive(true);
			}
			
			newInstance.ShowStar(starType);
		}
	}
	
	public void ClearStars()
	{
		for (int i=0; i<starsGUI.Count; i++)
		{
			starsGUI[i].gameObject.SetActive(false);
		}
	}
	
	public void SetDisabledColor()
	{
		for (int i=0; i<starsGUI.Count; i++)
		{
			// Runs over the whole pool, not only the stars shown by the last Init.
			starsGUI[i].image.color = disabledColor;
		}
	}
	
	public void SetEnabledColor()
	{
		for (int i=0; i<starsGUI.Count; i++)
		{
			starsGUI[i].image.color = Color.white;
		}
	}
}
