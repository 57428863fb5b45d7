/*
 * Holds a VIP level; setting 3 makes the label read VIP3.
 */
using UnityEngine;

public class VipItem : MonoBehaviour
{
	public UILabel vipLabel;

	private int mVipLevel;

	public int VipLevel
	{
		get { return mVipLevel; }
		set
		{
			mVipLevel = value;
			vipLabel.text = "VIP" + mVipLevel;
		}
	}
}
