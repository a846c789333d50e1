/*
 * Share panel popup. Awake subscribes to the social sharer's done and cancel events for twitter,
 * facebook and line, fills two localized labels, and moves the texture camera to the character
 * number worked out from the current level and story route. A finished share closes and destroys
 * the panel, then raises onShare. OnClickClose only plays CloseTweener; the panel closes when
 * TweenerFinished is called, and then without raising onShare.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;
using jp.co.Fentatro.CQGrowApp.Common;


namespace jp.co.Fentatro.CQGrowApp
{
    public class SharerPanelManager : PopUpViewManager 
	{
		[SerializeField]
		private UnityEngine.UI.TweenMain CloseTweener;

		[SerializeField]
		private Text shareBonusComment;

		[SerializeField]
		private Text shareInfomation;

		//シェアマネージャ 
		private SocialSharerManager _socialManager;

		[SerializeField]
		[FormerlySerializedAs("OnShare")]
		public ShareEvent onShare = new ShareEvent();

		[SerializableAttribute]
		public class ShareEvent : UnityEvent { }

		void Awake()
		{
			// Needs a SocialSharerManager on this object or one of its children.
			_socialManager = gameObject.GetComponentInChildren<SocialSharerManager>();

			// 通常シェアのハンドル
			_socialManager.twitterDone += ExecShare;
			_socialManager.facebookDone += ExecShare;
			_socialManager.lineDone += ExecShare;

			//キャンセル時のハンドル
			_socialManager.twitterCancel += Cancel;
			_socialManager.facebookCancel += Cancel;
			_socialManager.lineCancel += Cancel;

			LanguageMaster language = SingletonMonoBehaviour<MasterDataManager>.Instance.Language;
			shareBonusComment.text = language.getText("share_bonus_comment");
			shareInfomation.text = language.getText("share_infomation");

			// The character number depends on both the current level and the story route, so the
			// camera shows the matching character.
			int no = CollectionBookCharacter.GetNo(SingletonMonoBehaviour<GameLevelManager>.Instance.Level, SingletonMonoBehaviour<StoryRouteManager>.Instance.storyRoute);
			SingletonMonoBehaviour<CameraChanger>.Instance.SetTextureCameraPosition(no);
		}

		public void OnClickClose()
		{
			CloseTweener.PlayForward();
		}

		public void TweenerFinished()
		{
			// The base Close plays the sound, runs onClose listeners such as SharerManager.Resume,
			// and then destroys the object.
			Close();
			Destroy(gameObject);
		}

		private void ExecShare()
		{
			TweenerFinished();
			// onShare fires after onClose, so a listener on both events sees the close first.
			onShare.Invoke();
		}

		private void Cancel()
		{
		}
	}
}
