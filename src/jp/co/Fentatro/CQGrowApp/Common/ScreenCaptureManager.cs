/*
 * Renders this object's camera into an offscreen texture at a chosen size, default the screen
 * size, and saves the result as a PNG. The camera stays disabled between captures, so it renders
 * only when Take is called. The file write runs off the main thread, and the optional callback
 * runs on the main thread afterwards.
 */
using UnityEngine;
using UnityEngine.Events;
using System.IO;
using UniRx;

namespace jp.co.Fentatro.CQGrowApp.Common
{
    [RequireComponent(typeof(Camera))]
    public class ScreenCaptureManager : MonoBehaviour
    {
        private Camera camera;

        private void Awake()
        {
            camera = GetComponent<Camera>();
            // Keeps the camera from rendering every frame. It renders only inside Capture.
            camera.enabled = false;
        }

        public void Take(string fileName, int width, int height, UnityAction onFinish = null)
        {
            Capture(fileName, width, height, onFinish);
        }

        public void Take(string fileName, UnityAction onFinish = null)
        {
            Take(fileName, Screen.width, Screen.height, onFinish);
        }

        private void Capture(string fileName, int width, int height, UnityAction onFinish = null)
        {
            Texture2D screenShot = new Texture2D(width, height, TextureFormat.ARGB32, false);

            RenderTexture renderTexture = new RenderTexture(width, height, 24);
            camera.enabled = true;
            camera.targetTexture = renderTexture;
            // Render draws one frame immediately into the target texture.
            camera.Render();
            camera.enabled = false;

            // ReadPixels copies from the active render target, so the render texture must be
            // active here.
            RenderTexture.active = renderTexture;
            screenShot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            screenShot.Apply();
            camera.targetTexture = null;
            RenderTexture.active = null;
            Destroy(renderTexture);
            byte[] bytes = screenShot.EncodeToPNG();
            Destroy(screenShot);

            // The PNG bytes are already in memory, so writing to disk can run on a background
            // thread. ObserveOnMainThread lets onFinish safely use Unity objects.
            Observable.Start(() =>
            {
                File.WriteAllBytes(fileName, bytes);
            }).ObserveOnMainThread().Subscribe(x =>
            {
                if (onFinish != null)
                {
                    onFinish();
                }
            });
        }
    }
}
