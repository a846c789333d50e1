/*
 * Menu used while going out: it localizes the back and sub-menu button labels and routes the back
 * button to InGameSceneManager. SetInteractable enables or locks both buttons, closing the
 * sub-menu when locking.
 */
using UnityEngine;
using UnityEngine.UI;
using jp.co.Fentatro.CQGrowApp.Common;

namespace jp.co.Fentatro.CQGrowApp
{
    public class GoingOutMainMenu : MonoBehaviour, IUiCockpit
    {
		[SerializeField]
		private GameObject SmallExpItemStocker;
		
		[SerializeField]
		private GameObject Back;
		
		[SerializeField]
		private GameObject SubMenu;

		void Awake()
		{
			// Clears the labels before Start fills them from the language data.
			Back.GetComponentInChildren<Text> ().text = string.Empty;
			SubMenu.GetComponentInChildren<Text> ().text = string.Empty;
		}

		// Use this for initialization
		void Start ()
		{
			// テキスト表示
			var language = SingletonMonoBehaviour<MasterDataManager>.Instance.Language;
			Back.GetComponentInChildren<Text>().text = language.getText ("back_button_name");
			SubMenu.GetComponentInChildren<Text>().text = language.getText ("sub_menu_name");

			// ボタンアクションの登録
			var button = Back.GetComponent<Button>();
			button.onClick.AddListener(()=>{
				SingletonMonoBehaviour<InGameSceneManager>.Instance.OnTouchBackButton();
			});
		}

		public void SetInteractable(bool interactable)
		{
			Back.GetComponent<Button>().interactable = interactable;
			SubMenu.GetComponent<Button>().interactable = interactable;
			
			// ロックされるなら、メニューを閉じる
			if (!interactable) {
				// Locking also closes an open sub-menu, so it cannot stay usable while its button
				// is disabled.
				SubMenuForceClose();
			}
		}

		public void SubMenuForceClose()
		{
			SubMenu.GetComponent<SubMenuManager>().Close(false);
		}

    }

}
