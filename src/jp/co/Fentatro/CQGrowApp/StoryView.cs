/*
 * Shows the before-story pages of the collection item matched by the current game level and story
 * route, one page per press. Start loads those pages, or an empty array when no item matches, then
 * wires Next and shows the first page. Next advances, or closes after the last page, and Close
 * shrinks the view to zero before the base close. Unlike StoryRouteView, these checks handle zero
 * pages, and the sound plays only when a page turns.
 */
using jp.co.Fentatro.CQGrowApp.Common;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace jp.co.Fentatro.CQGrowApp
{
    public class StoryView : PopUpViewManager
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
            nextButton.GetComponentInChildren<Text>().text = string.Empty;
            contents.text = string.Empty;
        }

        void Start()
        {
            var lang = SingletonMonoBehaviour<MasterDataManager>.Instance.Language;
            nextButton.GetComponentInChildren<Text>().text = lang.getText("next_button_name");

            var selectedCollectionItem = SingletonMonoBehaviour<CollectItemManager>.Instance.Get(SingletonMonoBehaviour<GameLevelManager>.Instance.Level, SingletonMonoBehaviour<StoryRouteManager>.Instance.storyRoute);
            // No item for this level and route leaves an empty page list, which the checks below
            // handle.
            if (selectedCollectionItem == null)
            {
                pageData = new string[0];
            }
            else
            {
                this.pageData = selectedCollectionItem.GetPagedBeforeStory();
            }

            this.nextButton.onClick.AddListener(this.Next);

            this.SetButtonState();
            this.SetContent();
        }

        private bool isLast()
        {
            // >= also covers an empty list: Length 0 gives 0 >= -1, so the first press closes
            // instead of advancing.
            return (this.currentIndex >= this.pageData.Length - 1);
        }

        private bool hasNext()
        {
            // With zero or one page this is false at once, so the button starts with the close
            // label.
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
                this.nextButton.gameObject.SetActive(true);
                var lang = SingletonMonoBehaviour<MasterDataManager>.Instance.Language;
                nextButton.GetComponentInChildren<Text>().text = lang.getText("close_button_name");
                this.closeButton.gameObject.SetActive(true);
            }
        }

        private void SetContent()
        {
            // Guards the empty list, where index 0 is out of range; the label is then cleared.
            this.contents.text = this.currentIndex < this.pageData.Length ? this.pageData[this.currentIndex] : string.Empty;
        }

        public void Next()
        {
            TweenScale.Tween(this.gameObject, 0.1f, Vector3.one, new Vector3(0.9f, 0.9f, 0.9f), () =>
            {
                TweenScale.Tween(this.gameObject, 0.1f, new Vector3(0.9f, 0.9f, 0.9f), Vector3.one, null);
            });

            if (!this.isLast())
            {
                // Sound only when a page turns; the closing press only gets the bounce.
                AudioManager.PlaySFX(200);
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
            // base.Close runs once the shrink to zero scale has finished.
            TweenScale.Tween(this.gameObject, 0.1f, Vector3.zero, base.Close);
        }
    }
}
