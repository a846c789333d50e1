/*
 * Holds the isEnablePublish flag that gates ReviewManager.ReviewCheck. Start reads a check URL
 * from master data and calls EnableCheck, which sets the flag and raises OnEnablePublish. Update
 * reruns EnableCheck every checkInterval seconds while the flag is false and no error was
 * recorded. WaitForRequest handles a WWW response: an error stops the retries, and a body of 0
 * enables publishing.
 */
using UnityEngine;
using System.Collections;
using jp.co.Fentatro.CQGrowApp.Common;
using UnityEngine.Serialization;
using UnityEngine.Events;

namespace jp.co.Fentatro.CQGrowApp {
	public class ReviewPublishChecker : SingletonMonoBehaviour<ReviewPublishChecker> {
#region InspectorParams
		[HideInInspector]
		public bool isEnablePublish = false; //レビュー表示が可能かどうか
		
		/// <summary>
		/// Seconds accumulated since the last check. It is reset after each retry, so with a 10
		/// second interval a retry runs on the first frame after more than 10 seconds have passed.
		/// </summary>
		[HideInInspector]
		public float elapsedTime = 0;
		
		public float checkInterval = 10.0f; //可否確認を再実行するまでの間隔
		
		public bool isDebug = false; //デバッグモード使用中か
		
		public bool isAllowDebugEnablePublish = false; //デバッグ表示を強制的に出現させるか
		
		//コールバック系
		[System.Serializable]
		public class OnEnablePublishEvent : UnityEvent {}
		[SerializeField, FormerlySerializedAs("OnEnablePublishEvent")]
		protected OnEnablePublishEvent onEnablePublishEvent = new OnEnablePublishEvent();
		public OnEnablePublishEvent OnEnablePublish { get { return this.onEnablePublishEvent; } set { this.onEnablePublishEvent = value; } }
		
#endregion
#region PrivateParams
		
		private string enableCheckUrl = string.Empty;
		
		/// <summary>
		/// Once true, Update stops retrying for the rest of this object's life.
		/// </summary>
		private bool foundError = false;
#endregion
		
		void Start()
		{
			enableCheckUrl = MasterDataManager.Instance.GameSystem.adEnableCheckUrl;
			
			EnableCheck();
			
		}
		
		void Update()
		{	
			//レビュー可能かが取得できていない場合は確認を定期的に実行
			if( this.isEnablePublish == false && foundError == false )
			{
				elapsedTime += Time.deltaTime;
				if( elapsedTime > checkInterval )
				{
					EnableCheck();
					this.elapsedTime = 0;
				}
			}
			
		}
		
		void EnableCheck()
		{
			//リクエストの代わりに強制的に有効化
			this.isEnablePublish = true;
			// Listeners run on every EnableCheck call, so they can fire more than once if it is
			// called again.
			onEnablePublishEvent.Invoke();
		}
		
		IEnumerator WaitForRequest(WWW www)
		{
			yield return www;
			
			
			if( www.error != null )
			{
			//エラー
			Debug.Log("WWW Error: "+www.error);
			// Recording the error makes Update stop polling while the flag is still false.
			foundError = true;
			}
			else
			{
			//正常
			//www.text で取得したテキストを扱う。
				if( int.Parse( www.text ) == 0 )
				{
					this.isEnablePublish = true;
					onEnablePublishEvent.Invoke();
				}

			}
			
		}
		
	}
}
