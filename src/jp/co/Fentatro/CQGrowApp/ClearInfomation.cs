/*
 * Pop-up whose label is blanked in Awake and then filled in Start with the clear_infomation text
 * from the language master.
 */
using UnityEngine;
using UnityEngine.UI;
using jp.co.Fentatro.CQGrowApp.Common;

namespace jp.co.Fentatro.CQGrowApp{
	public class ClearInfomation : PopUpViewManager {

		[SerializeField]
		Text infomation;

		private	void Awake() {
			this.infomation.text = string.Empty;
		}

		private	void Start()
		{
			var language = SingletonMonoBehaviour<MasterDataManager>.Instance.Language;
			this.infomation.text = language.getText("clear_infomation");
		}
	}
}
