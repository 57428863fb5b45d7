using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plus and minus buttons that change a count: a step is made (Event_Transformed) only while every
/// output stays within its limits and every input can pay for it; else Event_Alert says which.
/// </summary>
public class AdjustNumberControl : MonoBehaviour
{
	public List<AdjustUnit> inputList = new List<AdjustUnit>();
	public List<AdjustUnit> outputList = new List<AdjustUnit>();

	public Action<AlertMsg, object> Event_Alert;
	public Action<int> Event_Transformed;

	public void PlusButtonOnClick()
	{
		Adjust(1);
	}

	public void MinusButtonOnClick()
	{
		Adjust(-1);
	}

	void Adjust(int amount)
	{
		foreach (AdjustUnit unit in outputList)
		{
			int after = unit.getCurrentAmount(unit.unitObject) + amount;
			if (unit.getUpperLimit != null && after > unit.getUpperLimit(unit.unitObject))
			{
				Alert(AlertMsg.UpperLimit, unit.unitObject);
				return;
			}
			if (unit.getLowerLimit != null && after < unit.getLowerLimit(unit.unitObject))
			{
				Alert(AlertMsg.LowerLimit, unit.unitObject);
				return;
			}
		}
		foreach (AdjustUnit unit in inputList)
		{
			int left = unit.getCurrentAmount(unit.unitObject) - amount * unit.rate;
			if (unit.getLowerLimit != null && left < unit.getLowerLimit(unit.unitObject))
			{
				Alert(AlertMsg.NotEnough, unit.unitObject);
				return;
			}
		}
		if (Event_Transformed != null)
		{
			Event_Transformed(amount);
		}
	}

	void Alert(AlertMsg msg, object unitObject)
	{
		if (Event_Alert != null)
		{
			Event_Alert(msg, unitObject);
		}
	}
}
