/*
 * Popup that fills its title and body from language data on Start and then opens itself; Awake
 * blanks both texts first so nothing stale appears before the lookup.
 */
using UnityEngine;
using jp.co.Fentatro.CQGrowApp.Common;
using UnityEngine.UI;

namespace jp.co.Fentatro.CQGrowApp
{
    public class TermOfService : PopUpViewManager
    {
        [SerializeField]
        private Text title;

        [SerializeField]
        private Text contents;

        private void Awake()
        {
            title.text = string.Empty;
            contents.text = string.Empty;
        }

        void Start()
        {
            string title = SingletonMonoBehaviour<MasterDataManager>.Instance.Language.getText("term_of_service_title");
            // The body uses the same key SubMenuManager checks to hide the terms entry when empty.
            string contents = SingletonMonoBehaviour<MasterDataManager>.Instance.Language.getText("term_of_service_android");

            this.title.text = title;
            this.contents.text = contents;

            Open();
        }
    }
}
