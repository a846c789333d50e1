/*
 * Drives a slide-up sub menu: the items panel rests below its anchor while closed, is moved up by
 * its own height to open and back down to close. Start derives one row's height from the panel
 * size and child count, labels the buttons from language data and wires their clicks. Each Open
 * resizes the panel for whether the game ad button shows, and Close moves by that same height.
 * enableTouch blocks Open and Close until a running slide finishes.
 */
using UnityEngine;
using jp.co.Fentatro.CQGrowApp.Common;
using UnityEngine.UI;

namespace jp.co.Fentatro.CQGrowApp
{
    public class SubMenuManager : MonoBehaviour
    {
        [SerializeField]
        private float openAndCloseSpeed = 0.1f;
        [SerializeField]
        private GameObject items;
        [SerializeField]
        private GameObject etcMenu;
        [SerializeField]
        private GameObject storePanel;
        [SerializeField]
        private GameObject collectionBookButton;
        [SerializeField]
        private GameObject storeButton;

        [SerializeField]
        private GameObject gameButton;
        
        [SerializeField]
        private GameObject etcButton;
        
        [SerializeField]
        private GameObject upArrow;
        [SerializeField]
        private GameObject downArrow;

        [SerializeField]
        private Text subMenuButtonTitle;

        /// <summary>
        /// Flipped only when a move completes, so during a slide it still reports the state the
        /// menu is leaving.
        /// </summary>
        private bool isMenuOpen = false;
        /// <summary>
        /// Width and current height of the items panel; Open sets the height, and both the start
        /// position and the slide distance use it.
        /// </summary>
        private Vector2 viewSize;
        private int fullItemCount;
        /// <summary>
        /// Height of one row, measured once in Start.
        /// </summary>
        private float itemHeight;
        /// <summary>
        /// False while a slide runs; Open and Close return without effect until it is true again.
        /// </summary>
        private bool enableTouch = true;

        private void Awake()
        {
            LanguageMaster lang = SingletonMonoBehaviour<MasterDataManager>.Instance.Language;
            collectionBookButton.GetComponentInChildren<Text>().text = lang.getText("collection_book_name");
            storeButton.GetComponentInChildren<Text>().text = lang.getText("store_name");

            gameButton.GetComponentInChildren<Text>().text = lang.getText("suggest_game_button_name");

            etcButton.GetComponentInChildren<Text>().text = lang.getText("etc_menu_name");
            
            subMenuButtonTitle.text = lang.getText("sub_menu_name");
        }

        void Start()
        {
			RectTransform r = items.GetComponent<RectTransform>();
			viewSize = r.sizeDelta;

			fullItemCount = items.transform.childCount;
			
			// Example: a 400-high panel with 4 children gives rows of 100. This is float division,
			// so zero children gives infinity instead of throwing.
			itemHeight = viewSize.y / fullItemCount;

			// Places the closed panel one full height below its anchor before any open.
			SetItemStartPosition();
            LanguageMaster lang = SingletonMonoBehaviour<MasterDataManager>.Instance.Language;
            collectionBookButton.GetComponentInChildren<Text>().text = lang.getText("collection_book_name");
            storeButton.GetComponentInChildren<Text>().text = lang.getText("store_name");

            gameButton.GetComponentInChildren<Text>().text = lang.getText("suggest_game_button_name");

            etcButton.GetComponentInChildren<Text>().text = lang.getText("etc_menu_name");
            
            subMenuButtonTitle.text = lang.getText("sub_menu_name");

            collectionBookButton.GetComponent<Button>().onClick.AddListener(() => { OpenCollectionBook(); });
            storeButton.GetComponent<Button>().onClick.AddListener(() => { OpenStore(); });
            gameButton.GetComponent<Button>().onClick.AddListener(() => { OpenGameAd(); });
            etcButton.GetComponent<Button>().onClick.AddListener(() => { OpenEtcMenu(); });

            // Up arrow shown with down arrow hidden is the closed state, which OpenOrCloseTween
            // keeps in step with isMenuOpen.
            upArrow.SetActive(true);
            downArrow.SetActive(false);
        }

        //--------------------------------------
        // サブメニューのトグル
        //--------------------------------------
        public void OnTouch()
        {
            // Records the tap for analytics before toggling.
            SingletonMonoBehaviour<CGoogleAnalytics>.Instance.Tracking("menu", "menu", "button");

            if (isMenuOpen)
            {
                Close(true);
            }
            else
            {
                Open(true);
            }
        }

        //--------------------------------------
        // サブメニューを開く
        //--------------------------------------
        public void Open(bool useTween = true)
        {
            // Ignored when already open or while a slide is running.
            if (isMenuOpen || !enableTouch) return;

            // With publishing enabled every row shows, e.g. 100 x 4 = 400; otherwise the game
            // button is hidden and the panel shrinks by one row to 300.
            if (SingletonMonoBehaviour<AdsPublishChecker>.Instance.isEnablePublish)
            {
                gameButton.SetActive(true);

                float itemsHeight = itemHeight * fullItemCount;
                viewSize = new Vector2(viewSize.x, itemsHeight);
                var r = items.GetComponent<RectTransform>();
                r.sizeDelta = viewSize;
            }
            else
            {
                gameButton.SetActive(false);

                float itemsHeight = itemHeight * (fullItemCount - 1);
                viewSize = new Vector2(viewSize.x, itemsHeight);
                var r = items.GetComponent<RectTransform>();
                r.sizeDelta = viewSize;
            }

            // Re-anchors at minus the new height, so the slide up by that height always ends at
            // local y 0, whichever size was chosen.
            SetItemStartPosition();
            OpenOrCloseTween(useTween);
        }

