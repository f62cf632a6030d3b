// Stand-in for the ad plug-in's AdController (ad service): there is no ad network here, so no ad is ever shown.
// showAds logs so; ExitWithAd completes at once by sending OnAdComplete_gamemanagerExit to the scene's objects.
using UnityEngine;

public static class AdController {
	static int lastFrame = -2;

	public static void showAds() {
		// The game asks every frame while it waits on a screen; one line per run of consecutive frames.
		if (Time.frameCount > lastFrame + 1 || Time.frameCount < lastFrame) Debug.Log("Ads: no ad network here; no ad shown");
		lastFrame = Time.frameCount;
	}

	public static void ExitWithAd() {
		Debug.Log("Ads: no ad network here; exit ad complete");
		Engine.SendToAll("OnAdComplete_gamemanagerExit");
	}
}
