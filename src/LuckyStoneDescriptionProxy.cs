/*
 * Wraps a lucky stone entry so that ToString yields its formatted description.
 */
using UnityEngine;

public class LuckyStoneDescriptionProxy {

	private LuckyStoneEntry entry;
	 
	public LuckyStoneDescriptionProxy(LuckyStoneEntry entry) {
		this.entry = entry;
	}

	public override string ToString ()
	{
		return entry.GetNiceDescription();
	}
}
