/// <summary>
/// Four tab values, None through FactionTroop2, numbered 0 to 3 by default.
/// </summary>
public enum FBSiteDetailTab
{
	None,
	PKLog,
	FactionTroop1,
	FactionTroop2,
}
