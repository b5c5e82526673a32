using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the news the server sends at the start and shows it when the lobby opens.
/// </summary>
public class NewsController : MonoBehaviour {

	private static NewsController instance;

	private List<NewsData> newsDataList = new List<NewsData>();

	public static NewsController Instance {
		get {
			return instance;
		}
	}

	void Awake () {
		instance = this;
	}

	public void SetNews () {
		CloudControl.Instance.GetNews(SetNewsCallback);
	}

	void SetNewsCallback (List<NewsData> _newsDataList) {
		newsDataList = _newsDataList;
	}

	public void ShowNews () {
		if (newsDataList.Count > 0) {
			NewsUIController.Instance.ShowNews(newsDataList[0]);
		}
	}
}
