/*
 * A pop-up shown on evolution that displays the collection completion rate, the current collection
 * item's name and a share-bonus message, and lets the player share the character. On Start it
 * points the texture camera at the character for the current level and route. It also registers a
 * close handler that resets that texture according to whether the route is cleared. A completed
 * Facebook or Twitter share hides this view, closes the overlay and starts the bonus game. When
 * the bonus game finishes, the view is restored to full scale and closed.
 */
using UnityEngine;
using UnityEngine.UI;
using jp.co.Fentatro.CQGrowApp.Common;
using Soomla.Store;

namespace jp.co.Fentatro.CQGrowApp
{
	public class EvolutionInfomation : PopUpViewManager
	{
		[SerializeField]
		private Text completeRate;

		[SerializeField]
		private Text collectionName;

		[SerializeField]
		private Text infomation;

		[SerializeField]
		private SocialSharerManager sharerManager;

		[SerializeField]
		private GameObject shareBonusItemInfo;

		private CollectionItem collectionItem;

		void Awake()
		{
			completeRate.text = string.Empty;
			collectionName.text = string.Empty;
			infomation.text = string.Empty;
		}

		void Start()
		{
			int cRate = SingletonMonoBehaviour<CollectItemManager>.Instance.GetCompleteRate ();

			var language = SingletonMonoBehaviour<MasterDataManager>.Instance.Language;
			// Shows the unit label, a space and the rate, e.g. a rate of 42 gives "<unit> 42%".
			completeRate.text = language.getText ("collection_book_unit") + " " + cRate.ToString () + "%";

			int charaNum = CollectionBookCharacter.GetNo(SingletonMonoBehaviour<GameLevelManager>.Instance.Level,
				SingletonMonoBehaviour<StoryRouteManager>.Instance.storyRoute);

			//被写体カメラの向きを固定
			SingletonMonoBehaviour<CameraChanger>.Instance.SetTextureCameraPosition(charaNum);

			//被写体テクスチャを表示する
			int showCharaNum = charaNum;
			// Passes false while the pop-up is open; the close listener passes the route's clear
			// state instead.
			CollectionBookCharacter.SetTexture(showCharaNum, false);

			//終了時にテクスチャを元に戻すコードを追加
			OnClose.AddListener (
				() => {
					CollectionBookCharacter.SetTexture(showCharaNum, SingletonMonoBehaviour<StoryRouteManager>.Instance.IsClear(SingletonMonoBehaviour<StoryRouteManager>.Instance.storyRoute));
				}
			);
			
			collectionItem = SingletonMonoBehaviour<CollectItemManager>.Instance.Get (SingletonMonoBehaviour<GameLevelManager>.Instance.Level, SingletonMonoBehaviour<StoryRouteManager>.Instance.storyRoute);
			// The name stays blank when no item exists for this level and route.
			if (collectionItem == null) {
				collectionName.text = string.Empty;
			} else {
				collectionName.text = collectionItem.name;
			}

			//伝達処理
			sharerManager.facebookDone = OnSharerComplete;
			sharerManager.facebookCancel = OnSharerCancel;
			sharerManager.twitterDone = OnSharerComplete;
			sharerManager.twitterCancel = OnSharerCancel;

			//説明表示
			infomation.text = language.getText ("next_target_share_bonus_comment");

			//シェアボーナス終了監視
			SingletonMonoBehaviour<BonusGameManager>.Instance.OnFinish.AddListener(OnFinishBonusGame);
		}

		private void OnFinishBonusGame()
		{
			// Undoes the zero scale set in OnSharerComplete. The listener then removes itself, so
			// a later bonus game does not close this view again.
			this.transform.localScale = Vector3.one;
			Close ();
			SingletonMonoBehaviour<BonusGameManager>.Instance.OnFinish.RemoveListener(OnFinishBonusGame);
		}
		private void OnSharerComplete()
		{
			/* ここで他の表示をしないように大きさを0にする */
			this.transform.localScale = Vector3.zero;

			// オーバーレイマネージャを消す
			// こうしないとOpen状態で始まってしまう
			SingletonMonoBehaviour<OverlayManager>.Instance.Close (null, false);

			// ボーナスを開始する
			SingletonMonoBehaviour<InGameSceneManager>.Instance.StartBonus (false);
		}
		private void OnSharerCancel()
		{
			Debug.Log("sharer canceled.");
		}

		public void SendTwitterEvolution()
		{
			// Like Capture for Facebook and LINE, nothing is sent without a collection item.
			if (collectionItem == null) {
				return;
			}
			// 画像を送る
			string url = SingletonMonoBehaviour<ResourceManager>.Instance.GetSNSPath(collectionItem.id);
			// Twitter sends the stored SNS image path directly, while Facebook and LINE first
			// capture the item and send from the capture callback.
			gameObject.GetComponentInChildren<SocialSharerManager>().SendTwitter(SingletonMonoBehaviour<MasterDataManager>.Instance.Language.getText("twitter_evolution"), null, url);
		}

		public void SendFacebookEvolution()
		{
			// 画像を送る
			// この時点で画像は保存できていない
			SingletonMonoBehaviour<CharacterCapture>.Instance.Capture (collectionItem, delegate() {
				// The capture path depends on both the item id and whether the item is a complete
				// item.
				string url = SingletonMonoBehaviour<ResourceManager>.Instance.GetCollectionItemCapturePath(collectionItem.id, collectionItem.IsCompleteItem());
				gameObject.GetComponentInChildren<SocialSharerManager>().SendFacebook(SingletonMonoBehaviour<MasterDataManager>.Instance.Language.getText("facebook_evolution"), null, url);
			});
		}
		public void SendLineEvolution()
		{
			// 画像を送る
			// この時点で画像は保存できていない
			SingletonMonoBehaviour<CharacterCapture>.Instance.Capture (collectionItem, delegate() {
				string url = SingletonMonoBehaviour<ResourceManager>.Instance.GetCollectionItemCapturePath(collectionItem.id, collectionItem.IsCompleteItem());
				gameObject.GetComponentInChildren<SocialSharerManager>().SendLine(SingletonMonoBehaviour<MasterDataManager>.Instance.Language.getText("line_evolution"), null,  url);
			});
		}
	}
}
