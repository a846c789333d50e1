/*
 * Two button handlers each play a video ad through their own player; the completion callback is
 * assigned before playback starts and only logs.
 */
using UnityEngine;

public class _maioAdsScript : MonoBehaviour
{
    [SerializeField]
    private Talvirio.Ads.MaioPlayer maioPlayer;

    [SerializeField]
    private Talvirio.Ads.UnityAdsPlayer unityAdsPlayer;

    public void OnClickMaio()
    {
        // Assignment replaces any earlier callback, so repeated clicks don't stack handlers.
        maioPlayer.onEndOfPlay = MaioMovieComplete;

        maioPlayer.video_start();
    }

    void MaioMovieComplete(bool isEndOfPlay)
    {
        Debug.Log("@@@@@@@ 動画再生完了");
    }

    public void OnClickUnityAds()
    {
        unityAdsPlayer.complete = UnityAdsMovieComplete;

        unityAdsPlayer.video_start();
    }

    void UnityAdsMovieComplete()
    {
        Debug.Log("@@@@@@@ 動画再生完了");
    }

}
