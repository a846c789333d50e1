/*
 * On start, gets the current Android activity's application context through the JNI bridge, builds
 * the Java CatsAdManager with it, and calls its sendConversion method once.
 */
using UnityEngine;
using UnityEngine.UI;

public class CATSManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
		AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaObject context = activity.Call<AndroidJavaObject>("getApplicationContext");

		AndroidJavaObject catsManager = new AndroidJavaObject ("jp.co.cats.android.CatsAdManager", context);
		catsManager.Call ("sendConversion");            
        }
}
