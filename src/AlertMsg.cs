/// <summary>
/// Why an AdjustNumberControl refused a change: a limit reached, or not enough to pay.
/// </summary>
public enum AlertMsg
{
	UpperLimit,
	LowerLimit,
	NotEnough,
}
