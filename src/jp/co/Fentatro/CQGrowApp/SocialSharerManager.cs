/*
 * Connects the share buttons to SocialSharer for Twitter, Facebook and LINE. Each banner method
 * takes the enemy from CollectItemManager.GetSpownableEnemy. Twitter shares that enemy's SNS image
 * path at once, while Facebook and LINE first have CharacterCapture capture it and share the
 * captured file from the completion callback. Every Send method records an analytics event
 * labelled with point, registers its own done and cancel handlers on the shared SocialSharer
 * instance, then calls Tweet with the platform type. Those handlers forward to the public
 * delegates when a caller has set them.
 */
using UnityEngine;
using UnityEngine.UI;
using Astro.Social;
using jp.co.Fentatro.CQGrowApp.Common;

namespace jp.co.Fentatro.CQGrowApp
{
    public class SocialSharerManager : MonoBehaviour
    {
        /// <summary>
        /// Button objects; EnableSupportedButton and DisableSupportedButton only touch the LINE and
        /// Twitter ones.
        /// </summary>
        [UnityEngine.SerializeField]
        private GameObject line;
        [UnityEngine.SerializeField]
        private GameObject twitter;
        [UnityEngine.SerializeField]
        private GameObject facebook;

        /// <summary>
        /// Label passed as the first argument of every analytics Tracking call made here.
        /// </summary>
        [UnityEngine.SerializeField]
        private string point;

        /// <summary>
        /// Optional result callbacks. The CB methods read them only when the result arrives and
        /// skip any that are null, so they can still be set after a send has started.
        /// </summary>
        public DelegateDone      twitterDone;
        public DelegateCancel    twitterCancel;
        public DelegateDone      facebookDone;
        public DelegateCancel    facebookCancel;
        public DelegateDone      lineDone;
        public DelegateCancel    lineCancel;

        public delegate void DelegateDone();
        public delegate void DelegateCancel();

        private void Awake()
        {
            // The Facebook button is hidden on start whenever one is assigned.
            if (facebook != null)
            {
                facebook.SetActive(false);
            }
        }
        /// <summary>
        /// Each assigned object must carry a Button component.
        /// </summary>
        public void EnableSupportedButton()
        {
            if (line != null)
            {
                line.GetComponent<Button>().interactable = true;
            }

            if (twitter != null)
            {
                twitter.GetComponent<Button>().interactable = true;
            }
        }

        public void DisableSupportedButton()
        {
            if (line != null)
            {
                line.GetComponent<Button>().interactable = false;
            }

            if (twitter != null)
            {
                twitter.GetComponent<Button>().interactable = false;
            }
        }

        /// <summary>
        /// Twitter共有専用ボタン
        /// </summary>
        public void SendTwitterShareBanner()
        {
            // 現在選択している、スポーンします敵を出す
            CollectionItem spownCollectItem = SingletonMonoBehaviour<CollectItemManager>.Instance.GetSpownableEnemy();

            // 現在アクテイブキャラクターのSNS用画像をロード
            string filePath = SingletonMonoBehaviour<ResourceManager>.Instance.GetSNSPath(spownCollectItem.id);

            // SNSで共有
            SendTwitter(SingletonMonoBehaviour<MasterDataManager>.Instance.Language.getText("twitter_share_banner"), null, filePath);
        }

        /// <summary>
        /// Facebook共有専用ボタン
        /// </summary>
        public void SendFacebookShareBanner()
        {
            // 現在選択している、スポーンします敵を出す
            CollectionItem spownCollectItem = SingletonMonoBehaviour<CollectItemManager>.Instance.GetSpownableEnemy();

            // Shares only after the capture completes, because the path read in the callback names
            // the captured image.
            SingletonMonoBehaviour<CharacterCapture>.Instance.Capture(spownCollectItem, () =>
            {
                // 全体のキャプチャーをロードする
                string filePath = SingletonMonoBehaviour<ResourceManager>.Instance.GetCollectionItemCapturePath(spownCollectItem.id, false);

                // SNSで共有
                SendFacebook(SingletonMonoBehaviour<MasterDataManager>.Instance.Language.getText("facebook_share_banner"), null, filePath);
            });
        }

