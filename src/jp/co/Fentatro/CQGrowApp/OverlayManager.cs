/*
 * Keeps a single overlay layer that hosts popups over the map, plus a full-screen fade image.
 * AddItem clones a popup prefab under the contents object, opening the overlay first if it is
 * hidden, and tracks each clone in children. When a clone's PopUpViewManager fires OnClose, the
 * clone is dropped from the list. Once the list is empty, Close hides the overlay and calls
 * AdsManager.ShowInst, unless the last popup's name contains one of the ignore entries. FadeOut
 * and FadeIn tween the fade image separately from the popup contents. Initialize creates the
 * children list, so AddItem cannot work before it has run.
 */
using jp.co.Fentatro.CQGrowApp.Common;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace jp.co.Fentatro.CQGrowApp
{
    /// <summary>
    /// マップでの各オーバーレイ演出の管理を行う
    /// </summary>
	public class OverlayManager : SingletonMonoBehaviour<OverlayManager>
	{
        #region Inspector
        /// <summary>
        /// Parent of every popup added through AddItem; its activeSelf is what AddItem and
        /// IsContentActive treat as the overlay being open.
        /// </summary>
        [SerializeField]
        private GameObject contents;
        /// <summary>
        /// Full-screen image whose alpha FadeOut and FadeIn tween; it is inactive except between
        /// FadeOut and the end of FadeIn.
        /// </summary>
        [SerializeField]
        private Image fadeImage;
        [SerializeField]
        [FormerlySerializedAs("OnOpen")]
        protected OnOpenEvent onOpen = new OnOpenEvent();
        [SerializeField]
        [FormerlySerializedAs("OnClose")]
        protected OnCloseEvent onClose = new OnCloseEvent();

        [SerializableAttribute]
        public class OnOpenEvent : UnityEvent { }
        [SerializableAttribute]
        public class OnCloseEvent : UnityEvent { }
        #endregion

        /// <summary>
        /// OverlayManagerの高さを取得
        /// </summary>
        public float height { get { return GetComponent<RectTransform>().sizeDelta.y; } }

        public OnOpenEvent OnOpen
        {
            set { onOpen = value; }
            get { return onOpen; }
        }
        public  OnCloseEvent OnClose
        {
            set { onClose = value; }
            get { return onClose; }
        }

        /// <summary>
        /// Starts with the overlay hidden, no fade shown and an empty popup list.
        /// </summary>
        protected override void Initialize()
        {
            contents.SetActive(false);
            fadeImage.gameObject.SetActive(false);
            children = new List<GameObject>();
        }

        /// <summary>
        /// オーバーレイを表示する
        /// </summary>
        /// <param name="onFinish">表示後に行う処理</param>
        public void Open(UnityEngine.Events.UnityAction onFinish = null)
        {
            contents.SetActive(true);
            // onFinish runs synchronously right after activation and before the onOpen listeners,
            // since nothing here is animated.
            if (onFinish != null)
            {
                onFinish();
            }

            onOpen.Invoke();
        }

        /// <summary>
        /// オーバーレイを閉じて非表示にする
        /// </summary>
        /// <param name="onFinish">閉じた後に行う処理</param>
        /// <param name="isShowPopUpCloseInst">ポップアップ全て閉じた時にインスとの表示指定（デフォルトはfalse
		/// trueはインスを表示する。falseは表示しない。）</param>
        public void Close(UnityEngine.Events.UnityAction onFinish = null, bool isShowPopUpCloseInst = false)
        {
            // Deactivated first, so onFinish and onClose listeners already see IsContentActive
            // return false.
            contents.SetActive(false);

            if (isShowPopUpCloseInst)
            {
                //広告インストールダイアログ表示
                AdsManager.Instance.ShowInst("PopUpCloseInst");
            }

            // onFinish runs before the onClose listeners, the same order as in Open.
            if (onFinish != null)
            {
                onFinish();
            }

            onClose.Invoke();
        }

        /// <summary>
        /// オーバーレイに表示物（ポップアップ等）を追加する
        /// </summary>
        /// <param name="obj">追加する物</param>
        public GameObject AddItem(GameObject obj)
        {
			// Only the first popup added to a hidden overlay raises onOpen; later popups go
			// straight into the already visible contents.
			if (!contents.activeSelf) Open();
			// The argument is used as a template: a new clone is made and returned, so callers
			// must work with the returned object, not the one they passed in.
			obj = GameObject.Instantiate(obj);

            // worldPositionStays false keeps the prefab's local layout relative to contents
            // instead of preserving its world position.
            obj.transform.SetParent(contents.transform, false);
            children.Add(obj);
            // Needs a PopUpViewManager on the prefab root. The lambda captures this clone, so each
            // popup removes only itself. Example: with two popups open, closing the first leaves
            // Count at 1 and the overlay stays open; closing the second empties the list and
            // closes the overlay.
            obj.GetComponent<PopUpViewManager>().OnClose.AddListener(() =>
            {
                children.Remove(obj);
                if (children.Count == 0)
                {
                    Debug.Log("*** close popup name:" + obj.name);
                    // Only the name of the popup that closed last decides whether ShowInst is
                    // called; a clone named "StorePanel(Clone)" still matches, because the check
                    // is a substring search.
                    if (IsIgnorePopUpCloseInst(obj.name))
                    {
                        //拡張忘れを防ぐためポップアップチェック
                        Close(null, false);
                    }
                    else
                    {
                        Close(null, true);
                    }
                }
            });

            return obj;
        }

		/// <summary>
		/// オーバーレイをフェードアウトする
		/// </summary>
		/// <param name="onFinish">フェードアウト後に行う処理</param>
		public void FadeOut(UnityEngine.Events.UnityAction onFinish = null)
		{
			// Activated before the tween so the image is visible while its alpha changes; onFinish
			// is passed straight to TweenAlpha as the completion callback.
			fadeImage.gameObject.SetActive(true);
			TweenAlpha.Tween(fadeImage.gameObject, 1.0f, 1.0f, onFinish);
		}
		/// <summary>
		/// オーバーレイをフェードインする
		/// </summary>
		/// <param name="onFinish">フェードイン後に行う処理</param>
		public void FadeIn(UnityEngine.Events.UnityAction onFinish = null)
		{
			// The image is deactivated only after the tween completes and after onFinish has run,
			// so it stays visible until then.
			TweenAlpha.Tween(fadeImage.gameObject, 1.0f, 0.0f, () =>
			{
				if (onFinish != null)
					onFinish();

				fadeImage.gameObject.SetActive(false);
			});
		}

		public bool IsContentActive()
		{
			return contents.activeSelf;
		}

        /// <summary>
        /// Case-sensitive substring test against each entry. Returns true on the first match, and
        /// false when nothing matches.
        /// </summary>
        private bool IsIgnorePopUpCloseInst(string popupGameObjectName)
        {
            foreach (var name in ignorePopupCloseInstNames)
            {
                if (popupGameObjectName.IndexOf(name) >= 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Clones currently parented under contents through AddItem, in the order they were added;
        /// created by Initialize.
        /// </summary>
        private List<GameObject> children;

        /// <summary>
        /// ポップアップ全て閉じた時にインスを表示しないポップアップ名
        /// </summary>
        private static readonly List<string> ignorePopupCloseInstNames = new List<string>
        {
            "BonusStartPanel",
            "BonusEndPanel",
            "Opening",
            "Ending",

            "EvolutionInfomation",

            "SharePanel",

            "StorePanel",

            "StoryRouteSelectPanel",
            "StoryRouteView",

            "AdsMovieLargeExpItem",
            "AdsMovieSmallExpItem",
            "AdsMoviePanel",
        };
	}
}
