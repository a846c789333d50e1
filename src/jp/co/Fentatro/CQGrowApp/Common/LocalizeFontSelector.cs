/*
 * At Start, replaces this object's Text font with the one held by the LocalizeFontHolder
 * singleton.
 */
using UnityEngine;
using UnityEngine.UI;

namespace jp.co.Fentatro.CQGrowApp.Common {
    [RequireComponent(typeof(Text))]
    public class LocalizeFontSelector : MonoBehaviour {
        // Use this for initialization
        void Start() {
            Text text = GetComponent<Text>();
            text.font = LocalizeFontHolder.Instance.GetFont();
        }
    }
}
