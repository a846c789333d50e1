/*
 * Main in-game menu. Awake clears the going-out and sub-menu labels and wires the small item,
 * large item and going-out buttons to InGameSceneManager. Start fills the labels from the language
 * data. SetInteractable locks or unlocks all four buttons and closes the sub-menu when locking.
 */
using UnityEngine;
using UnityEngine.UI;
using jp.co.Fentatro.CQGrowApp.Common;

namespace jp.co.Fentatro.CQGrowApp
{
    public class MainMenu : MonoBehaviour, IUiCockpit
    {
		[SerializeField]
		private GameObject SmallExpItemStocker;

		[SerializeField]
		private GameObject LargeExpItemStocker;

		[SerializeField]
		private GameObject GoingOut;
		
		[SerializeField]
		private GameObject SubMenu;

		void Awake()
		{
			GoingOut.GetComponentInChildren<Text> ().text = string.Empty;
			SubMenu.GetComponentInChildren<Text> ().text = string.Empty;

			// ボタンアクションの登録
			var sebtn = SmallExpItemStocker.GetComponent<Button>();
			sebtn.onClick.AddListener(()=>{
				SingletonMonoBehaviour<InGameSceneManager>.Instance.OnTouchSmallExpItemUseButton();
			});
			
			var lebtn = LargeExpItemStocker.GetComponent<Button>();
			lebtn.onClick.AddListener(()=>{
				SingletonMonoBehaviour<InGameSceneManager>.Instance.OnTouchLargeExpItemUseButton();
			});

			var gbtn = GoingOut.GetComponent<Button>();
			gbtn.onClick.AddListener(()=>{
				SingletonMonoBehaviour<InGameSceneManager>.Instance.OnTouchGoingOutButton();
			});

			// A long press on the small item button repeats the same use call every repeat
			// interval, so items can be used in quick succession; a normal click still fires
			// through onClick.
			SmallExpItemStocker.GetComponent<LongPressEventTrigger>().OnLongPress.AddListener(()=> {
				SingletonMonoBehaviour<InGameSceneManager>.Instance.OnTouchSmallExpItemUseButton();
			});
		}
		
		// Use this for initialization
		void Start ()
		{
			// テキスト表示
			var language = SingletonMonoBehaviour<MasterDataManager>.Instance.Language;
			GoingOut.GetComponentInChildren<Text>().text = language.getText ("going_out_button_name");
			SubMenu.GetComponentInChildren<Text>().text = language.getText ("sub_menu_name");
		}

		public void SetInteractable(bool interactable)
		{
			// LongPressEventTrigger reads the Selectable on this object, so disabling the Button
			// here also stops long-press repeats.
			SmallExpItemStocker.GetComponent<Button>().interactable = interactable;
			LargeExpItemStocker.GetComponent<Button>().interactable = interactable;
			GoingOut.GetComponent<Button>().interactable = interactable;
			SubMenu.GetComponent<Button>().interactable = interactable;
			
			// ロックされるなら、メニューを閉じる
			if (!interactable) {
				SubMenuForceClose();
			}
		}

		public void SubMenuForceClose()
		{
			SubMenu.GetComponent<SubMenuManager>().Close(false);
		}
    }

}
