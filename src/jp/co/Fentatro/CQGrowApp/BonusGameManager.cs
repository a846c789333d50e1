/*
 * Runs the bonus mini-game from start to finish. StartBonus moves the camera to the bonus stage
 * and shows a start panel; closing that panel creates the countdown timer and optionally spends
 * one store currency. While the game is running and no overlay content is active, Update fires
 * throttled hit effects on clicks or swipes and spawns enemies on a fixed interval. When the timer
 * runs out, Finish shows an end panel; closing it returns camera, UI, banners and music to the
 * main stage and raises OnFinish. ResetBonusGame prepares the stage beforehand by switching the UI
 * and filling it with bonusTargetMax targets.
 */
using System;
using System.Collections.Generic;
using jp.co.Fentatro.CQGrowApp.Common;
using Soomla.Store;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace jp.co.Fentatro.CQGrowApp
{
	public class BonusGameManager : SingletonMonoBehaviour<BonusGameManager>
	{
		[SerializeField]
		private Battery battery;
		[SerializeField]
		private TargetSpowner targetSpowner;
		[SerializeField]
		private PopUpViewManager bonusStartPanel;
		[SerializeField]
		private PopUpViewManager bonusEndPanel;
		[SerializeField]
		private GameObject bonusTime;

		[Serializable]
		public class OnFinishEvent : UnityEvent
		{

		}

		[SerializeField]
		[FormerlySerializedAs("OnFinish")]
		protected OnFinishEvent onFinish = new OnFinishEvent();

		public OnFinishEvent OnFinish
		{
			get { return onFinish; }
			set { onFinish = value; }
		}

		private bool isBonusGameStarted = false;
		private CollectionItem bonusEnemy;
		private float bonusEnemySpownInterval = 0.1f;
		private float bonusEnemySpownIntervalTimer = 0;
		private float hitInterval = 0.03f;
		private float hitIntervalTimer = 0;

		void Update()
		{
			if (!isBonusGameStarted || SingletonMonoBehaviour<OverlayManager>.Instance.IsContentActive())
				return;

			if (Input.GetMouseButtonDown(0) || BaseCameraController.IsSwipeOnUi())
			{
				EmitHitEffect();
			}

			SpownBonusEnemy();
		}

		public void ResetBonusGame()
		{
			isBonusGameStarted = false;
			bonusEnemySpownIntervalTimer = 0;
			// Starting the timer at the interval lets the first hit after a reset fire at once.
			hitIntervalTimer = hitInterval;

			if (SingletonMonoBehaviour<OverlayManager>.Instance.isActiveAndEnabled)
			{
				SingletonMonoBehaviour<OverlayManager>.Instance.Close(null);
			}
			SingletonMonoBehaviour<UIManager>.Instance.SwitchUI(UIManager.UIType.Bonus);
			SingletonMonoBehaviour<BonusManager>.Instance.SuspendBonusBannerDisplay();
			SingletonMonoBehaviour<BonusManager>.Instance.CloseBonusBanner();

			ResetBonusEnemy();
		}

		public void StartBonus(bool isUseStoreItem)
		{
			SingletonMonoBehaviour<CameraChanger>.Instance.MoveMainStageToGoingBonusStage();
			AudioManager.PlaySound("Bonus");
			GameObject startBonusPanel = SingletonMonoBehaviour<OverlayManager>.Instance.AddItem(bonusStartPanel.gameObject);
			startBonusPanel.GetComponent<PopUpViewManager>().OnClose.AddListener(() =>
			{
				SetUpBonusTimer();
				if (isUseStoreItem)
				{
					UseStoreItem();
				}
				SingletonMonoBehaviour<OverlayManager>.Instance.Close(null);
			});
			// The flag is set before the start panel closes; Update still returns early while
			// OverlayManager reports active content.
			isBonusGameStarted = true;
		}

		private void ResetBonusEnemy()
		{
			int level = SingletonMonoBehaviour<GameLevelManager>.Instance.Level;
			// The enemy type depends on the current level and story route.
			bonusEnemy = SingletonMonoBehaviour<CollectItemManager>.Instance.Get(level, SingletonMonoBehaviour<StoryRouteManager>.Instance.storyRoute);
			targetSpowner.BonusClear();
			for (int i = 0, max = SingletonMonoBehaviour<MasterDataManager>.Instance.GameSystem.bonusTargetMax; i < max; i++)
			{
				targetSpowner.BonusSpown(bonusEnemy);
			}
		}

		private void SetUpBonusTimer()
		{
			var timer = Instantiate(bonusTime);
			timer.transform.SetParent(SingletonMonoBehaviour<InGameSceneManager>.Instance.uiRoot.transform, false);
			timer.GetComponent<BonusTimer>().OnTimeUp.AddListener(() =>
			{
				Destroy(timer);
				Finish();
			});
		}

		private void EmitHitEffect()
		{
			// Time accrues only on frames with a click or swipe. At 60 fps each frame adds about
			// 0.017 s, so a steady swipe fires every second frame once past 0.03.
			hitIntervalTimer += Time.deltaTime;
			if (hitIntervalTimer < hitInterval) return;

			AudioManager.PlaySFX(108);

			List<CameraChanger.HittedTarget> targets = SingletonMonoBehaviour<CameraChanger>.Instance.GetHittedTargets();
			foreach (var target in targets)
			{
				target.controller.HitActionBonus(target.hitPosition);
			}

			hitIntervalTimer = 0;
		}

		private void SpownBonusEnemy()
		{
			bonusEnemySpownIntervalTimer += Time.deltaTime;
			// At most one enemy spawns per frame, and time past the 0.1 s interval is dropped when
			// the timer resets.
			if (bonusEnemySpownIntervalTimer < bonusEnemySpownInterval) return;
			targetSpowner.BonusSpown(bonusEnemy);
			bonusEnemySpownIntervalTimer = 0;
		}

		public void Finish()
		{
			isBonusGameStarted = false;
			AudioManager.PlaySFX(110);
			GameObject endBonusPanel = SingletonMonoBehaviour<OverlayManager>.Instance.AddItem(bonusEndPanel.gameObject);
			endBonusPanel.GetComponent<PopUpViewManager>().OnClose.AddListener(() =>
			{
				SingletonMonoBehaviour<InGameSceneManager>.Instance.screenState = InGameSceneManager.ScreenState.Main;

				SingletonMonoBehaviour<CameraChanger>.Instance.MoveGoingBonusStageToMainStage();
				SingletonMonoBehaviour<BonusManager>.Instance.ResumeBonusBannerDisplay();
				targetSpowner.BonusClear();

				SingletonMonoBehaviour<UIManager>.Instance.SwitchUI(UIManager.UIType.Main);
				AudioManager.PlaySound("Home");
				onFinish.Invoke(); // ボーナス終了
			});
		}

		private bool UseStoreItem()
		{
			// Takes one unit of the first currency listed in the store.
			string itemId = StoreInfo.Currencies[0].ItemId;
			StoreInventory.TakeItem(itemId, 1);
			return true;
		}
	}
}
