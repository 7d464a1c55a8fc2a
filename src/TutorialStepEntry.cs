using System;
using System.Collections;
using UnityEngine;

public class TutorialStepEntry : MasterListEntry
{
	public string TutorialId;
	public int Step = 0;
	public string ScriptId;
	public TutorialStepActionOnRetry ActionOnRetry;
	public int ReturnToStepOnRetry;
	public int ReportStepsCount = 0;

	// Resources needed to proceed in single player.
	public int Gold = -1;
	public int MinGold = -1;
	public int GiftGold = 0;
	public int Gems = -1;
	public int MinGems = -1;
	public int GiftGems = 0;
	public int SpEnergy = 0;
	public int MinSpEnergy = 0;
	public int MpEnergy = 0;
	public int MinMpEnergy = 0;
	public int GuEnergy = 0;
	public int MinGuEnergy = 0;

	// Needed Gameobjects needed to proceed in single player.
	public HeroData[] Heroes;

	// Gameobject given by a tutorial step.
	public HeroData[] GiftHeroes;
	public RuneData[] GiftRunes;

	// Slots in inventory to be cleared before this tute step is given.
	public bool ResetInventory = false;
	// Progress in single player (stages beyond certain point) to be cleared before this tute step is given.
	public bool ResetSinglePlayer = false;
	// Squad to be cleared of any avatar before this tute step is given.
	public bool ResetSquad = false;
	// Clears all the data related to stats.
	public bool ResetStats = false;
	public bool ResetRunes = false;

	// Boosts to be awarded on tutorial step. CSV format from server will result in boost entry name and count.
	// To award single boost use: {"mpAttackBoost":5}
	// To award multiple boosts use: {"mpAttackBoost":5,"mpHealBoost":5,"spBasicBoost":5]}
	public KeyValueCollection Boosts;

	// Boosts to be given as a gift on tutorial step. CSV format from server will result in boost entry name and count
	public KeyValueCollection GiftBoosts;

	// Boosts to be activated on tutorial step. Comma separated format from server will result in boost entry names that will be activated.
	public string[] ActiveBoosts;

	// Scrolls to be awarded on tutorial step.
	// To award single boost use: {"ares":5}
	// More: {"enki":5,"ninhursag":5,"ares":15]}
	public KeyValueCollection Scrolls;

	// Additional resources given as a gift on tute step
	public KeyValueCollection GiftResources;
	

	#region implemented abstract members of MasterListEntry

	public override void InitFromJson (Hashtable ht)
	{
		base.InitFromJson (ht);

		this.TutorialId = MiniJSONUtils.GetString (ht, "TutorialId", string.Empty);
		this.Step = MiniJSONUtils.GetInt32 (ht, "Step", 0);
		this.ScriptId = MiniJSONUtils.GetString (ht, "ScriptId", string.Empty);
		// Cast straight from the int; a number outside the enum's values is kept without any
		// check.
		this.ActionOnRetry = (TutorialStepActionOnRetry) MiniJSONUtils.GetInt32 (ht, "ActionOnRetry", 0);
		// Defaults to -1 when absent, unlike the field initializer, so a missing column never
		// reads as step zero.
		this.ReturnToStepOnRetry = MiniJSONUtils.GetInt32 (ht, "ReturnToStepOnRetry", -1);
		this.ReportStepsCount = MiniJSONUtils.GetInt32 (ht, "ReportStepsCount", 0);

		// Gold, MinGold, Gems and MinGems default to -1 while the energy and gift values default
		// to 0, so callers must tell -1 apart from zero.
		this.Gold = MiniJSONUtils.GetInt32 (ht, "Gold", -1);
		this.MinGold = MiniJSONUtils.GetInt32 (ht, "MinGold", -1);
		this.GiftGold = MiniJSONUtils.GetInt32 (ht, "GiftGold", 0);
		this.Gems = MiniJSONUtils.GetInt32 (ht, "Gems", -1);
		this.MinGems = MiniJSONUtils.GetInt32 (ht, "MinGems", -1);
		this.GiftGems = MiniJSONUtils.GetInt32 (ht, "GiftGems", 0);
		this.SpEnergy = MiniJSONUtils.GetInt32 (ht, "SpEnergy", 0);
		this.MinSpEnergy = MiniJSONUtils.GetInt32 (ht, "MinSpEnergy", 0);
		this.MpEnergy = MiniJSONUtils.GetInt32 (ht, "MpEnergy", 0);
		this.MinMpEnergy = MiniJSONUtils.GetInt32 (ht, "MinMpEnergy", 0);
		this.GuEnergy = MiniJSONUtils.GetInt32 (ht, "GuEnergy", 0);
		this.MinGuEnergy = MiniJSONUtils.GetInt32 (ht, "MinGuEnergy", 0);

		// An empty or missing column still goes through BuildHeroesTemplate, which makes an empty
		// template.
		this.Heroes = HeroData.BuildHeroesTemplate(
			KeyValueCollection.FromString(MiniJSONUtils.GetString(ht,"Heroes",string.Empty))
		);
		this.GiftHeroes = HeroData.BuildHeroesTemplate(
			KeyValueCollection.FromString(MiniJSONUtils.GetString(ht,"GiftHeroes",string.Empty))
		);
		this.GiftRunes = RuneData.BuildRunesTemplate(
			MiniJSONUtils.GetString(ht,"GiftRunes",string.Empty)
		);

		// All five reset flags are read here; each defaults to false when its column is absent.
		this.ResetInventory = MiniJSONUtils.GetBool(ht, "ResetInventory", false);
		this.ResetSinglePlayer = MiniJSONUtils.GetBool(ht, "ResetSinglePlayer", false);
		this.ResetSquad = MiniJSONUtils.GetBool(ht, "ResetSquad", false);
		this.ResetStats = MiniJSONUtils.GetBool(ht, "ResetStats", false);
		this.ResetRunes = MiniJSONUtils.GetBool(ht, "ResetRunes", false);

		this.Boosts = KeyValueCollection.FromString (MiniJSONUtils.GetString (ht, "Boosts", string.Empty));
		this.GiftBoosts = KeyValueCollection.FromString (MiniJSONUtils.GetString (ht, "GiftBoosts", string.Empty));
		// RemoveEmptyEntries makes an empty column give a zero-length array instead of one empty
		// name, and "a,,b" gives two names.
		this.ActiveBoosts = MiniJSONUtils.GetString (ht, "ActiveBoosts", string.Empty).Split (new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries); // Comma separated list.

		this.Scrolls = KeyValueCollection.FromString (MiniJSONUtils.GetString (ht, "Scrolls", string.Empty));
		this.GiftResources = KeyValueCollection.FromString (MiniJSONUtils.GetString (ht, "GiftResources", string.Empty));
	}
	#endregion
}
