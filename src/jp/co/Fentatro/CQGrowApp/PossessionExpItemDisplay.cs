/*
 * Shows how many experience items of one type the player holds and, if lestTime is set, a
 * countdown for the large item. The count is drawn once in Start and again whenever ExpItemManager
 * raises OnUpdatePossessionItem; OnDestroy removes that listener. Update polls the manager every
 * frame to show or hide the countdown object and to write the remaining time as minutes and
 * seconds.
 */
using jp.co.Fentatro.CQGrowApp.Common;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace jp.co.Fentatro.CQGrowApp
{
	/// <summary>
    /// マップ画面などオーバーレイ画面のベースオブジェクトにアタッチして使用する
    /// 現経験値アイテム数を表示する
    /// </summary>
	public class PossessionExpItemDisplay : MonoBehaviour
	{
        #region Inspector
        /// <summary>
        /// The length of its initial text in the scene sets the zero-padding width.
        /// </summary>
        [SerializeField]
        private Text stockNum;
        [SerializeField]
        private ExpItem.ItemType type;
        [SerializeField]
        private bool useZeroPadding;

		[SerializeField]
		private GameObject lestTime;
        #endregion

        /// <summary>
        /// Example: placeholder text "000" gives 3, so a count of 7 shows as "007"; a count with
        /// more digits than that is shown in full.
        /// </summary>
        private int stockNumLength;
        private ExpItemManager expItemManager;

        private void Start()
        {
            stockNumLength = stockNum.text.Length;
            // Cached so OnDestroy unsubscribes from the same instance it subscribed to.
            expItemManager = ExpItemManager.Instance;
            expItemManager.OnUpdatePossessionItem.AddListener(OnUpdatePossessionItem);
            Display();
        }

        private void OnUpdatePossessionItem(ExpItem item)
        {
            Display();
        }

        private void OnDestroy()
        {
            // The manager may be destroyed first when the whole scene unloads.
            if (expItemManager != null)
            {
                expItemManager.OnUpdatePossessionItem.RemoveListener(OnUpdatePossessionItem);
            }
        }

		void Update()
		{
			if (lestTime != null)
			{
				//大アイテム最後のとき
				if (ExpItemManager.Instance.IsSuspend(ExpItem.ItemType.Large))
				{
					// activeSelf is checked first, so SetActive is only called when the state
					// actually changes.
					if (lestTime.gameObject.activeSelf) lestTime.gameObject.SetActive(false);
				}
                else
                {
                    if (!lestTime.gameObject.activeSelf) lestTime.gameObject.SetActive(true);

                    // Read every frame; at zero or below, the text keeps whatever it last showed.
                    float remainingSeconds = ExpItemManager.Instance.GetRemainingProductTime(ExpItem.ItemType.Large);
                    //現在残り時間
                    if (remainingSeconds > 0)
                    {
                        //残り時間で表示
                        TimeSpan diff = new TimeSpan(0, 0, (int)remainingSeconds + 1);
                        // One second is added before conversion, so 59.2 seconds left becomes 60
                        // and shows "01:00".
                        lestTime.GetComponentInChildren<Text>().text = string.Format("{0:D2}:{1:D2}", diff.Minutes, diff.Seconds);
                    }
				}
			}
		}

		/// <summary>
		/// ストックしている部分を表示する
		/// </summary>
		private void Display()
        {
            int count = ExpItemManager.Instance.CountPossessionItem(type);
            // The "D" format pads with leading zeros up to the given width; with padding off, the
            // count is printed as is.
            var format = useZeroPadding ? "D" + stockNumLength : null;

            if (format != null)
            {
                stockNum.text = count.ToString(format);
            }
            else
            {
                stockNum.text = count.ToString();
            }
        }
	}
}
