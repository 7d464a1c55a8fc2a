/*
 * Sorts country rows by name at initialization, and returns a country's name, or the id itself
 * when the country is not found.
 */
using System;

public class CountryMasterList : MasterList<CountryMasterList, CountryEntry>
{
	public CountryMasterList()
		: base ("countries")
	{
	}

	public string GetNameById(string countryId)
	{
		CountryEntry entry = GetEntryById(countryId);
		if (entry == null)
			return countryId;

		return entry.Name;
	}

	protected override void OnInit()
	{
		this.Entries.Sort((x, y) => x.Name.CompareTo(y.Name));
	}

}
