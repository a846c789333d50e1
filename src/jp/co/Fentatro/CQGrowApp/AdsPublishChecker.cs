/*
 * Marks ads as publishable and raises OnEnablePublish, which AdsManager uses to initialize its
 * controllers. Start reads the check URL from master data and runs EnableCheck at once.
 * EnableCheck sets isEnablePublish and fires the event, so the retry loop in Update stops after
 * that first call, since it runs only while publishing is disabled and no error was seen.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.Serialization;
using jp.co.Fentatro.CQGrowApp.Common;

namespace jp.co.Fentatro.CQGrowApp {
    public class AdsPublishChecker : SingletonMonoBehaviour<AdsPublishChecker>
    {
		// チェック結果
		public bool isEnablePublish;

		// 経過時間
		public float elapsedTime;

		// チェック間隔(秒)
		public float checkInterval = 10;

		// デバッグオン
		public bool isDebug;

		// デバッグでも広告を入れるモード
		public bool isAllowDebugEnablePublish;

		// エラー中のフラグ
		private bool foundError;

		private string enableCheckUrl = string.Empty;

		[Serializable]
		public class OnEnablePublishEvent : UnityEvent
		{
		}

		[SerializeField]
		[FormerlySerializedAs("OnEnablePublishEvent")]
		protected OnEnablePublishEvent onEnablePublishEvent = new OnEnablePublishEvent();

		public OnEnablePublishEvent OnEnablePublish
		{
			get { return onEnablePublishEvent; }
			set { onEnablePublishEvent = value; }
		}

		/// <summary>
		/// 初回
		/// </summary>
		private void Start() {
			enableCheckUrl = SingletonMonoBehaviour<MasterDataManager>.Instance.GameSystem.adEnableCheckUrl;
			EnableCheck();
		}

		/// <summary>
		/// 毎フレーム
		/// </summary>
		private void Update ()
		{
			if(!isEnablePublish && !foundError)
			{
				elapsedTime += Time.deltaTime;

				if(elapsedTime > checkInterval)
				{
					EnableCheck();
					elapsedTime = 0;
				}
			}
		}

		private void EnableCheck()
		{
			isEnablePublish = true;
			// A UnityEvent does not replay, so listeners added after this call miss it.
			onEnablePublishEvent.Invoke();
		}

		private IEnumerator WaitForRequest(WWW www)
		{
			yield return www;
			// check for errors
			if (www.error != null)
			{
				Debug.Log("WWW Error: "+ www.error);
				foundError = true;
			} else if(Int32.Parse(www.text) == 0) {
				isEnablePublish = true;
				onEnablePublishEvent.Invoke();
			}
		}
	}

}
