/*
 * Shows the localized route-selection story one page at a time. Start loads the pages from
 * "route_select_story", wires both buttons and shows the first page. Next plays a sound and a
 * small bounce, then advances currentIndex and refreshes, or closes after the last page. On the
 * last page the next button stays visible with the close label and the close button appears as
 * well. Close shrinks the view to zero before the base pop-up close.
 */
using jp.co.Fentatro.CQGrowApp.Common;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace jp.co.Fentatro.CQGrowApp
{
    public class StoryRouteView : PopUpViewManager
    {
        [SerializeField]
        private Text contents;
        [SerializeField]
        private Button nextButton;
        [SerializeField]
        private Button closeButton;

        private int currentIndex = 0;
        private string[] pageData;

        void Awake()
        {
            // Labels are blank until Start fills them from the language data.
            nextButton.GetComponentInChildren<Text>().text = string.Empty;
            contents.text = string.Empty;
        }

        void Start()
        {
            var lang = SingletonMonoBehaviour<MasterDataManager>.Instance.Language;
            nextButton.GetComponentInChildren<Text>().text = lang.getText("next_button_name");

            this.closeButton.onClick.AddListener(this.Close);

            this.pageData = lang.getPagedText("route_select_story");

            this.nextButton.onClick.AddListener(this.Next);

            this.SetButtonState();
            this.SetContent();
        }

        private bool isLast()
        {
            // True only on the final page; with one page, index 0 is already last.
            return (this.currentIndex == this.pageData.Length - 1);
        }

        private bool hasNext()
        {
            return (this.currentIndex + 1 < this.pageData.Length);
        }

        private void SetButtonState()
        {
            if (this.hasNext())
            {
                this.nextButton.gameObject.SetActive(true);
                this.closeButton.gameObject.SetActive(false);
            }
            else
            {
                // On the last page the next button stays visible and, relabelled, closes the view
                // through Next.
                this.nextButton.gameObject.SetActive(true);
                var lang = SingletonMonoBehaviour<MasterDataManager>.Instance.Language;
                nextButton.GetComponentInChildren<Text>().text = lang.getText("close_button_name");
                this.closeButton.gameObject.SetActive(true);
            }
        }

        private void SetContent()
        {
            this.contents.text = this.pageData[this.currentIndex];
        }

        public void Next()
        {
            AudioManager.PlaySFX(200);
            // Press feedback: shrinks to 0.9 scale over 0.1 s, then grows back.
            TweenScale.Tween(this.gameObject, 0.1f, Vector3.one, new Vector3(0.9f, 0.9f, 0.9f), () =>
            {
                TweenScale.Tween(this.gameObject, 0.1f, new Vector3(0.9f, 0.9f, 0.9f), Vector3.one, null);
            });

            if (!this.isLast())
            {
                this.currentIndex++;
                this.SetButtonState();
                this.SetContent();
            }
            else
            {
                Close();
            }
        }

        public override void Close()
        {
            // base.Close is the completion callback, so it runs after the shrink finishes.
            TweenScale.Tween(this.gameObject, 0.1f, Vector3.zero, base.Close);
        }
    }
}
