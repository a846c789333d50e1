/*
 * Pop-up that asks the player to pick a story route and reports it through onFixRoute before
 * closing. Awake loads two localized questions and four answers and picks a layout. When the
 * second question has text, a two-button panel asks in two steps: Button1 gives Route1, and
 * Button2 opens the second question, whose buttons give Route2 and Route3. Otherwise a single
 * three-button panel maps its buttons to Route1, Route2 and Route3. UpdateUI writes the labels,
 * shows the clear stamps from StoryRouteManager and wires the listeners, while isFirstLevel
 * records which step is showing.
 */
using System.Collections.Generic;
using jp.co.Fentatro.CQGrowApp.Common;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace jp.co.Fentatro.CQGrowApp
{
    public class StoryRouteSelectPopUpViewManager : PopUpViewManager
    {
        /// <summary>
        /// Carries the chosen route to listeners.
        /// </summary>
        [System.Serializable]
        public class OnFixRouteEvent : UnityEvent<StoryRouteManager.Route>{
        }

        /// <summary>
        /// Set in Awake from whether the second question has text.
        /// </summary>
        private bool isUseTwoButtonUI;
        [SerializeField]
        private GameObject twoButtonUI;
        [SerializeField]
        private GameObject threeButtonUI;

        /// <summary>
        /// Questions 0-1 and answers 0-3 are in key order. The two-button flow uses answers 0-1 on
        /// the first step and 2-3 on the second; the three-button panel uses 0-2.
        /// </summary>
        private List<string> questions;
        private List<string> answers;
        /// <summary>
        /// Only OnPressButton2 clears it, on the first step of the two-button flow; nothing sets it
        /// back.
        /// </summary>
        private bool isFirstLevel = true;

        /// <summary>
        /// ルートが確定した際のイベント
        /// </summary>
        [FormerlySerializedAs("OnFixRoute")]
        [SerializeField]
        protected OnFixRouteEvent onFixRoute = new OnFixRouteEvent();

        #region -Properties-
        /// <summary>
        /// ルートが確定した際のイベント
        /// </summary>
        public StoryRouteSelectPopUpViewManager.OnFixRouteEvent OnFixRoute
        {
            get
            {
                return onFixRoute;
            }
            set
            {
                onFixRoute = value;
            }
        }
        #endregion

        void Awake()
        {
            var lang = SingletonMonoBehaviour<MasterDataManager>.Instance.Language;
            questions = new List<string>();
            questions.Add(lang.getText("question1"));
            questions.Add(lang.getText("question2"));

            answers = new List<string>();
            answers.Add(lang.getText("answer1"));
            answers.Add(lang.getText("answer2"));
            answers.Add(lang.getText("answer3"));
            answers.Add(lang.getText("answer4"));

            // クエスチョンが２つなら２ボタンそれ以外は ３ボタン
            twoButtonUI.SetActive(false);
            // Both panels are hidden first; exactly one is shown below.
            threeButtonUI.SetActive(false);
            // An empty or missing second question selects the three-button layout.
            isUseTwoButtonUI = !string.IsNullOrEmpty(questions[1]);
            if (isUseTwoButtonUI)
            {
                twoButtonUI.SetActive(true);
                threeButtonUI.SetActive(false);
            }
            else
            {
                twoButtonUI.SetActive(false);
                threeButtonUI.SetActive(true);
            }
        }
        void Start()
        {
            // Runs after Awake, which has filled the text lists and chosen the panel.
            UpdateUI();
        }

        /// <summary>
        /// @UGUI
        /// </summary>
        public void OnPressButton1()
        {
            if (isUseTwoButtonUI == true)
            {
                if (isFirstLevel == true)
                {
                    // First step: the first answer leads straight to Route1.
                    onFixRoute.Invoke(StoryRouteManager.Route.Route1);
                }
                else
                {
                    // Second step: the first button, labelled answers[2], selects Route2.
                    onFixRoute.Invoke(StoryRouteManager.Route.Route2);
                }
                this.Close();                
            }
            else
            {
                onFixRoute.Invoke(StoryRouteManager.Route.Route1);
                this.Close();
            }
        }

        /// <summary>
        /// @UGUI
        /// </summary>
        public void OnPressButton2()
        {
            if (isUseTwoButtonUI == true)
            {
                if (isFirstLevel == true)
                {
                    // Does not close: it switches to the second question and relabels the same two
                    // buttons.
                    isFirstLevel = false;
                    UpdateUI();
                }
                else
                {
                    onFixRoute.Invoke(StoryRouteManager.Route.Route3);
                    this.Close();
                }
            }
            else
            {
                onFixRoute.Invoke(StoryRouteManager.Route.Route2);
                this.Close();
            }
        }

        /// <summary>
        /// @UGUI
        /// </summary>
        public void OnPressButton3()
        {
            if (isUseTwoButtonUI == true)
            {
                // The two-button panel has no third choice, so the pop-up closes without firing
                // onFixRoute.
                Debug.LogError("cannot select button3 on use two button ui");
                this.Close();
            }
            else
            {
                onFixRoute.Invoke(StoryRouteManager.Route.Route3);
                this.Close();
            }
        }

        private void UpdateUI()
        {
            if (isUseTwoButtonUI == true)
            {
                // Buttons come back in hierarchy order; the panel needs at least two.
                Button[] buttons = twoButtonUI.GetComponentsInChildren<Button>();
                if (isFirstLevel == true)
                {
                    // The first Text found under the panel serves as the question label.
                    twoButtonUI.GetComponentInChildren<Text>().text = questions[0];
                    buttons[0].gameObject.GetComponentInChildren<Text>().text = answers[0];
                    buttons[1].gameObject.GetComponentInChildren<Text>().text = answers[1];

                    UpdateClearStamp(buttons[0], SingletonMonoBehaviour<StoryRouteManager>.Instance.IsClear(StoryRouteManager.Route.Route1));
                    // The second answer leads on to both Route2 and Route3, so its stamp shows
                    // only when both are cleared.
                    UpdateClearStamp(buttons[1], SingletonMonoBehaviour<StoryRouteManager>.Instance.IsClear(StoryRouteManager.Route.Route2) && SingletonMonoBehaviour<StoryRouteManager>.Instance.IsClear(StoryRouteManager.Route.Route3));

                    // Listeners are added only on the first step. They stay attached for the
                    // second step, where the handlers branch on isFirstLevel.
                    buttons[0].onClick.AddListener(this.OnPressButton1);
                    buttons[1].onClick.AddListener(this.OnPressButton2);
                }
                else
                {
                    twoButtonUI.GetComponentInChildren<Text>().text = questions[1];
                    buttons[0].gameObject.GetComponentInChildren<Text>().text = answers[2];
                    buttons[1].gameObject.GetComponentInChildren<Text>().text = answers[3];

                    UpdateClearStamp(buttons[0], SingletonMonoBehaviour<StoryRouteManager>.Instance.IsClear(StoryRouteManager.Route.Route2));
                    UpdateClearStamp(buttons[1], SingletonMonoBehaviour<StoryRouteManager>.Instance.IsClear(StoryRouteManager.Route.Route3));
                }
            }
            else
            {
                // The three-button panel needs at least three buttons in hierarchy order.
                Button[] buttons = threeButtonUI.GetComponentsInChildren<Button>();
                threeButtonUI.GetComponentInChildren<Text>().text = questions[0];
                buttons[0].gameObject.GetComponentInChildren<Text>().text = answers[0];
                buttons[1].gameObject.GetComponentInChildren<Text>().text = answers[1];
                buttons[2].gameObject.GetComponentInChildren<Text>().text = answers[2];

                UpdateClearStamp(buttons[0], SingletonMonoBehaviour<StoryRouteManager>.Instance.IsClear(StoryRouteManager.Route.Route1));
                UpdateClearStamp(buttons[1], SingletonMonoBehaviour<StoryRouteManager>.Instance.IsClear(StoryRouteManager.Route.Route2));
                UpdateClearStamp(buttons[2], SingletonMonoBehaviour<StoryRouteManager>.Instance.IsClear(StoryRouteManager.Route.Route3));

                buttons[0].onClick.AddListener(this.OnPressButton1);
                buttons[1].onClick.AddListener(this.OnPressButton2);
                buttons[2].onClick.AddListener(this.OnPressButton3);
            }
        }

        private void UpdateClearStamp(Button button, bool isClear)
        {
            // includeInactive finds the stamp even while it is hidden. GetComponentsInChildren
            // also searches the button object itself, so index 1 skips the button's own Image when
            // it has one.
            Image stamp = button.transform.GetComponentsInChildren<Image>(true)[1];
            stamp.gameObject.SetActive(isClear);
        }
    }
}
