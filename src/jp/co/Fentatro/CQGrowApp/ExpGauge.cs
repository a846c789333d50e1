/*
 * Animates an experience gauge and a "current/max" label toward a target value, moving a fixed
 * number of points each frame. Reset copies the current and max experience from GameLevelManager.
 * AddTargetExp raises the target, capped at the max, and recomputes the step so the gauge catches
 * up in about one second. When the shown value reaches the max, it wraps to 0, reloads the target
 * and max, and fires OnLevelUp. Every update also reports the filled fraction through OnProgress.
 */
using UnityEngine;
using UnityEngine.UI;
using jp.co.Fentatro.CQGrowApp.Common;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace jp.co.Fentatro.CQGrowApp
{
    public class ExpGauge : MonoBehaviour
    {
        [SerializeField]
        private Image Gauge;

        [SerializeField]
        private GameObject Frame;

        [SerializeField]
        private Text Value;

        private int displayExp;
        
        private int displayMaxExp;
        
        private int targetExp;
        
        /// <summary>
        /// Points added per frame; recalculated by AddTargetExp and never below 1.
        /// </summary>
        private int incrementExpPerFrame = 1;

        [FormerlySerializedAs("OnLevelUp")]
        [SerializeField]
        protected OnLevelUpEvent onLevelUp = new OnLevelUpEvent();

        [FormerlySerializedAs("OnProgress")]
        [SerializeField]
        protected OnProgressEvent onProgress = new OnProgressEvent();

        [System.Serializable]
        public class OnLevelUpEvent : UnityEvent
        {
        }

        [System.Serializable]
        public class OnProgressEvent : UnityEvent<float>
        {
        }

        public OnLevelUpEvent OnLevelUp {
            get { return onLevelUp; }
            set { onLevelUp = value; }
        }

        public OnProgressEvent OnProgress
        {
            get { return onProgress; }
            set { onProgress = value; }
        }
        void Start()
        {
            Reset();
        }

        public void Reset()
        {
            displayExp = SingletonMonoBehaviour<GameLevelManager>.Instance.CurrentExp;
            displayMaxExp = SingletonMonoBehaviour<GameLevelManager>.Instance.MaxExp;
            targetExp = displayExp;
            UpdateGauge();
            UpdateValueText();
        }

        void Update ()
        {
            if (displayExp == targetExp)
            {
                return;
            }

            displayExp += incrementExpPerFrame;
            // Clamps so a large step never overshoots, e.g. shown 95, step 10, target 100 gives
            // 100, not 105.
            if (displayExp > targetExp)
            {
                displayExp = targetExp;
            }

            // Checked after clamping, so a target capped at the max lands exactly on it and enters
            // the level-up branch.
            if (displayExp == displayMaxExp)
            {
                targetExp = SingletonMonoBehaviour<GameLevelManager>.Instance.CurrentExp;
                displayExp = 0;
                displayMaxExp = SingletonMonoBehaviour<GameLevelManager>.Instance.MaxExp;
                OnLevelUp.Invoke();
            }
            
            UpdateGauge();
            UpdateValueText();
        }

        public void AddTargetExp(int exp)
        {
            targetExp += exp;
            if (targetExp >= displayMaxExp)
            {
                targetExp = displayMaxExp;
            }
            UpdateIncrementPerFrame();

			//ゲージ増量時に枠アニメーション追加
			TweenScale.Tween( Frame, 0.05f, Vector3.one, new Vector3(1.2f, 1.2f, 1.2f), () => {
				// The frame scales up to 1.2 over 0.05 s, then back to 1 over another 0.05 s.
				TweenScale.Tween( Frame, 0.05f, new Vector3(1.2f, 1.2f, 1.2f), Vector3.one, null);
			});
        }

        private void UpdateGauge()
        {
            // Guards the division below when the max is 0; a shown value of 0 also reports 0.
            if (displayMaxExp == 0 || displayExp == 0)
            {
                Gauge.fillAmount = 0;
                onProgress.Invoke (0);
            }
            else
            {
                float expProgress = (float)displayExp / displayMaxExp;
                Gauge.fillAmount = expProgress;
                onProgress.Invoke (expProgress);
            }
        }
        
        private void UpdateValueText()
        {
            // D4 pads to four digits, e.g. 75 of 300 shows "0075/0300".
            Value.text = displayExp.ToString("D4") + "/" + displayMaxExp.ToString("D4");
        }

        private void UpdateIncrementPerFrame()
        {
            // Frames per second at the current delta: at 60 fps with 300 still to show, the step is
            // floor(300/60) = 5 per frame, and never less than 1.
            float targetFrameCount = 1.0f / Time.deltaTime;
            incrementExpPerFrame = Mathf.FloorToInt((targetExp - displayExp) / targetFrameCount);
            if (incrementExpPerFrame < 1)
            {
                incrementExpPerFrame = 1;
            }
        }
    }
}
