/*
 * Share banner with a countdown. A GameTimer is created in Awake, and each frame the label shows
 * the whole seconds left of LimitTime; once the time is used up, the finish tween plays. Tapping
 * the banner pauses the timer and opens a SharerPanel through OverlayManager. Closing the panel
 * resumes the timer, while a completed share closes the banner, raising onFinishDisplayEvent and
 * then onShareEvent.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using jp.co.Fentatro.CQGrowApp.Common;

namespace jp.co.Fentatro.CQGrowApp
{
    /// <summary>
    /// 共有時の倍率UIを管理する
    /// </summary>
    public class SharerManager : MonoBehaviour
	{
		#region Inspector
		[SerializeField]
		private Text text;
		[SerializeField]
		private UnityEngine.UI.TweenMain finishTweener; //終了時の演出用

		[SerializeField]
		private GameObject SharerPanel;

		[SerializeField]
		[FormerlySerializedAs("OnFinishDisplay")]
		protected OnFinishDisplayEvent onFinishDisplayEvent = new OnFinishDisplayEvent();

		[SerializeField]
		[FormerlySerializedAs("OnShare")]
		protected OnShareEvent onShareEvent = new OnShareEvent();

		[SerializableAttribute]
		public class OnFinishDisplayEvent : UnityEvent { }
		[SerializableAttribute]
		public class OnShareEvent : UnityEvent { }
		#endregion
		public float LimitTime = 10.0f; //残り時間
		private GameTimer timer;

		public OnFinishDisplayEvent OnFinishDisplay
		{
			set { onFinishDisplayEvent = value; }
			get { return onFinishDisplayEvent; }
		}
		public OnShareEvent OnShare
		{
			set { onShareEvent = value; }
			get { return onShareEvent; }
		}

		void Awake()
		{
			timer = new GameTimer();
			setText();
		}

		void Update()
		{
			// While the timer is suspended the label is not refreshed, so it keeps the value shown
			// when the panel opened.
			if (timer.IsSuspend()) return;

			setText();
			if (timer.GetTotalSeconds() >= LimitTime)
			{
				// PlayForward is called again every frame for as long as the timer keeps running
				// past the limit.
				finishTweener.PlayForward();
			}
		}

		//経過時間から残り時間を出力する
		void setText()
		{

			LanguageMaster language = SingletonMonoBehaviour<MasterDataManager>.Instance.Language;

			string str = language.getText("share_banner_count");
			// Example: LimitTime 10 with 3.2 s elapsed gives ceil(6.8) = 7, shown as "07" in place
			// of "##"; past the limit the value is held at 0.
			int sec = Mathf.CeilToInt(LimitTime - (float)timer.GetTotalSeconds());
			sec = sec >= 0 ? sec : 0; //0秒以下はそのまま０にする
			text.text = str.Replace("##", string.Format("{0:D2}", sec));
		}

		public void Suspend()
		{
			timer.Suspend();
		}

		public void Resume()
		{
			timer.Resume();
		}

		void ShareExec()
		{
			// Destroy takes effect at the end of the frame, so onShareEvent still fires within
			// this same call.
			Close();
			onShareEvent.Invoke();
		}

		public void Close()
		{
			onFinishDisplayEvent.Invoke();
			Destroy(gameObject);
		}

		public void OnClickBanner()
		{
			SingletonMonoBehaviour<CGoogleAnalytics>.Instance.Tracking("bonusstage", "bonus", "button");
			Suspend();
			// AddItem returns a clone of SharerPanel, so the listeners are attached to that clone,
			// not to the prefab.
			GameObject panelObj = SingletonMonoBehaviour<OverlayManager>.Instance.AddItem(SharerPanel);
			SharerPanelManager panel = panelObj.GetComponent<SharerPanelManager>();
			// Resume runs whenever the panel closes, including after a share.
			panel.OnClose.AddListener(Resume);
			panel.onShare.AddListener(ShareExec);
			panel.Open();
		}
	}
}
