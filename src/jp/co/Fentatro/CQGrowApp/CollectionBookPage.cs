/*
 * One page of the collection book, loaded through LoadItem after instantiation. It shows one of
 * three looks based on the level's entry: locked default text, a completed item's after-story, or
 * the current stage item's before-story. Start later fills in the overall completion rate. Twitter
 * sharing sends an SNS path, while Facebook and LINE first capture the character and then send the
 * saved image path.
 */
using UnityEngine;
using UnityEngine.UI;
using jp.co.Fentatro.CQGrowApp.Common;
using UnityEngine.Events;

namespace jp.co.Fentatro.CQGrowApp {
	public class CollectionBookPage : PopUpScrollViewItem {

		[SerializeField]
		private Text completeRate;
		[SerializeField]
		private Text collectionName;
		[SerializeField]
		private Text story;
		[SerializeField]
		private RawImage chara;
		[SerializeField]
		private Image next;
		[SerializeField]
		private Image lockIcon;

		/// <summary>
		/// Set by LoadItem. The share methods read its id and completion state.
		/// </summary>
		private CollectionItem collectionItem;

		public int Level{ get; private set; }
		public StoryRouteManager.Route StoryRoute{ get; private set; }

		private void Awake () {
			this.completeRate.text = string.Empty;
			this.collectionName.text = string.Empty;
			this.story.text = string.Empty;
		}

		private void Start () {
			// 達成率の設定
			var _rate = SingletonMonoBehaviour<CollectItemManager>.Instance.GetCompleteRate();
			var _language = SingletonMonoBehaviour<MasterDataManager>.Instance.Language;

			// 言語読み込み
			var _unit = _language.getText ("collection_book_unit");
			// For example, unit text "Rate" and a rate of 40 give "Rate 40%".
			completeRate.text = _unit + " " + _rate.ToString() + "%";
		}

		public void LoadItem (int level, StoryRouteManager.Route route) {
			var socialSharer = this.GetComponentInChildren<SocialSharerManager> ();
			// Sharing starts disabled and is turned back on only in the complete branch and the
			// current-stage branch.
			socialSharer.DisableSupportedButton ();
			
			var language = SingletonMonoBehaviour<MasterDataManager>.Instance.Language;

			this.collectionItem = SingletonMonoBehaviour<CollectItemManager>.Instance.Get(level, route);

			// Hidden by default; only the current-stage branch shows it.
			this.next.enabled = false;
			this.Level = level;
			this.StoryRoute = route;

			// 未コンプリートのキャラクタ表示
			// 図鑑のキャラを押すと
			// 「その種族のボスキャラを倒すと仲間になります。」
			// と表示する。
			if (this.collectionItem == null) {
				// With no entry for this level and route, the page shows the default locked name
				// and story and hides the character image.
				this.collectionName.text = language.getText ("collection_book_default_character_name");
				this.story.text = language.getText ("collection_book_default_character_story");
				lockIcon.enabled = true;
				chara.enabled = false;
				return;
			} 

			// A complete item shows its own name and after-story with the lock hidden. The chara
			// image is left in whatever enabled state it already had.
			if (this.collectionItem.IsCompleteItem ()) {
				// 完全コンプリートキャラ
				// 図鑑にあるボスキャラの絵を押すと、「Lv5 名前」
				// 「魔法を覚えました」などボスキャラが仲間になったときのストーリーが表示される
				this.collectionName.text = collectionItem.name;
				this.story.text = collectionItem.GetAfterStory ();
				lockIcon.enabled = false;

				socialSharer.EnableSupportedButton ();
			} else {

				// For a current-stage item that is not complete, the not_get_character_suffix text
				// is appended to the name and the before-story is shown with the next marker.
				if (this.collectionItem.IsCurrentStageItem ()) {
					// 完全コンプリートしていないキャラ
					// 図鑑にある一般キャラの絵を押すと
					// 「Lv1 名前未取得」＆その面をクリアしたときのストーリー等が表示される
					var _suffix = language.getText ("not_get_character_suffix");
					this.collectionName.text = collectionItem.name + _suffix;
					this.story.text = collectionItem.GetBeforeStory ();
					this.next.enabled = true;
					lockIcon.enabled = false;

					socialSharer.EnableSupportedButton ();
				} else {
					// 未コンプリートキャラ (ひとつ目のページは一番左のカスタムキャラ)
					// 図鑑のキャラを押すと
					// 「その種族のボスキャラを倒すと仲間になります。」
					// と表示する。
					this.collectionName.text = language.getText ("collection_book_default_character_name");
					this.story.text = language.getText ("collection_book_default_character_story");
					lockIcon.enabled = true;
					chara.enabled = false;
				}
			}
		}

		public void SendTwitterCollectionBook(){
			// Twitter gets a path that ResourceManager builds from the item id, not a captured
			// image.
			var url = SingletonMonoBehaviour<ResourceManager>.Instance.GetSNSPath (collectionItem.id);
			this.gameObject.GetComponentInChildren<SocialSharerManager> ().SendTwitter (MasterDataManager.Instance.Language.getText ("twitter_collection_book"), null, url);
		}

		public void SendFacebookCollectionBook(){
			// Capture runs first. The callback then builds the capture path, which also depends on
			// IsCompleteItem, and passes it to Facebook.
			SingletonMonoBehaviour<CharacterCapture>.Instance.Capture(collectionItem, () => {
				var path = SingletonMonoBehaviour<ResourceManager>.Instance.GetCollectionItemCapturePath(collectionItem.id, collectionItem.IsCompleteItem());
				this.gameObject.GetComponentInChildren<SocialSharerManager> ().SendFacebook (MasterDataManager.Instance.Language.getText ("facebook_collection_book"), null, path);
			});
		}

		public void SendLineCollectionBook(){
			SingletonMonoBehaviour<CharacterCapture>.Instance.Capture(collectionItem, () => {
				var path = SingletonMonoBehaviour<ResourceManager>.Instance.GetCollectionItemCapturePath(collectionItem.id, collectionItem.IsCompleteItem());
				this.gameObject.GetComponentInChildren<SocialSharerManager> ().SendLine (MasterDataManager.Instance.Language.getText ("line_collection_book"), null, path);
			});
		}
	}
}
