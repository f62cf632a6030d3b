// Stand-in for the Google Analytics plug-in (analytics service): the scene's GoogleAnalytics, made on first use when
// there is none, logs each screen name it is given; nothing is sent anywhere.
using UnityEngine;

public class GoogleAnalytics : MonoBehaviour {
	static GoogleAnalytics s_Instance;

	public static GoogleAnalytics instance {
		get {
			if (s_Instance == null) s_Instance = FindObjectOfType<GoogleAnalytics>();
			if (s_Instance == null) {
				GameObject go = new GameObject("GoogleAnalytics");
				DontDestroyOnLoad(go);
				s_Instance = go.AddComponent<GoogleAnalytics>();
			}
			return s_Instance;
		}
	}

	public void LogScreen(string title) {
		Debug.Log("Analytics: screen " + title);
	}
}
