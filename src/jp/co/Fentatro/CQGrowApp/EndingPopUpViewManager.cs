/*
 * Plays the ending sequence. It shows the current route's ending image and text in a scroll
 * message, and when that message closes it either moves on to the all-clear ending or starts an
 * eight-second auto close. The all-clear step waits two seconds, fades out, loads the fourth
 * image, fades back in and opens the second message. Close fades out before the base close runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using jp.co.Fentatro.CQGrowApp.Common;

namespace jp.co.Fentatro.CQGrowApp {
	public class EndingPopUpViewManager : PopUpViewManager {
		[SerializeField]
		private Image image;
		[SerializeField]
		private PopUpScrollMessageViewManager clearScrollMessage;
		[SerializeField]
		private PopUpScrollMessageViewManager allClearScrollMessage;
		[SerializeField]
		private Image maskImage;

		private void Start () {
			this.LoadEndingImage (true);
			this.maskImage.enabled = true;

			this.clearScrollMessage.gameObject.SetActive (false);
			this.allClearScrollMessage.gameObject.SetActive (false);

			this.clearScrollMessage.SetContents (this.GetEndingText (true));
			this.clearScrollMessage.OnClose.AddListener (() => {
				Debug.Log ("clear scroll closed. ******");
				if( SingletonMonoBehaviour<StoryRouteManager>.Instance.IsAllClear() ){
					this.AllClearMessageOpen();
				}else{
					this.EnableClose();
				}
			});
			this.clearScrollMessage.Open ();
		}

		/// <summary>
		/// The route's integer value must be one of the keys 1 to 4. For example, route value 2
		/// gives ending2 when getCurrentRoot is true, and false always gives ending4.
		/// </summary>
		private string GetEndingText(bool getCurrentRoot){
			var language = MasterDataManager.Instance.Language;
			var route = SingletonMonoBehaviour<StoryRouteManager>.Instance.storyRoute;

			var dic = new Dictionary<int, string>();
			dic.Add (1, language.getText ("ending1"));
			dic.Add (2, language.getText ("ending2"));
			dic.Add (3, language.getText ("ending3"));
			dic.Add (4, language.getText ("ending4"));

			int r = (int)route;
			if (!getCurrentRoot) {
				r = 4;
			}

			return dic[r];
		}

		/// <summary>
		/// Uses the same 1-to-4 mapping as GetEndingText, applied to the GameSystem ending image
		/// names.
		/// </summary>
		private void LoadEndingImage(bool loadCurrentRoot){
			var gameSystem = SingletonMonoBehaviour<MasterDataManager>.Instance.GameSystem;
			var route = SingletonMonoBehaviour<StoryRouteManager>.Instance.storyRoute;

			var dic = new Dictionary<int, string>();
			dic.Add (1, gameSystem.endingImage1);
			dic.Add (2, gameSystem.endingImage2);
			dic.Add (3, gameSystem.endingImage3);
			dic.Add (4, gameSystem.endingImage4);

			int r = (int)route;
			if (!loadCurrentRoot) {
				r = 4;
			}

			SingletonMonoBehaviour<ResourceManager>.Instance.LoadImage (image, dic[r]);
		}

		private void AllClearMessageOpen(){
			this.maskImage.enabled = false;
			this.allClearScrollMessage.SetContents (this.GetEndingText (false));
			// EnableClose is added here, so the auto close starts only after the all-clear message
			// closes.
			this.allClearScrollMessage.OnClose.AddListener (this.EnableClose);
			StartCoroutine ("AllClearMessageOpenTask");
		}

		private IEnumerator AllClearMessageOpenTask()
		{
			yield return new WaitForSeconds(2.0f);
			// The image is swapped while the screen is faded out, and the second message opens
			// only after the fade-in finishes.
			SingletonMonoBehaviour<OverlayManager>.Instance.FadeOut (() => {
				this.maskImage.enabled = true;
				this.LoadEndingImage(false);
				SingletonMonoBehaviour<OverlayManager>.Instance.FadeIn (() => {
					this.allClearScrollMessage.Open();
				});
			});
		}

		private void EnableClose(){
			this.maskImage.enabled = false;


			StartCoroutine ("AutoClose");
		}

		public override void Close () {
			SingletonMonoBehaviour<OverlayManager>.Instance.FadeOut (base.Close);
		}

		private IEnumerator AutoClose()
		{
			yield return new WaitForSeconds(8.0f);
			Debug.Log ("AutoClose");
			Close ();
		}
	}
}
