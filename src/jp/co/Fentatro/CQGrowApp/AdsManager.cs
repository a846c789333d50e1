/*
 * Collects the ad controllers found among this object's children into four dictionaries keyed by
 * GameObject name, so the rest of the game addresses every ad by that name. No controller is
 * initialized until AdsPublishChecker raises its publish event; then all of them are initialized
 * and the banner for the current camera is shown, except on first boot. Show and Hide try the
 * dictionaries in a fixed order and act on the first match. ShowInst counts requests per name in
 * PlayerPrefs, so an interstitial appears only every Nth time. The video-ad timer is carried
 * through PlayData by LoadData and SaveData.
 */
using jp.co.Fentatro.CQGrowApp.Common;
using UnityEngine;
using Astro.Ads;
using System.Collections.Generic;

namespace jp.co.Fentatro.CQGrowApp
{
	public class AdsManager : SingletonDontDestroyOnLoadMonoBehaviour<AdsManager>,IPlayDataControl
	{
		private Dictionary<string, AndCController> _adList = new Dictionary<string, AndCController>();
		private Dictionary<string, AMoAdController> _amoadList = new Dictionary<string, AMoAdController>();
		private Dictionary<string, UnityAdsPlayer> _unityAdsList = new Dictionary<string, UnityAdsPlayer>();
		private Dictionary<string, AdMobController> _admobList = new Dictionary<string, AdMobController>();
		private GameTimer smallExpItemZeroAdsTimer = new GameTimer();
		protected override void Initialize()
		{
			base.Initialize();
			// Dictionary.Add throws on a repeated key, so child names must be unique within each
			// controller type.
			AndCController[] list = gameObject.GetComponentsInChildren<AndCController>();
			foreach(var obj in list)
			{
				_adList.Add(obj.name, obj);
			}
			AMoAdController[] alist = gameObject.GetComponentsInChildren<AMoAdController>();
			foreach(var obj in alist)
			{
				_amoadList.Add(obj.name, obj);
			}
			AdMobController[] admoblist = gameObject.GetComponentsInChildren<AdMobController>();
			foreach(var obj in admoblist)
			{
				_admobList.Add(obj.name, obj);
			}
			UnityAdsPlayer[] uAdslist = gameObject.GetComponentsInChildren<UnityAdsPlayer>();
			foreach(var obj in uAdslist)
			{
				_unityAdsList.Add(obj.name, obj);
				// Finishing any Unity Ads video starts the bonus through InGameSceneManager
				// without consuming a store item.
				obj.complete += (() => 
				{
					SingletonMonoBehaviour<InGameSceneManager>.Instance.StartBonus(false);
				});
			}
			SingletonMonoBehaviour<AdsPublishChecker>.Instance.OnEnablePublish.AddListener(() =>
			{
				// The handler uses the arrays captured here, so only controllers present when
				// Initialize ran are initialized.
				foreach(var obj in list)
				{
					obj.Init();
				}
				foreach(var obj in alist)
				{
					obj.Init();
				}
				foreach(var obj in uAdslist)
				{
					obj.Init();
				}
				foreach(var obj in admoblist)
				{
					obj.Init();
				}

				InGameSceneManager inGameSceneManager = SingletonMonoBehaviour<InGameSceneManager>.Instance;
				if (inGameSceneManager != null && !inGameSceneManager.IsFirstBoot()) {
					BannerShow();
				}
			});
		}

		public void LoadData(PlayData data)
		{
			smallExpItemZeroAdsTimer = data.smallExpItemZeroAdsTimer;
		}

		public void SaveData(PlayData data)
		{
			data.smallExpItemZeroAdsTimer = this.smallExpItemZeroAdsTimer;
		}

		/// <summary>
		/// Names found in none of the three dictionaries are ignored, and that includes Unity Ads
		/// players.
		/// </summary>
		public void Show(string objName)
		{
			if(_adList.ContainsKey(objName))
			{
				_adList[objName].Show();
			}
			else if(_amoadList.ContainsKey(objName))
			{
				_amoadList[objName].Show();
			}
			else if(_admobList.ContainsKey(objName))
			{
				_admobList[objName].Show();
			}
		}

