/*
 * Holds the data passed to the generic data popups: the item shown, the mode that sets the layout,
 * and callbacks for closing and for rune actions.
 */
using UnityEngine;
using System;

public class GenericDataScreenParameters : GUI3DScreenParameters
{
	public HeroData hero;
	public RuneData rune;
	public PrizeData prize;
	public GenericDataScreenMode mode;

	public Action onCloseCallback;
	public Action equipRuneCallback;
	public Action unequipRuneCallback;
	public Action<RuneData> powerupRuneCallback;

	public GenericDataScreenParameters(){}
}
