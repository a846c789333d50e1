/*
 * Loads scenes asynchronously with activation held back, keyed by scene name. LoadAsync can
 * preload a scene ahead of time, and MoveTo waits for that load or starts a new one, pauses the
 * given seconds, then lets the scene activate.
 */
using System.Collections.Generic;
using System.Collections;

using UniRx;
using UnityEngine;

namespace jp.co.Fentatro.CQGrowApp.Common {
    [DisallowMultipleComponent]
    public class SceneLoader : SingletonMonoBehaviour<SceneLoader> {
        private Dictionary<string, AsyncOperation> asyncs =
new Dictionary<string, AsyncOperation>();

        public void MoveTo(string sceneName, float wait = 0) {
            Debug.Log("MoveTo...");
            StartCoroutine(_MoveTo(sceneName, wait));
        }

        public void LoadAsync(string sceneName) {
            StartCoroutine(LoadingAsync(sceneName));
        }

        private IEnumerator LoadingAsync(string sceneName) {
            AsyncOperation async = Application.LoadLevelAsync(sceneName);
            // Holding activation keeps the loaded scene from replacing the current one until
            // MoveTo releases it.
            async.allowSceneActivation = false;
            asyncs[sceneName] = async;
            // With activation disallowed, Unity stops progress at 0.9, so this marks the load as
            // complete.
            while(async.progress < 0.9f) {
                yield return new WaitForEndOfFrame();
            }
            Debug.Log("loading end...");
        }

        private IEnumerator _MoveTo(string sceneName, float wait = 0) {
            // A pending preload is reused. A missing or finished operation means a fresh load is
            // started and awaited.
            if(!asyncs.ContainsKey(sceneName) || asyncs[sceneName].isDone) {
                yield return StartCoroutine(LoadingAsync(sceneName));
            }
            yield return new WaitForSeconds(wait);
            // Releasing activation here swaps the scene.
            asyncs[sceneName].allowSceneActivation = true;
        }
    }
}
