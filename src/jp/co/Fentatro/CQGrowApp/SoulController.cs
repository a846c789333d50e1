/*
 * Flies an object to a target Transform and then destroys it. For the first WAIT_TIME second it
 * rises straight up. After that it turns toward the target with a Slerp whose blend grows each
 * frame, moves forward at a fixed SPEED, stays above a minimum height and plays a sound once. It
 * fires OnTarget and destroys itself when it is within DESTROY_DISTANCE horizontally, or when
 * TIME_LIMIT seconds have passed. SetTarget must be called before it will move.
 */
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Events;

namespace jp.co.Fentatro.CQGrowApp {
    public class SoulController : MonoBehaviour {
		private static readonly float SPEED = 50;
		private static readonly float WAIT_TIME = 1.0f;
		private static readonly float EULER_ADD = 0.1f;
		private static readonly float EULER_MAX = 1.0f;
		private static readonly float LOWER_POSITION_Y = 1.5f;
		private static readonly float TIME_LIMIT = 10.0f;

		[SerializeField]
		[Range(0f, 100f)]
		private float DESTROY_DISTANCE = 1.5f;

		private Transform _target;
		private float _interval;
		/// <summary>
		/// Slerp blend toward the target. It starts at 0.01 and gains 0.1 per steering frame,
		/// reaching 1.01 after ten frames, which is clamped to 1.0. From then on it faces the
		/// target instantly each frame.
		/// </summary>
		private float _euler = 0.01f;
		private bool _audio;

		// Use this for initialization
		void Start () {
			this._interval = 0;
			this._euler = 0.01f;
			this._audio = false;
		}
	
		// Update is called once per frame
		void Update ()
		{
			this._interval += Time.deltaTime;
			// 時間制限
			if (this._interval > TIME_LIMIT) {
				// The timeout raises the same OnTarget as arrival, so listeners cannot tell the
				// two apart.
				onTarget.Invoke ();
				Destroy (this.gameObject);
				return;
			}

            // Without a target nothing moves, but the timeout above still destroys the object
            // after 10 seconds.
            if(this._target == null){
                Debug.Log("_target position is not set");
                return;
            }

			if (this._interval > WAIT_TIME) {
				this.transform.rotation = Quaternion.Slerp (
					transform.rotation,
					Quaternion.LookRotation (this._target.position - this.transform.position),
					_euler
				);
				// It moves along the freshly rotated forward, so early frames with a small blend
				// trace a curve rather than a straight line.
				this.transform.position += this.transform.forward * SPEED * Time.deltaTime;
				_euler += EULER_ADD;
				if (this._euler >= EULER_MAX) {
					this._euler = EULER_MAX;
				}
				Vector3 position = this.transform.position;
				// Floor at y = 1.5. Only the height is clamped, and horizontal motion continues.
				if (position.y <= LOWER_POSITION_Y) {
					position.y = LOWER_POSITION_Y;
					this.transform.position = position;
				}

				if (!this._audio) {
					AudioManager.PlaySFX (112);
					this._audio = true;
				}
			} else {
				// During the wait it rises 1 unit per second, about 1 unit in total.
				this.transform.position += Vector3.up * Time.deltaTime;
			}

			// Using the target's own y makes only horizontal separation count. With the soul at
			// (3,10,4) and the target at (0,0,0) the distance is 5, so it is not yet destroyed.
			Vector3 basePosition = new Vector3 (
                transform.position.x,
                this._target.position.y,
                transform.position.z
			);
            float distance = Vector3.Distance (this._target.position, basePosition);

			if (distance <= this.DESTROY_DISTANCE) {
				onTarget.Invoke ();
				Destroy (this.gameObject);
			}
		}

		public void SetTarget(Transform transform){
			this._target = transform;
		}

		//コールバック系
		[System.Serializable]
		public class OnTargetEvent : UnityEvent {}
		[SerializeField, FormerlySerializedAs("OnTarget")]
		protected OnTargetEvent onTarget = new OnTargetEvent();
		public OnTargetEvent OnTarget { get { return this.onTarget; } set { this.onTarget = value; } }
    }
}
