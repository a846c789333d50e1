/*
 * Counts a bonus period down from 10 seconds every frame, shows the remaining time with two
 * decimals on the first child Text, and fires onTimeUp once when the time runs past zero.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Serialization;
using System;

namespace jp.co.Fentatro.CQGrowApp {
	public class BonusTimer : MonoBehaviour {
		private static readonly float MAX_BONUS_TIME = 10.0f;

		[Serializable]
		public class OnTimeUpEvent : UnityEvent {}
		[FormerlySerializedAs("OnTimeUp")]
		[SerializeField]
		protected OnTimeUpEvent onTimeUp = new OnTimeUpEvent();

		private float _bonusTimer;
		private Text timeText;

		private bool isTimeUp;

		public OnTimeUpEvent OnTimeUp
		{
			get { return onTimeUp; }
			set { onTimeUp = value; }
		}

		// Use this for initialization
		private void Start () {
			timeText = this.GetComponentInChildren<Text> ();
			_bonusTimer = BonusTimer.MAX_BONUS_TIME;
			isTimeUp = false;
		}
	
		// Update is called once per frame
		private void Update () {
			_bonusTimer -= Time.deltaTime;
			// The value is clamped so the label reads 0.00 from then on, and isTimeUp keeps the
			// event from firing again on later frames.
			if( _bonusTimer < 0.0f ) {
				_bonusTimer = 0.0f;
				if( !isTimeUp ) {
					isTimeUp = true;
					onTimeUp.Invoke();
				}
			}

			timeText.text = string.Format("{0:0.00}", _bonusTimer);
		}
	}
}
