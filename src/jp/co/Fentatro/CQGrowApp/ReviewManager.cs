/*
 * Counts app accesses in PlayerPrefs and shows a review dialog through the overlay manager once
 * the count reaches a threshold from master data. The saved ReviewStatus stops the prompt for good
 * after a DONE or CANCEL choice. Awake restores the count and status, and Start reads the store
 * URLs and threshold, so ReviewCheck should run only after Start. ReviewDone opens the store page
 * for the platform. When asked, it also sets a flag so that the next focus regain shows a bonus
 * overlay and raises OnComplete.
 */
using UnityEngine;
using jp.co.Fentatro.CQGrowApp.Common;
using UnityEngine.Serialization;
using UnityEngine.Events;

namespace jp.co.Fentatro.CQGrowApp {
	public class ReviewManager : SingletonMonoBehaviour<ReviewManager> {
		public enum ReviewStatus {
			NONE = 0,
			DONE,
			CANCEL,
		}

		/// <summary>
		/// PlayerPrefs keys: one holds the running access count, the other the ReviewStatus stored
		/// as an int (0 NONE, 1 DONE, 2 CANCEL).
		/// </summary>
		static readonly string KEY_COUNT = "key_access_count";
		static readonly string KEY_REVIEW_DONE = "key_review_done";

		string androidReviewUrl;
		string iOSReviewUrl;


		/// <summary>
		/// Threshold for ReviewCheck. With 5 and a saved count of 0, calls one to four only save
		/// the count and the fifth opens the dialog. A value of 0 or less opens it on every
		/// eligible call.
		/// </summary>
		int ReviewCount;

		[SerializeField]
		GameObject ReviewDialog;

		[System.Serializable]
		public class CancelEvent : UnityEvent {}
		[SerializeField]
		protected CancelEvent onCancel = new CancelEvent();
		public CancelEvent OnCancel {
			get { return this.onCancel; }
			set { this.onCancel = value; }
		}

		[System.Serializable]
		public class CompleteEvent : UnityEvent {}
		[SerializeField]
		protected CompleteEvent onComplete = new CompleteEvent();
		public CompleteEvent OnComplete {
			get { return this.onComplete; }
			set { this.onComplete = value; }
		}


		[SerializeField]
		GameObject GiveBonusItemInfo;

		int _accessCount;
		ReviewStatus _reviewStatus;

		/// <summary>
		/// Set by ReviewDone(true) and consumed by the next OnApplicationFocus(true), so the bonus
		/// is given once per store visit.
		/// </summary>
		bool isComplete;

		void Awake()
		{
			_accessCount = PlayerPrefs.GetInt(KEY_COUNT,0);
			_reviewStatus = (ReviewStatus)PlayerPrefs.GetInt (KEY_REVIEW_DONE, 0);
		}

		void Start()
		{
			var item = MasterDataManager.Instance.GameSystem;

			androidReviewUrl = item.androidReviewUrl;
			iOSReviewUrl = item.iOSReviewUrl;
			ReviewCount = item.reviewTermTriggerCount;
		}


		// 規定回数アクセスでレビューダイアログを表示
		public bool ReviewCheck()
		{
			bool r = false;
			
			//デバッグ抑止
			if( ReviewPublishChecker.Instance.isEnablePublish == false )
			{
				return r;
			}
			
			// レビュー状況判定
			if ( 
			    _reviewStatus == ReviewStatus.DONE
			    || _reviewStatus == ReviewStatus.CANCEL 
			   ){
				return r;
			}

			// The counter only advances while publishing is enabled and the status is still NONE.
			_accessCount++;

			if (_accessCount >= ReviewCount) {
				// The reset is not written here. SaveCount is attached to the dialog's OnClose, so
				// the zero is stored only when that event fires.
				_accessCount = 0;

				GameObject go = OverlayManager.Instance.AddItem( ReviewDialog );

				ReviewDialogManager dlg = go.GetComponent<ReviewDialogManager>();

				dlg.OnClose.AddListener( SaveCount );

				dlg.Open();

				r = true;
			} else {
				// Below the threshold each increment is written at once, so progress survives
				// restarts.
				SaveCount();
			}

			return r;
		}


		public void ReviewCancel()
		{
			_reviewStatus = ReviewStatus.CANCEL;
			PlayerPrefs.SetInt (KEY_REVIEW_DONE,(int)_reviewStatus);

			onCancel.Invoke ();
		}

		


		public void ReviewDone(bool setComplete)
		{
			string reviewUrl = string.Empty;

			// Every platform other than IPhonePlayer, the editor included, gets the Android URL.
			reviewUrl = Application.platform == RuntimePlatform.IPhonePlayer ? iOSReviewUrl : androidReviewUrl;

			if (setComplete) {
				isComplete = true;
			} else {
				isComplete = false;
			}
		
			Application.OpenURL (reviewUrl);

			// DONE is recorded as soon as the URL is opened, whatever the user does in the store,
			// and it stops further ReviewCheck prompts.
			_reviewStatus = ReviewStatus.DONE;
			PlayerPrefs.SetInt (KEY_REVIEW_DONE,(int)_reviewStatus);
		}
		
		void OnApplicationFocus( bool isFocus )
		{
			// Focus events also fire on losing focus. Only a regain with the flag set gives the
			// bonus, and the flag is cleared first so it fires once.
			if (isComplete) {
				if (isFocus) {
					
					// The bonus overlay prefab is optional, but OnComplete is invoked either way.
					if( GiveBonusItemInfo != null )
					{
						OverlayManager.Instance.AddItem( GiveBonusItemInfo );
					}
					
					
					isComplete = false;
					onComplete.Invoke ();

				}
			}
		}
		
		void SaveCount()
		{
			PlayerPrefs.SetInt( KEY_COUNT, _accessCount );
		}
		
	}
}
