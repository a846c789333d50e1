/*
 * Scene singleton holding the font that LocalizeFontSelector components apply to their Text.
 */
using UnityEngine;

namespace jp.co.Fentatro.CQGrowApp.Common {
    public class LocalizeFontHolder : SingletonMonoBehaviour<LocalizeFontHolder> {
        [SerializeField]
        private Font font;

        public Font GetFont() {
            return font;
        }

        public void SetFont(Font font) {
            this.font = font;
        }
    }
}
