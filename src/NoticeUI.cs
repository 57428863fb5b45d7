using SimpleJson;
using UnityEngine;

public class NoticeUI : BaseUI
{
	private JsonArray mNoticeData;

	/// <summary>
	/// The notices, each with a title and a content.
	/// </summary>
	public JsonArray NoticeData
	{
		get { return mNoticeData; }
		set { mNoticeData = value; }
	}

	void Start()
	{
		UISystem.Instance.noticeUI = this;
		pageGameObject.SetActive(false);
	}
}
