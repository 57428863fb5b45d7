using System;

/// <summary>
/// One side of an AdjustNumberControl: an amount with its limits; an input pays rate per step.
/// </summary>
public class AdjustUnit
{
	public object unitObject;
	public Func<object, int> getCurrentAmount;
	public Func<object, int> getUpperLimit;
	public Func<object, int> getLowerLimit;
	public int rate = 1;
}
