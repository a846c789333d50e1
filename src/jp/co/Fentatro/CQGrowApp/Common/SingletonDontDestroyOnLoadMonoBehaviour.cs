/*
 * Singleton variant that marks its GameObject DontDestroyOnLoad when it becomes the instance, so
 * it persists across scenes.
 */
using UnityEngine;

namespace jp.co.Fentatro.CQGrowApp.Common
{
    /// <summary>
    /// シーンごとに削除されないシングルトンクラス
    /// </summary>
    public class SingletonDontDestroyOnLoadMonoBehaviour<T> : SingletonMonoBehaviour<T> where T : SingletonMonoBehaviour<T>
    {
        protected override void Initialize()
        {
            // This replaces the base Initialize, which does nothing, so subclasses must call
            // base.Initialize to keep this behavior.
            DontDestroyOnLoad(gameObject);
        }

        private void OnDestroy() {
            Destroy(gameObject);
        }
    }
}
