/*
 * Darkens the screen before changing scene. LoadLevel starts a coroutine that raises fadeAlpha
 * from 0 to 1 over the interval, and on each GUI pass OnGUI paints a full-screen texture in
 * fadeColor at that alpha. At full alpha the scene change is handed to SceneLoader. Once a fade
 * has begun, isFading makes LoadLevel ignore further calls.
 */
using System.Collections;
using UnityEngine;
using jp.co.Fentatro.CQGrowApp.Common;

namespace jp.co.Fentatro.CQGrowApp
{
    /// <summary>
    /// 画面を暗転させてからシーンを切り替える
    /// </summary>
    public class FadeManager : SingletonMonoBehaviour<FadeManager>
    {
        public Color fadeColor = Color.black;

        private float fadeAlpha = 0;

        private bool isFading = false;

        public void LoadLevel(string scene, float interval, bool canvasDisable = false)
        {
            if (isFading)
            {
                return;
            }
            StartCoroutine(TransScene(scene, interval, canvasDisable));
        }

        private IEnumerator TransScene(string scene, float interval, bool canvasDisable)
        {
            isFading = true;
            // Hidden canvases neither show nor take taps while the screen darkens.
            if (canvasDisable)
            {
                foreach (Canvas canvas in FindObjectsOfType<Canvas>())
                {
                    canvas.enabled = false;
                }
            }
            float time = 0;
            while (time < interval)
            {
                // With a 0.5 s interval and 0.25 s gone, alpha is 0.5; time is read before
                // deltaTime is added, so the first frame draws alpha 0.
                fadeAlpha = Mathf.Clamp01(time / interval);
                time += Time.deltaTime;
                yield return null;
            }
            // An interval of 0 or less skips the loop and jumps straight to full alpha, and the
            // loop can also end just short of 1.
            fadeAlpha = 1;
            SingletonMonoBehaviour<SceneLoader>.Instance.MoveTo(scene);
        }

        private void OnGUI()
        {
            if (isFading)
            {
                fadeColor.a = fadeAlpha;
                GUI.color = fadeColor;
                GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), Texture2D.whiteTexture);
            }
        }
    }
}