		public void ShowInst(string objName)
		{
			Dictionary<string,int> list = SingletonMonoBehaviour<MasterDataManager>.Instance.GameSystem.interstitialList;
			if (!list.ContainsKey (objName)) {
				return;
			}
			int maxCount = list [objName];
			int count = 0;
			if(PlayerPrefs.HasKey(objName))
			{
				count = PlayerPrefs.GetInt(objName);
			}
			// Example with a master limit of 3: the first and second calls store 1 and 2; the
			// third reaches 3, resets the stored count to 0 and shows the ad. A limit of 1 or less
			// shows it on every call.
			count++;

			Debug.Log("InterStitial key["+objName+"] maxCount:"+maxCount+"   :  count:"+count);
			if( count >= maxCount)
			{
				count = 0;
				PlayerPrefs.SetInt(objName, count);
				// Only AndCController and AdMobController entries can show an interstitial here.
				if(_adList.ContainsKey(objName))
				{
					_adList[objName].Show();
				}
				else if(_admobList.ContainsKey(objName))
				{
					_admobList[objName].Show();
				}
			}
			PlayerPrefs.SetInt(objName, count);
		}

		public void Hide(string objName)
		{
			if(_adList.ContainsKey(objName))
			{
				_adList[objName].Hide();
			}
			else if(_amoadList.ContainsKey(objName))
			{
				_amoadList[objName].Hide();
			}
			else if(_admobList.ContainsKey(objName))
			{
				_admobList[objName].Hide();
			}
		}

		public void Play(string objName, MovieType type = MovieType.UnityAds)
		{
			switch(type)
			{
				case MovieType.UnityAds:
					if(_unityAdsList.ContainsKey(objName))
					{
						_unityAdsList[objName].video_start();
					}
					break;
			}
		}

		public void LargeExpItemZeroMovieAdPlay(){
			Play ("UnityAds", MovieType.UnityAds);
		}

		public void SmallExpItemZeroMovieAdPlay(){
			
			Play ("UnityAds", MovieType.UnityAds);
		}

		public bool IsPlayableSmallExpItemZeroMovieAd(){

			GameSystemMaster gameSystemMaster = SingletonMonoBehaviour<MasterDataManager>.Instance.GameSystem;
			int smallExpItemZeroAdInterval = gameSystemMaster.smallExpItemZeroAdInterval;
			// Playable once the timer's total seconds reach the smallExpItemZeroAdInterval value
			// from master data.
			return smallExpItemZeroAdsTimer.GetTotalSeconds() >= smallExpItemZeroAdInterval;
		}

		public void  ResetSmallExpItemZeroMovieAdTimer(){
			smallExpItemZeroAdsTimer.ResetTimer();
		}
		/// <summary>
		/// ホーム画面でのバナー
		/// インゲーム画面でのバナー
		/// 表示切替
		/// </summary>


		public void BannerShow()
		{
			// With neither camera active the banners are left unchanged.
			if(SingletonMonoBehaviour<CameraChanger>.Instance.IsBaseCamera())
			{
				ShowHome();
			}
			else if(SingletonMonoBehaviour<CameraChanger>.Instance.IsOnigashimaCamera())
			{
				ShowOnigashima();
			}
		}

		public void BannerHide()
		{
			Hide("ShimaFooterBanner");
			Hide("HomeFooterBanner");
			// The header banner is toggled by activating its child GameObject rather than through
			// a controller.
			transform.Find("HomeHeaderBanner").gameObject.SetActive(false);
		}

		public void ShowHome()
		{
			Hide("ShimaFooterBanner");
			Show("HomeFooterBanner");
			transform.Find("HomeHeaderBanner").gameObject.SetActive(true);
		}

		/// <summary>
		/// 女ノ島のバナー表示
		/// </summary>
		public void ShowOnigashima()
		{
			Hide("HomeFooterBanner");
			Show("ShimaFooterBanner");
			transform.Find("HomeHeaderBanner").gameObject.SetActive(false);
		}

		public enum MovieType
		{
			UnityAds,
		}
	}
}
