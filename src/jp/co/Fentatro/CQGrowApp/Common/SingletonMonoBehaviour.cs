/*
 * Generic base for one component instance per type T. Instance finds the first scene object of
 * type T if none is cached. Awake runs Initialize only on the instance that claims or already
 * holds the slot, and removes any duplicate component.
 */
using UnityEngine;

namespace jp.co.Fentatro.CQGrowApp.Common
{
    /// <summary>
    /// Singleton MonoBehaviour
    /// </summary>
    public class SingletonMonoBehaviour<T> : MonoBehaviour
        where T : SingletonMonoBehaviour<T> {
        /// <summary>
        /// Singletonオブジェクト
        /// </summary>
        protected static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    // Lazy lookup lets Instance be used before that object's Awake has run.
                    instance = (T)FindObjectOfType(typeof(T));

                    if (instance == null)
                    {
                        Debug.LogWarning(typeof(T) + "is nothing");
                    }
                }
                return instance;
            }
        }

        protected void Awake()
        {
            if (CheckInstance())
            {
                Initialize();
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        protected virtual void Initialize() {
            // do nothing
        }

        /// <summary>
        /// インスタンスチェック
        /// </summary>
        protected bool CheckInstance()
        {
            if (instance == null)
            {
                instance = (T)this;
                return true;
            }
            else if (Instance == this)
            {
                return true;
            }

            // Only this component is destroyed, not its GameObject.
            Destroy(this);
            return false;
        }
    }
}
