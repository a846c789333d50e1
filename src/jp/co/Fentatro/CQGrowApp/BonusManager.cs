/*
 * Runs the bonus banner cycle on the main screen. Once the timer passes the start interval, it
 * creates the banner under the UI root. A share event from the banner starts the bonus and
 * restarts the cycle. After the first display, a missing banner is shown again once it has been
 * absent longer than the pop-up interval. Suspending freezes Update and passes Suspend or Resume
 * on to a live banner.
 */
using jp.co.Fentatro.CQGrowApp.Common;
using UnityEngine;

namespace jp.co.Fentatro.CQGrowApp
{

	public class BonusManager : SingletonMonoBehaviour<BonusManager>
	{
		/// <summary>
		/// Counts from Reset or the last StartBonus; it is consulted only until the cycle starts.
		/// </summary>
		private GameTimer lastBonusTimer;

		private float bonusBannerPopUpStartInterval;

		private float bonusBannerPopUpInterval;

		private float bonusBannerEnableTimeLimit;

		/// <summary>
		/// Seconds with no banner shown since the cycle started; zeroed by Reset and by the
		/// banner's finish-display event.
		/// </summary>
		private float bonusBannerDisableTime;

		/// <summary>
		/// Switches Update from waiting on lastBonusTimer to re-showing the banner; StartBonus
		/// clears it.
		/// </summary>
		private bool isBonusBannerDisplayActionStarted;

		private GameObject _banner;

		[SerializeField]
		private GameObject bonusBanner;

		private bool isSuspendBonusBannerDisplay;

		public bool IsBonusBannerDisplay
		{
			get
			{
				// Unity's overloaded comparison also makes this false once the instance is
				// destroyed, not only after CloseBonusBanner clears the field.
				return _banner != null;
			}
		}

		protected override void Initialize()
		{
			base.Initialize();
			// Reset runs first, so any earlier banner is closed and a fresh timer starts before
			// the intervals are read.
			Reset();
			GameSystemMaster gameSystem = MasterDataManager.Instance.GameSystem;
			bonusBannerPopUpStartInterval = gameSystem.bonusBannerPopUpStartInterval;
			bonusBannerPopUpInterval = gameSystem.bonusBannerPopUpInterval;
			bonusBannerEnableTimeLimit = gameSystem.bonusBannerEnableTimeLimit;
		}

		public void Reset()
		{
			CloseBonusBanner();
			lastBonusTimer = new GameTimer();
			isBonusBannerDisplayActionStarted = false;
			isSuspendBonusBannerDisplay = false;
			bonusBannerDisableTime = 0f;
		}

		private void Update()
		{
			// bonusBannerDisableTime grows only in this method, so it stands still while suspended
			// or away from the main screen.
			if (isSuspendBonusBannerDisplay || InGameSceneManager.Instance.screenState != InGameSceneManager.ScreenState.Main)
			{
				return;
			}
			if (isBonusBannerDisplayActionStarted)
			{
				if (!IsBonusBannerDisplay)
				{
					bonusBannerDisableTime += Time.deltaTime;
					// Example: with an interval of 5, frames of 0.02s reach 5.02 after 251 absent
					// frames, and the banner is created again.
					if (bonusBannerDisableTime > bonusBannerPopUpInterval)
					{
						DisplayBonusBanner();
					}
				}
			}
			else if (lastBonusTimer.GetTotalSeconds() > bonusBannerPopUpStartInterval)
			{
				Debug.Log("start display isSuspendBonusBannerDisplay:" + isSuspendBonusBannerDisplay);
				isBonusBannerDisplayActionStarted = true;
				DisplayBonusBanner();
			}
		}

		private void DisplayBonusBanner()
		{
			_banner = Object.Instantiate(bonusBanner);
			_banner.transform.SetParent(InGameSceneManager.Instance.uiRoot.transform, false);
			SharerManager sharerManager = _banner.GetComponent<SharerManager>();
			sharerManager.LimitTime = bonusBannerEnableTimeLimit;
			sharerManager.OnShare.AddListener(StartBonus);
			// Zeroing here makes the next pop-up wait a full interval after the banner finishes.
			sharerManager.OnFinishDisplay.AddListener(delegate
			{
				bonusBannerDisableTime = 0f;
			});
		}

		public void CloseBonusBanner()
		{
			if (_banner != null)
			{
				_banner.GetComponent<SharerManager>().Close();
			}
			_banner = null;
		}

		public void StartBonus()
		{
			// Clearing the flag and restarting the timer puts Update back into the start-interval
			// wait.
			isBonusBannerDisplayActionStarted = false;
			lastBonusTimer.ResetTimer();
			InGameSceneManager.Instance.StartBonus(false);
		}

		public void StopBonus()
		{
			Debug.Log("stop bonus");
		}

		public void SuspendBonusBannerDisplay()
		{
			isSuspendBonusBannerDisplay = true;
			if (IsBonusBannerDisplay)
			{
				_banner.GetComponent<SharerManager>().Suspend();
			}
		}

		public bool IsSuspendBonusBannerDisplay()
		{
			return isSuspendBonusBannerDisplay;
		}

		public void ResumeBonusBannerDisplay()
		{
			isSuspendBonusBannerDisplay = false;
			if (IsBonusBannerDisplay)
			{
				_banner.GetComponent<SharerManager>().Resume();
			}
		}
	}
}
