/*
 * Shows the license title and the Android license text from the language data, then opens the
 * pop-up.
 */
using UnityEngine;
using UnityEngine.UI;
using jp.co.Fentatro.CQGrowApp.Common;

namespace jp.co.Fentatro.CQGrowApp
{
	public class License : PopUpViewManager
	{
		[SerializeField]
		private Text title;

		[SerializeField]
		private Text contents;

		void Awake()
		{
			title.text = string.Empty;
			contents.text = string.Empty;
		}
		
		void Start ()
		{
			var platform = "android";
			
			string titleText = SingletonMonoBehaviour<MasterDataManager>.Instance.Language.getText ("license_title");
			// The key is "license_android", the same one EtcMenu checks to decide whether to show
			// the license button.
			string contentText = SingletonMonoBehaviour<MasterDataManager>.Instance.Language.getText ("license_" + platform);
			
			title.text = titleText;
			contents.text = contentText;
			
			Open();
		}
	}
}
