/*
 * Review-request dialog. Awake fills its five labels with localized text from the language master.
 * Each button records an analytics event, tells ReviewManager the choice where needed, and closes
 * the dialog. Close is overridden to shrink the dialog to zero scale and only then run the base
 * close, which plays the sound, raises onClose and destroys the dialog.
 */
using jp.co.Fentatro.CQGrowApp.Common;
using UnityEngine;
using UnityEngine.UI;

namespace jp.co.Fentatro.CQGrowApp
{
    /// <summary>
    /// 口コミダイアログを管理する
    /// </summary>
	public class ReviewDialogManager : PopUpViewManager
	{
        #region Inspector
        [SerializeField]
        private Text Title;
        [SerializeField]
        private Text Message;
        [SerializeField]
        private Text Done;
        [SerializeField]
        private Text Remind;
        [SerializeField]
        private Text Cancel;
        #endregion

        public void Awake()
        {
            // Runs in Awake so the labels are set before the first frame; MasterDataManager's
            // language data must already be available at that point.
            Title.text = SingletonMonoBehaviour<MasterDataManager>.Instance.Language.getText("Title");
            Message.text = SingletonMonoBehaviour<MasterDataManager>.Instance.Language.getText("review_message");
            Done.text = SingletonMonoBehaviour<MasterDataManager>.Instance.Language.getText("review_done");
            Remind.text = SingletonMonoBehaviour<MasterDataManager>.Instance.Language.getText("review_remind");
            Cancel.text = SingletonMonoBehaviour<MasterDataManager>.Instance.Language.getText("review_cancel");
        }

        /// <summary>
        /// Remind only closes the dialog; unlike Cancel and Done, it does not call ReviewManager.
        /// </summary>
        public void OnClickRemind()
        {
            SingletonMonoBehaviour<CGoogleAnalytics>.Instance.Tracking("review", "later", "button");
            Close();
        }

        public void OnClickCancel()
        {
            SingletonMonoBehaviour<CGoogleAnalytics>.Instance.Tracking("review", "not_review", "button");
            SingletonMonoBehaviour<ReviewManager>.Instance.ReviewCancel();
            Close();
        }

        public void OnClickDone()
        {
            SingletonMonoBehaviour<CGoogleAnalytics>.Instance.Tracking("review", "review", "button");
            SingletonMonoBehaviour<ReviewManager>.Instance.ReviewDone(true);

            Close();
        }

        public override void Close()
        {
            // onClose listeners fire only after the scale tween completes, not at the moment a
            // button is pressed.
            TweenScale.Tween(gameObject, 0.1f, Vector3.zero, () =>
            {
                base.Close();
            });
        }
	}
}
