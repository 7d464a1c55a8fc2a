/*
 * Wraps a rune set entry so that ToString yields its formatted description.
 */
using UnityEngine;

public class RuneSetDescriptionProxy {

	private RuneSetEntry entry;
	 
	public RuneSetDescriptionProxy(RuneSetEntry entry) {
		this.entry = entry;
	}

	public override string ToString ()
	{
		return entry.GetNiceDescription();
	}
}
