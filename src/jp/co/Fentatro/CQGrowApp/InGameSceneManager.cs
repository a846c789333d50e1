/*
 * Runs the in-game home scene. On start it hooks shared singleton managers so that changes to
 * items, experience and level are saved, then picks one of four boot paths: help on first boot,
 * the ending at max level, a pending route selection, or a normal start with ads. Using an item
 * adds experience to the level manager at once, but the gauge only advances when the flying soul
 * reaches the brazier; the gauge's own level-up then starts either the ending or the evolution
 * coroutine. That coroutine finishes by invoking onFinishEvolution, which leads to the evolution
 * info popup and then the story view. screenState is shared by these paths, and Update acts only
 * in the GoingOut state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using jp.co.Fentatro.CQGrowApp.Common;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Serialization;
using Soomla.Store;

namespace jp.co.Fentatro.CQGrowApp {
	public class InGameSceneManager : SceneManager<InGameSceneManager> {

		[System.Serializable]
		public class OnFinishEvolutionEvent : UnityEvent { }

		/// <summary>
		/// The attribute lets data stored under the name OnFinishEvolution load into this field.
		/// </summary>
		[FormerlySerializedAs("OnFinishEvolution")]
		[SerializeField]
		protected OnFinishEvolutionEvent onFinishEvolution = new OnFinishEvolutionEvent();
		/// <summary>
		/// The setter replaces the whole event object, so the listener Start added to the earlier
		/// instance is no longer invoked.
		/// </summary>
		public OnFinishEvolutionEvent OnFinishEvolution {
			get {
				return this.onFinishEvolution;
			}
			set {
				this.onFinishEvolution = value;
			}
		}

		[SerializeField]
		Battery battery;

		[SerializeField]
		TargetSpowner targetSpowner;

		[SerializeField]
		PopUpViewManager evolutionInfomation;

		[SerializeField]
		PopUpViewManager storyView;

		[SerializeField]
		PopUpViewManager storyRouteView;

		[SerializeField]
		PopUpViewManager storyRouteSelectPanel;

		[SerializeField]
		PopUpViewManager collectionBook;

		[SerializeField]
		PopUpViewManager clearInfomation;

		[SerializeField]
		PopUpViewManager smallItemZeroMoviePanel;

		[SerializeField]
		PopUpViewManager largeItemZeroMoviePanel;

		[SerializeField]
		GameObject endingPanel;

		[SerializeField]
		GameObject help;

		[SerializeField]
		GameObject soul;

		[SerializeField]
		GameObject soulRed;

		[SerializeField]
		GameObject expGauge;

		[SerializeField]
		GameObject levelupEffect;

		[SerializeField]
		GameObject brazier;

		[SerializeField]
		GameObject levelUpText;

		/// <summary>
		/// Update reacts only to GoingOut. LevelUp is set for the length of the evolution
		/// coroutine, Bonus by StartBonus, and Main is restored by the back button and at the end
		/// of the evolution.
		/// </summary>
		public enum ScreenState {
			Main, GoingOut, LevelUp, Bonus
		}
		public ScreenState screenState;

		float _bulletInterval;

		/// <summary>
		/// Holds the currently spawned stage so that ShowStage can destroy it before spawning the
		/// next one.
		/// </summary>
		GameObject stage;

		override
		protected void Start() {
			base.Start();
			AudioManager.PlaySound("Home");

			// Any change to possessed items or stocked items is saved at once.
			SingletonMonoBehaviour<ExpItemManager>.Instance.OnUpdatePossessionItem.AddListener((ExpItem item) => {
				Save();
			});
			SingletonMonoBehaviour<ExpItemManager>.Instance.OnUpdateStockItem.AddListener((ExpItem item) => {
				Save();
			});
			// Reacts to the level manager's own level-up event, separate from the gauge's level-up
			// hooked just below. It locks the main UI, suspends items, removes enemies, refills
			// the stock and saves.
			SingletonMonoBehaviour<GameLevelManager>.Instance.OnLevelUp.AddListener(() => {
				SingletonMonoBehaviour<UIManager>.Instance.SetInteractable(UIManager.UIType.Main, false);
				SingletonMonoBehaviour<ExpItemManager>.Instance.Suspend();
				this.targetSpowner.EnemyClear();
				SingletonMonoBehaviour<ExpItemManager>.Instance.StockFullCharge();
				Save();
			});
			this.expGauge.GetComponent<ExpGauge>().OnLevelUp.AddListener(this.OnLevelUp);
			SingletonMonoBehaviour<GameLevelManager>.Instance.OnUpdateCurrentExp.AddListener(() => {
				Save();
			});

			// While an overlay is open, the bonus banner is suspended, and the ad banner is hidden
			// except on first boot. On close, the bonus banner resumes only if it was suspended.
			SingletonMonoBehaviour<OverlayManager>.Instance.OnOpen.AddListener(() => {
				SingletonMonoBehaviour<BonusManager>.Instance.SuspendBonusBannerDisplay();
				if (!IsFirstBoot()) {
					SingletonMonoBehaviour<AdsManager>.Instance.BannerHide();
				}
			});
			SingletonMonoBehaviour<OverlayManager>.Instance.OnClose.AddListener(() => {
				if (SingletonMonoBehaviour<BonusManager>.Instance.IsSuspendBonusBannerDisplay()) {
					SingletonMonoBehaviour<BonusManager>.Instance.ResumeBonusBannerDisplay();
				}
				if (!IsFirstBoot()) {
					SingletonMonoBehaviour<AdsManager>.Instance.BannerShow();
				}
			});

			// The gauge's fill progress drives the brazier's scale.
			expGauge.GetComponent<ExpGauge>().OnProgress.AddListener((float progress) => {
				this.brazier.GetComponent<BrazierController>().SetScale(progress);
			});

			// If a route choice is pending, StartRouteSelect takes over, and it resumes items
			// itself once a route is fixed. Otherwise items resume here before the info popup
			// opens.
			this.onFinishEvolution.AddListener(() => {
				if (SingletonMonoBehaviour<StoryRouteManager>.Instance.isRouteSelecting) {
					this.StartRouteSelect();
				} else {
					SingletonMonoBehaviour<ExpItemManager>.Instance.Resume();
					Save();
					this.OpenEvolutionInfomation();
				}
			});

			SoomlaStore.Initialize(new SoomlaAssets());
			// The checks run in order: first boot wins over max level, and max level wins over a
			// pending route selection. In the normal path, home ads and the start interstitial are
			// shown only when ReviewCheck returns false.
			if (IsFirstBoot()) {
				SingletonMonoBehaviour<ResourceManager>.Instance.RemoveAllCache();
				SingletonMonoBehaviour<CGoogleAnalytics>.Instance.Tracking("boot", "initial", "boot");
                var stockItem = SingletonMonoBehaviour<CollectItemManager>.Instance.Get(1, StoryRouteManager.Route.Main);
				this.OpenHelp();
			} else if (SingletonMonoBehaviour<GameLevelManager>.Instance.IsMaxLevel()) {
				this.StartEnding();
			} else if (SingletonMonoBehaviour<StoryRouteManager>.Instance.isRouteSelecting) {
				this.StartRouteSelect();
			} else {
				if (!SingletonMonoBehaviour<ReviewManager>.Instance.ReviewCheck()) {
					SingletonMonoBehaviour<AdsManager>.Instance.ShowHome();
					SingletonMonoBehaviour<AdsManager>.Instance.ShowInst("ApplicationStartInst");
				}
				SingletonMonoBehaviour<CGoogleAnalytics>.Instance.Tracking("boot", "normal", "boot");
			}

			// This tail runs after every branch, so the characters, stage and main UI are always
			// set up.
			targetSpowner.ResetPossessionCharacter();
			ShowStage();
			SingletonMonoBehaviour<UIManager>.Instance.SwitchUI(UIManager.UIType.Main);
		}

		void Update() {
			switch (this.screenState) {
			case ScreenState.GoingOut:
				GoingOutAction();
				break;
			}

			// Androidのハードウェアキーイベント取得
			if (Input.GetKey(KeyCode.Escape)) {
				OnBackButtonTouched();
			}
		}

		/// <summary>
		/// The back key quits the application outright.
		/// </summary>
		void OnBackButtonTouched() {
			Application.Quit();
		}

		/// <summary>
		/// A public entry point that quits the application in the same way as the back key.
		/// </summary>
		public void OnCallbackInst() {
			Application.Quit();
		}

		/// <summary>
		/// A press, or a swipe reported over UI, triggers hits. A touch on blocking UI is ignored.
		/// Otherwise every target the camera changer reports gets HitAction with its own hit
		/// position.
		/// </summary>
		void GoingOutAction() {
			if (Input.GetMouseButtonDown(0) || BaseCameraController.IsSwipeOnUi()) {
				//タッチ締め出しUIならば何もしない
				if (BaseCameraController.IsTouchOnUi(Input.mousePosition)) {
					return;
				}
				var hittedTargets = SingletonMonoBehaviour<CameraChanger>.Instance.GetHittedTargets();
				foreach (var h in hittedTargets) {
					h.controller.HitAction(h.hitPosition);
				}
			}
		}

		/// <summary>
		/// Logs the stage clear for the current level and hides the stage characters. The coroutine
		/// is started by name, so it can also be stopped by that name.
		/// </summary>
		void OpenEvolutionEvent() {
			SingletonMonoBehaviour<CGoogleAnalytics>.Instance.Tracking("stageclear", "stage", "stage", SingletonMonoBehaviour<GameLevelManager>.Instance.Level);
			this.targetSpowner.CharacterDisActive();
			this.StartCoroutine("EvolutionEvent");
		}
		IEnumerator EvolutionEvent() {
			yield return new WaitForSeconds(0.5f);
            // The character is the main-route collect item at Level - 1; at level 5, for example,
            // it asks for item 4.
            var character = SingletonMonoBehaviour<CollectItemManager>.Instance.Get(SingletonMonoBehaviour<GameLevelManager>.Instance.Level - 1, StoryRouteManager.Route.Main);
			if (SingletonMonoBehaviour<OverlayManager>.Instance.isActiveAndEnabled) {	//オーバーレイオブジェクトのタッチ防止
				SingletonMonoBehaviour<OverlayManager>.Instance.enabled = false;
			}

			// LevelUp stops Update's going-out tap handling during the sequence.
			this.screenState = ScreenState.LevelUp;
			if (SingletonMonoBehaviour<BonusManager>.Instance.IsBonusBannerDisplay) {
				SingletonMonoBehaviour<BonusManager>.Instance.CloseBonusBanner();
			}
			targetSpowner.StageClear();
			// A separate copy is spawned for the level-up stage, with its NavMeshAgent turned off
			// for the sequence. It is destroyed at the end.
			var newOne = targetSpowner.LvupCharacterSpown(character);
			newOne.GetComponent<NavMeshAgent>().enabled = false;
			SingletonMonoBehaviour<CameraChanger>.Instance.MoveMainStageToLvUpStage();
			yield return null;
			SoundManager.SetVolumeMusic(0.2f);
			AudioManager.PlaySFX(106);
			var vec = new Vector3(0, 0, 10);
			var camera = SingletonMonoBehaviour<CameraChanger>.Instance.getCurrentCamera();
			// The camera steps 10 units along -z each frame while z > 20. From z = 50 it goes 40,
			// 30, 20 and stops; from z = 25 it would stop at 15.
			while(camera.transform.position.z > 20) {
				camera.transform.position -= vec;
				yield return null;
            }
			Instantiate(this.levelupEffect, new Vector3(0.0f, 1.0f, 0.0f), new Quaternion());
			yield return new WaitForSeconds(1f);
			AudioManager.PlaySFX(107);
			//ここからレベルアップアニメを発火
			Material mat = new Material(Shader.Find("Sprites/Default"));
			mat.color = new Color(1, 1, 1, 0);
			Renderer rend = newOne.GetComponentInChildren<Renderer>();
			Material[] ms = new Material[2];
			ms[0] = rend.materials[0];
			ms[1] = mat;
			rend.materials = ms;
			yield return null;
			// Alpha rises by 0.02 per frame, so a fade from 0 to 1 takes about 50 frames. It holds
			// for 1.5 seconds, then fades back down with the same step.
			Color c = new Color(0, 0, 0, 0.02f);
			while (rend.materials[1].color.a < 1) {
				rend.materials[1].color += c;
				yield return null;
			}

			GameObject lt = Instantiate(this.levelUpText);

			// Passing false keeps the text's local layout relative to the UI root instead of its
			// world position.
			lt.transform.SetParent(uiRoot.transform, false);

			newOne.GetComponent<TargetController>().SetNormal();

			yield return new WaitForSeconds(1.5f);
			while (rend.materials[1].color.a > 0) {
				rend.materials[1].color -= c;
				yield return null;
			}

			AudioManager.PlaySFX(111);
            
			yield return new WaitForSeconds(3f);
            
            // Everything is restored before onFinishEvolution is invoked last, so its listeners
            // see the Main state, an interactable UI and the new character spawned in the main
            // stage.
            SingletonMonoBehaviour<CameraChanger>.Instance.MoveLvUpStageToMainStage();
            targetSpowner.CharacterActive ();

			this.screenState = ScreenState.Main;
			SingletonMonoBehaviour<UIManager>.Instance.SetInteractable(UIManager.UIType.Main, true);
            Destroy(lt);
			targetSpowner.CharacterSpown(character);
			SoundManager.SetVolumeMusic(1f);
			Destroy(newOne);
			this.onFinishEvolution.Invoke();
		}

		/// <summary>
		/// The banner hides when the popup opens. The stage is respawned for the possibly changed
		/// level and route, and closing the popup chains to the story view.
		/// </summary>
		void OpenEvolutionInfomation() {
            var obj = SingletonMonoBehaviour<OverlayManager>.Instance.AddItem(this.evolutionInfomation.gameObject);
			obj.GetComponent<PopUpViewManager>().OnOpen.AddListener(SingletonMonoBehaviour<AdsManager>.Instance.BannerHide);
			this.ShowStage();
			obj.GetComponent<PopUpViewManager>().OnClose.AddListener(this.OpenStoryView);
		}

		public void OpenStoryView() {
            SingletonMonoBehaviour<OverlayManager>.Instance.AddItem(this.storyView.gameObject);
		}

		/// <summary>
		/// Collection textures are refreshed before the popup is added. With level &gt; 0, the page
		/// count is set to MaxLevel before scrolling, so the target page exists; the default 0
		/// leaves the scroller as it is.
		/// </summary>
		public void OpenCollectionBook(int level = 0) {
			targetSpowner.UpdateCollectionBookTextures();
            var obj = SingletonMonoBehaviour<OverlayManager>.Instance.AddItem(this.collectionBook.gameObject);
			if(level > 0) {
				obj.GetComponentInChildren<SnapScrollRect>().HorizontalPages = SingletonMonoBehaviour<GameLevelManager>.Instance.MaxLevel;
				obj.GetComponentInChildren<SnapScrollRect>().Scroll(level, 0);
			}
		}

		/// <summary>
		/// Nothing happens without a small item. Once all routes are clear, exp is multiplied by
		/// 1.5 and rounded up: 15 becomes 22.5, then 23. The level manager gets the exp now, but
		/// the gauge only gets it when the soul arrives. hasItem is read after use, so an ad shows
		/// when this used the last item and caused no level-up.
		/// </summary>
		public void OnTouchSmallExpItemUseButton() {
			if (!SingletonMonoBehaviour<ExpItemManager>.Instance.HasPossessionItem(ExpItem.ItemType.Small)) {
				return ;
			}
			int exp = SingletonMonoBehaviour<ExpItemManager>.Instance.UseItem(ExpItem.ItemType.Small);
			if (SingletonMonoBehaviour<StoryRouteManager>.Instance.IsAllClear()) {
				exp = Mathf.CeilToInt(exp * 1.5f);
			}
			bool levelUp = SingletonMonoBehaviour<GameLevelManager>.Instance.AddExp(exp);
			bool hasItem = SingletonMonoBehaviour<ExpItemManager>.Instance.HasPossessionItem(ExpItem.ItemType.Small);
			this.EmitSoul(this.soul, () => {
				Debug.Log("Small Exp :" + exp);
				this.AddExpGaugeTargetExp(exp);
				//レベルが上がらない、アイテムが空　のときに広告を表示
				if (!levelUp && !hasItem) {
                    SingletonMonoBehaviour<AdsManager>.Instance.ShowInst("ItemCountZeroInst");
				}
			});
		}

		/// <summary>
		/// Works like the small item, but the tracking call runs even with no item in hand. It
		/// emits the red soul, and instead of an interstitial it opens the movie panel tagged
		/// LargeExpItemZero.
		/// </summary>
		public void OnTouchLargeExpItemUseButton() {
			SingletonMonoBehaviour<CGoogleAnalytics>.Instance.Tracking("main_a", "explarge", "button");
			if (!SingletonMonoBehaviour<ExpItemManager>.Instance.HasPossessionItem(ExpItem.ItemType.Large)) {
				return ;
			}
			int exp = SingletonMonoBehaviour<ExpItemManager>.Instance.UseItem(ExpItem.ItemType.Large);
			if (SingletonMonoBehaviour<StoryRouteManager>.Instance.IsAllClear()) {
				exp = Mathf.CeilToInt(exp * 1.5f);
			}
			bool levelUp = SingletonMonoBehaviour<GameLevelManager>.Instance.AddExp(exp);
			bool hasItem = SingletonMonoBehaviour<ExpItemManager>.Instance.HasPossessionItem(ExpItem.ItemType.Large);
			this.EmitSoul(this.soulRed, () => {
				Debug.Log("Large Exp :" + exp);
				this.AddExpGaugeTargetExp(exp);
				//レベルが上がらない、アイテムが空　のときに広告パネルを表示
				if (!levelUp && !hasItem) {
					var obj = SingletonMonoBehaviour<OverlayManager>.Instance.AddItem(this.largeItemZeroMoviePanel.gameObject);
					obj.GetComponent<AdsPanelManager>().timing = AdsPanelManager.AdTiming.LargeExpItemZero;
				}
			});
		}
		/// <summary>
		/// Passes exp to the gauge as a target.
		/// </summary>
		public void AddExpGaugeTargetExp(int exp) {
			this.expGauge.GetComponent<ExpGauge>().AddTargetExp(exp);
		}
		/// <summary>
		/// Screen z is the distance from the camera for ScreenToWorldPoint, so the soul spawns 5
		/// units in front of the touch point. It takes this object's layer, heads for the brazier,
		/// and onTarget is registered on its OnTarget event.
		/// </summary>
		void EmitSoul(GameObject soulPrefab, UnityAction onTarget) {
			Vector3 mousePosition = Input.mousePosition;
			mousePosition += Vector3.forward * 5;
			GameObject soulObject = Instantiate(soulPrefab, Camera.main.ScreenToWorldPoint(mousePosition), UnityEngine.Random.rotation);

			soulObject.layer = this.gameObject.layer;
			soulObject.GetComponent<SoulController>().SetTarget(this.brazier.transform);
			soulObject.GetComponent<SoulController>().OnTarget.AddListener(onTarget);
		}

		//外へ行くボタンが押された時の飛翔
		public void OnTouchGoingOutButton() {

			SingletonMonoBehaviour<CGoogleAnalytics>.Instance.Tracking("main_a", "out", "button");

			SingletonMonoBehaviour<BonusManager>.Instance.CloseBonusBanner();
			SingletonMonoBehaviour<CameraChanger>.Instance.MoveMainStageToGoingOutStage();
			AudioManager.PlaySound("Battle");
			this.screenState = ScreenState.GoingOut;

			SingletonMonoBehaviour<UIManager>.Instance.SwitchUI(UIManager.UIType.GoingOut);
		}

        /// <summary>
        /// Reverses the going-out setup, clears every bullet from the battery, then shows an
        /// interstitial.
        /// </summary>
        public void OnTouchBackButton()
		{
			SingletonMonoBehaviour<CGoogleAnalytics>.Instance.Tracking("out", "back_a", "button");

			SingletonMonoBehaviour<CameraChanger>.Instance.MoveGoingOutStageToMainStage();
			AudioManager.PlaySound("Home");
			this.screenState = ScreenState.Main;
			battery.DestroyAllBullet();

			SingletonMonoBehaviour<UIManager>.Instance.SwitchUI(UIManager.UIType.Main);

			//インターステクスト
            SingletonMonoBehaviour<AdsManager>.Instance.ShowInst("ChangeShimaToBaseInst");
		}

		/// <summary>
		/// Each hit consumes a stocked item for that collection item. When no idle enemy remains
		/// and the small-item movie ad can play, the panel opens, its timer resets and the game
		/// saves.
		/// </summary>
		public void OnHitTarget(CollectionItem item) {
			SingletonMonoBehaviour<ExpItemManager>.Instance.UseStockItem(item);
			if(targetSpowner.CountEnemyIdle() == 0 && SingletonMonoBehaviour<AdsManager>.Instance.IsPlayableSmallExpItemZeroMovieAd()) {
				var obj = SingletonMonoBehaviour<OverlayManager>.Instance.AddItem(this.smallItemZeroMoviePanel.gameObject);
				obj.GetComponent<AdsPanelManager>().timing = AdsPanelManager.AdTiming.SmallExpItemZero;
				SingletonMonoBehaviour<AdsManager>.Instance.ResetSmallExpItemZeroMovieAdTimer();
				this.Save();
			}
		}
		/// <summary>
		/// A bonus hit adds the item to the possessed items and reports one hit to the spawner.
		/// </summary>
		public void OnHitBonusTarget(CollectionItem item) {
            SingletonMonoBehaviour<ExpItemManager>.Instance.AddItem(item);
			targetSpowner.BonusHitAction(1);
		}

		/// <summary>
		/// All resets run inside the fade-out callback, and Save follows the resets, so the saved
		/// state is the fresh one. IsAllClear is checked after StoryRouteManager.Reset, so it
		/// reflects what Reset keeps. When it is false, the clear info popup comes before the
		/// evolution info.
		/// </summary>
		public void RestartGame() {
			Debug.Log("Restart Game ****");
            SingletonMonoBehaviour<OverlayManager>.Instance.FadeOut(() => {
                SingletonMonoBehaviour<GameLevelManager>.Instance.Reset();
                SingletonMonoBehaviour<StoryRouteManager>.Instance.Reset();
                SingletonMonoBehaviour<OverlayManager>.Instance.FadeIn();
                this.expGauge.GetComponent<ExpGauge>().Reset();
                SingletonMonoBehaviour<BonusManager>.Instance.CloseBonusBanner();
                targetSpowner.Reset();
                SingletonMonoBehaviour<ExpItemManager>.Instance.Reset();
                this.Save();
                SingletonMonoBehaviour<UIManager>.Instance.SetInteractable(UIManager.UIType.Main, true);
                if (SingletonMonoBehaviour<StoryRouteManager>.Instance.IsAllClear()) {
                    this.OpenEvolutionInfomation();
                } else {
                    var obj = SingletonMonoBehaviour<OverlayManager>.Instance.AddItem(this.clearInfomation.gameObject);
                    obj.GetComponent<PopUpViewManager>().OnClose.AddListener(() => {
                        this.OpenEvolutionInfomation();
                    });
                }
            });
		}

		/// <summary>
		/// Only on first boot does closing help end the first boot, open the evolution info and log
		/// the help end. Later, help just closes.
		/// </summary>
		void OpenHelp() {
            var obj = SingletonMonoBehaviour<OverlayManager>.Instance.AddItem(this.help);
			if (IsFirstBoot()) {
				obj.GetComponent<PopUpViewManager>().OnClose.AddListener(() => {
					this.FirstBootEnd();
					this.OpenEvolutionInfomation();
					SingletonMonoBehaviour<CGoogleAnalytics>.Instance.Tracking("boot", "helpend", "helpend");
				});
			}
		}

		/// <summary>
		/// Fired by the gauge. At max level the route is cleared and saved before the ending
		/// starts; otherwise the evolution sequence plays.
		/// </summary>
		void OnLevelUp() {
			if (SingletonMonoBehaviour<GameLevelManager>.Instance.IsMaxLevel()) {
                SingletonMonoBehaviour<StoryRouteManager>.Instance.Clear();
				this.Save();
				this.StartEnding();
			} else {
				this.OpenEvolutionEvent();
			}
		}

		/// <summary>
		/// The bonus game is reset before it starts, and the state becomes Bonus.
		/// </summary>
		public void StartBonus(bool isUseStoreItem) {
			this.screenState = ScreenState.Bonus;
			SingletonMonoBehaviour<BonusGameManager>.Instance.ResetBonusGame();
			SingletonMonoBehaviour<BonusGameManager>.Instance.StartBonus(isUseStoreItem);
		}

		/// <summary>
		/// Items stay suspended through two popups: the route view, and then the select panel it
		/// opens on close. Only fixing a route sets it, resumes items, saves and opens the
		/// evolution info.
		/// </summary>
		void StartRouteSelect() {
			SingletonMonoBehaviour<ExpItemManager>.Instance.Suspend();
			this.Save();
            var obj = SingletonMonoBehaviour<OverlayManager>.Instance.AddItem(this.storyRouteView.gameObject);
			obj.GetComponent<PopUpViewManager>().OnClose.AddListener(() => {
                var routeSelectObj = SingletonMonoBehaviour<OverlayManager>.Instance.AddItem(this.storyRouteSelectPanel.gameObject);
				routeSelectObj.GetComponent<StoryRouteSelectPopUpViewManager>().OnFixRoute.AddListener((StoryRouteManager.Route route) => {
                    SingletonMonoBehaviour<StoryRouteManager>.Instance.SetRoute(route);
                    SingletonMonoBehaviour<ExpItemManager>.Instance.Resume();
					this.Save();
					this.OpenEvolutionInfomation();
				});
			});
		}

		/// <summary>
		/// The ending panel is added while the screen is faded out. Closing it leads to
		/// RestartGame.
		/// </summary>
		void StartEnding() {
			SingletonMonoBehaviour<ExpItemManager>.Instance.Suspend();
            SingletonMonoBehaviour<OverlayManager>.Instance.FadeOut(() => {
                GameObject obj = SingletonMonoBehaviour<OverlayManager>.Instance.AddItem(this.endingPanel);
                SingletonMonoBehaviour<OverlayManager>.Instance.FadeIn();
                obj.GetComponent<PopUpViewManager>().OnClose.AddListener(() => {
                    this.RestartGame();
                });
            });
		}

		/// <summary>
		/// The local stage shadows the field. The stage for the current level and route is looked
		/// up in the master data, and the spawned object is stored back in the field.
		/// </summary>
		void ShowStage() {
			if (this.stage != null) {
				Destroy(this.stage);
			}
			int currentLevel = SingletonMonoBehaviour<GameLevelManager>.Instance.Level;
			StoryRouteManager.Route currentRoute = SingletonMonoBehaviour<StoryRouteManager>.Instance.storyRoute;
			StageItem stage = SingletonMonoBehaviour<MasterDataManager>.Instance.StageMaster.Get(currentLevel, currentRoute);
			this.stage = targetSpowner.StageSpown(stage);
		}
	}
}