        /// <summary>
        /// Line共有専用ボタン
        /// </summary>
        public void SendLineShareBanner()
        {
            // 現在選択している、スポーンします敵を出す
            CollectionItem spownCollectItem = SingletonMonoBehaviour<CollectItemManager>.Instance.GetSpownableEnemy();

            // Same capture-then-share order as Facebook, with the LINE text key.
            SingletonMonoBehaviour<CharacterCapture>.Instance.Capture(spownCollectItem, () =>
            {
                // 全体のキャプチャーをロードする
                string filePath = SingletonMonoBehaviour<ResourceManager>.Instance.GetCollectionItemCapturePath(spownCollectItem.id, false);

                // SNSで共有
                SendLine(SingletonMonoBehaviour<MasterDataManager>.Instance.Language.getText("line_share_banner"), null, filePath);
            });
        }


        /// <summary>
        /// Twitterで画像付きでテキストを共有します。
        /// </summary>
        public void SendTwitter(string text, string url = null, string imagePath = null)
        {
            // Analytics is recorded before sharing, so it counts every attempt whether it
            // completes or is cancelled.
            SingletonMonoBehaviour<CGoogleAnalytics>.Instance.Tracking(this.point, "twitter", "button", 0);

            // SocialSharer is a single shared instance. These assignments replace the handlers of
            // any earlier send, so only the latest platform's delegates receive the result.
            SocialSharer.Instance.done   = CBTwitterDone;
            SocialSharer.Instance.cancel = CBTwitterCancel;

            // Tweet serves all three platforms; SocialType picks the destination, and a null url
            // or imagePath is passed through as given.
            SocialSharer.Instance.Tweet(SocialType.Twitter, text, url, imagePath);
        }

        /// <summary>
        /// Facebookで画像付きでテキストを共有します。
        /// </summary>
        public void SendFacebook(string text, string url = null, string imagePath = null)
        {
            SingletonMonoBehaviour<CGoogleAnalytics>.Instance.Tracking(this.point, "facebook", "button", 0);

            SocialSharer.Instance.done   = CBFacebookDone;
            SocialSharer.Instance.cancel = CBFacebookCancel;

            SocialSharer.Instance.Tweet(SocialType.Facebook, text, url, imagePath);
        }

        /// <summary>
        /// Lineで画像付きでテキストを共有します。
        /// </summary>
        public void SendLine(string text, string url = null, string imagePath = null)
        {
            SingletonMonoBehaviour<CGoogleAnalytics>.Instance.Tracking(this.point, "line", "button", 0);

            SocialSharer.Instance.done   = CBLineDone;
            SocialSharer.Instance.cancel = CBLineCancel;

            SocialSharer.Instance.Tweet(SocialType.Line, text, url, imagePath);
        }

        /// <summary>
        /// These wrappers are handed to SocialSharer instead of the delegates themselves, so the
        /// delegate's value at callback time is used and a null one is ignored.
        /// </summary>
        private void CBTwitterDone()
        {
            if(this.twitterDone != null){
                this.twitterDone();
            }
        }

        private void CBTwitterCancel()
        {
            if(this.twitterCancel != null){
                this.twitterCancel();
            }
        }

        private void CBFacebookDone()
        {
            if(this.facebookDone != null){
                this.facebookDone();
            }
        }

        private void CBFacebookCancel()
        {
            if(this.facebookCancel != null){
                this.facebookCancel();
            }
        }

        private void CBLineDone()
        {

            if(this.lineDone != null){
                this.lineDone();
            }
        }

        private void CBLineCancel()
        {
            if(this.lineCancel != null){
                this.lineCancel();
            }
        }
    }
}
