/*
 * Shows a kill ranking as text: callers fill AcRankingList and KoRankingData through their
 * getters, then call RefreshForACRankingData to write them into two labels; closing hides the page
 * and fires Event_RankPageClose.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class RankingUI : BaseUI
{
	public UILabel rankListLabel;
	public UILabel myRankLabel;

	public Action Event_RankPageClose;

	private List<ACRankingData> mAcRankingList = new List<ACRankingData>();
	private ACRankingData mKoRankingData = new ACRankingData();

	public List<ACRankingData> AcRankingList
	{
		get { return mAcRankingList; }
	}

	public ACRankingData KoRankingData
	{
		get { return mKoRankingData; }
	}

	void Start()
	{
		UISystem.Instance.rankingUI = this;
		pageGameObject.SetActive(false);
	}

	public void RefreshForACRankingData()
	{
		StringBuilder sb = new StringBuilder();
		foreach (ACRankingData data in mAcRankingList)
		{
			// Each row is ranking, name and kills separated by two spaces, one row per list entry
			// in list order.
			sb.AppendLine(string.Format("{0}  {1}  {2}", data.ranking, data.playerName, data.nkill));
		}
		// TrimEnd drops the last line break so the label ends on the last row; an empty list
		// leaves the label blank.
		rankListLabel.text = sb.ToString().TrimEnd();
		myRankLabel.text = string.Format("{0}  {1}  {2}", mKoRankingData.ranking, mKoRankingData.playerName, mKoRankingData.nkill);
	}

	public void ButtonCloseOnClick()
	{
		SetPageVisible(false);
		if (Event_RankPageClose != null)
		{
			Event_RankPageClose();
		}
	}
}
