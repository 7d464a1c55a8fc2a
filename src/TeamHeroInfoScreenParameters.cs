/*
 * Carries a HeroView into the hero info screen; the parameterless constructor leaves it null.
 */
using UnityEngine;
using UnityEngine.UI;

public class TeamHeroInfoScreenParameters : GUI3DScreenParameters
{
	public HeroView heroView;
	public TeamHeroInfoScreenParameters() {}
	public TeamHeroInfoScreenParameters(HeroView heroView)
	{
		this.heroView = heroView;
	}
}