        //--------------------------------------
        // サブメニューを閉じる
        //--------------------------------------
        public void Close(bool useTween = true)
        {
            // Slides down by the height set at the last Open, back to the position
            // SetItemStartPosition gave.
            if (!isMenuOpen || !enableTouch) return;

            OpenOrCloseTween(useTween);
        }

        //--------------------------------------
        // サブメニューの開閉Tween
        //--------------------------------------
        private void OpenOrCloseTween(bool useTween)
        {
            // Locks input for the whole move; both branches unlock it only after state and arrows
            // are updated.
            enableTouch = false;
            Vector3 vect = items.transform.localPosition;
            // Direction comes from the state before the move: up by the height when closed, down
            // when open.
            vect.y += (!isMenuOpen ? viewSize.y : -viewSize.y);
            if (useTween)
            {
                TweenPos.Tween(items, openAndCloseSpeed, vect, () =>
                {
                    // State, arrows and the input lock change together in the completion callback,
                    // once the panel arrives.
                    isMenuOpen = !isMenuOpen;
                    upArrow.SetActive(!isMenuOpen);
                    downArrow.SetActive(isMenuOpen);
                    enableTouch = true;
                });
            }
            else
            {
                // Without a tween the same updates happen at once.
                items.transform.localPosition = vect;
                isMenuOpen = !isMenuOpen;
                upArrow.SetActive(!isMenuOpen);
                downArrow.SetActive(isMenuOpen);
                enableTouch = true;
            }
        }

        //--------------------------------------
        // 「その他」のオーバーレイビューを開く
        //--------------------------------------
        public void OpenEtcMenu()
        {
            SingletonMonoBehaviour<CGoogleAnalytics>.Instance.Tracking("menu", "other", "button");
            var go = SingletonMonoBehaviour<OverlayManager>.Instance.AddItem(etcMenu);

            string tos = SingletonMonoBehaviour<MasterDataManager>.Instance.Language.getText("term_of_service_android");
            // An empty terms text for this key hides the TermsOfService entry; TermOfService shows
            // this same key as its body.
            if (tos.Length == 0)
            {
                GameObject subMenu = go.transform.FindChild("EtcMenus").gameObject;
                subMenu.transform.FindChild("TermsOfService").gameObject.SetActive(false);
            }
            
            //ボタンの諸設定
            var panelManager = go.GetComponent<PopUpViewManager>();
            // Closing the popup also closes the overlay through OverlayManager.
            panelManager.OnClose.AddListener(() =>
            {
                SingletonMonoBehaviour<OverlayManager>.Instance.Close();
            });

        }

        //--------------------------------------
        // ゲーム広告を表示する
        //--------------------------------------
        public void OpenGameAd()
        {
            SingletonMonoBehaviour<CGoogleAnalytics>.Instance.Tracking("main_a", "hima", "button");
            // Hands the TriggerInst name to AdsManager's ShowInst after tracking the tap.
            SingletonMonoBehaviour<AdsManager>.Instance.ShowInst("TriggerInst");
        }

        //--------------------------------------
        // ストアのオーバーレイビューを開く
        //--------------------------------------
        public void OpenStore()
        {
            SingletonMonoBehaviour<CGoogleAnalytics>.Instance.Tracking("shop", "shop", "button");

            var go = SingletonMonoBehaviour<OverlayManager>.Instance.AddItem(storePanel);

            //ボタンの諸設定
            var panelManager = go.GetComponent<StorePanelManager>();
            // The close listener is registered before Open so it is in place for any close that
            // follows.
            panelManager.OnClose.AddListener(() =>
            {
                SingletonMonoBehaviour<OverlayManager>.Instance.Close();
            });

            panelManager.Open();
        }

        //--------------------------------------
        // 図鑑のオーバーレイビューを開く
        //--------------------------------------
        public void OpenCollectionBook()
        {
            SingletonMonoBehaviour<CGoogleAnalytics>.Instance.Tracking("menu", "zukan", "button");

            // InGameSceneManager opens the collection book itself; this only tracks the tap and
            // forwards.
            SingletonMonoBehaviour<InGameSceneManager>.Instance.OpenCollectionBook();
        }

        //--------------------------------------
        // サブメニューの開始位置をセットする
        //--------------------------------------
        public void SetItemStartPosition()
        {
            // Only y changes: the closed position is minus the panel height, with x and z kept.
            Vector3 vect = items.transform.localPosition;
            vect.y = -viewSize.y;
            items.transform.localPosition = vect;
        }
    }
}
