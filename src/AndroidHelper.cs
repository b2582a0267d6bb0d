using UnityEngine;

public static class AndroidHelper
{
	// an Android toast through the engine's Android bridge; logged elsewhere
	public static void ShowAndroidToastMessage(string message)
	{
#if UNITY_ANDROID && !UNITY_EDITOR
		AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
		activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
		{
			new AndroidJavaClass("android.widget.Toast").CallStatic<AndroidJavaObject>("makeText", activity, message, 0).Call("show");
		}));
#else
		Debug.Log(message);
#endif
	}
}
