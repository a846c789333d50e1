/*
 * Makes a target character wander with a NavMeshAgent around a center point. It picks random
 * destinations in a square, sized by movableRange times 1.5, and picks again on arrival or when it
 * seems stuck. HitAction and HitActionBonus switch off the agent, push the body with an explosion
 * force, play a sound, shrink it with TweenScale and report the hit to InGameSceneManager.
 * SetZombie and SetNormal change the look by swapping materials or showing child parts, depending
 * on useMaterial. CenterPosition should be set before Start, because Start picks the first
 * destination from it.
 */
using UnityEngine;
using jp.co.Fentatro.CQGrowApp.Common;

namespace jp.co.Fentatro.CQGrowApp {
    public class TargetController : MonoBehaviour {
        public enum STATE {
            IDLE = 0,
            FLYING,
            MAX
        }

        public enum materialType {
            normal = 0,
            zombie,
        }

        /// <summary>
        /// Fly and HitAction set FLYING, while HitActionBonus leaves the state as it is.
        /// </summary>
        public STATE state;

		[SerializeField]
		private Material normalMaterial;

		[SerializeField]
		private Material zombieMaterial;

		[SerializeField]
		private bool isMovable = true;

		[SerializeField]
		private bool isAnimatable = true;

		[SerializeField]
		private bool useMaterial = true;

		[SerializeField]
		[Range(0, 100)]
		private float movableRange = 10.0f;

		[SerializeField]
		private float scale = 1.0f;

		[SerializeField]
		private float collectionBookScale = 1.0f;

		/// <summary>
		/// Name of the one part kept active under the first child when VisibleParts(false) hides
		/// the rest.
		/// </summary>
		[SerializeField]
	    private string visibleParts;

		private Vector3 _centerPosition;
		private Vector3 _targetPosition;
        private NavMeshAgent _agent;

		/// <summary>
		/// Last frame's position, used with _stopCount to detect a target that is no longer moving.
		/// </summary>
		private Vector3 _beforePosition;
		private int _stopCount;

		public void Fly() {
			this.state = STATE.FLYING;
		}

		public bool IsIdle() {
			return (STATE.IDLE == this.state);
		}

		/// <summary>
		/// Write-only. If it is never set, wandering centers on the world origin.
		/// </summary>
		public Vector3 CenterPosition {
			set {
				this._centerPosition = value;
            }
        }

		public CollectionItem CollectionItem { get; set; }

		// Use this for initialization
		void Start () {
			this._agent = GetComponent<NavMeshAgent>();
			// Applied once per Start. A range of 10 becomes 15, giving offsets from -15 to 15 on x
			// and z.
			this.movableRange *= 1.5f;
			this.SetRandomDestination();
            // Subscribing after the first pick means each later arrival or stuck event chooses a
            // fresh random point.
            this.onArraivedAtDestination += SetRandomDestination;

			// This needs an Animator on this object or a child, or the speed assignment fails with
			// a null reference.
			if (!this.isAnimatable) {
				Animator animator = this.gameObject.GetComponentInChildren<Animator>();
				animator.speed = 0.0f;
            }
        }

		private delegate void OnArraivedAtDestination();
		private event OnArraivedAtDestination onArraivedAtDestination;

		// Update is called once per frame
		void Update ()
		{
			// Unity's Vector3 == allows only a tiny tolerance. When the agent stops slightly off
			// its destination, the stuck check below handles it instead.
			if (this.transform.position == this._agent.destination) {
				this.onArraivedAtDestination.Invoke();
				this._stopCount = 0;
			} else if ((this._beforePosition.x - Time.deltaTime) < this.transform.position.x
                    && (this.transform.position.x < this._beforePosition.x + Time.deltaTime)
			        && (this._beforePosition.z - Time.deltaTime) < this.transform.position.z
			        && (this.transform.position.z < this._beforePosition.z + Time.deltaTime)) {
				++this._stopCount;
				// The count is reset only on arrival or here, so it totals slow frames since the
				// last new destination rather than consecutive ones. The 11th such frame picks a
				// new point.
				if (10 < this._stopCount) {
					this.onArraivedAtDestination.Invoke();
					this._stopCount = 0;
                }
            }

			this._beforePosition = this.transform.position;
		}

		private void SetRandomDestination()
		{
			var x = this._centerPosition.x + Random.Range(-this.movableRange, this.movableRange);
			var z = this._centerPosition.z + Random.Range(-this.movableRange, this.movableRange);
			// The destination keeps the center's height, so the navmesh must have a surface near
			// that y.
			this._targetPosition = new Vector3(x, this._centerPosition.y, z);
			SetDestination(this._targetPosition);
		}

		private void SetDestination(Vector3 destination)
		{
			// If the target is not movable or the agent is disabled, the destination is not
			// applied, but _targetPosition is still updated.
			if (this.isMovable
                && this._agent.enabled) {
				this._agent.destination = destination;
            }
        }

		public void HitAction(Vector3 exposionPosition) {
            // The disabled agent serves as the already-hit marker, so a second hit does nothing.
            if (!this._agent.enabled) return;

			this._agent.enabled = false;
			this.GetComponent<Rigidbody>().isKinematic = false;
			this.GetComponent<Rigidbody>().useGravity = true;
			// The explosion center is 20 units below the hit point with radius 40, so the push
			// points mostly upward from beneath.
			this.GetComponent<Rigidbody>().AddExplosionForce(
				1000,
				exposionPosition + Vector3.down * 20,
				40
			);
			AudioManager.PlaySFX(109);

			// A TweenScale component is required. It shrinks the target from 1 to 0.01 over 2
			// seconds and then calls OnEndTweenerScale.
			var tweenScale = this.GetComponent<UnityEngine.UI.TweenScale>();
			tweenScale.duration = 2;
			tweenScale.from = new Vector3(1, 1, 1);
			tweenScale.to = new Vector3(0.01f, 0.01f, 0.01f);
			// A listener is added on each hit, but the agent guard lets this run only once per
			// target.
			tweenScale.OnFinished.AddListener(this.OnEndTweenerScale);
			tweenScale.PlayForward();

			this.state = STATE.FLYING;
			InGameSceneManager.Instance.OnHitTarget(this.CollectionItem);
		}

		public void OnEndTweenerScale()
		{
			this.gameObject.SetActive(false);
			// The object is hidden at once and destroyed one second later.
			Destroy(this.gameObject, 1);
        }

		public void SetMaterial(materialType type)
		{
            // A SkinnedMeshRenderer is used if one exists. Otherwise the first MeshRenderer found
            // in children is used, and one of the two must be present.
            var skinnedMesh = this.gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
			if (skinnedMesh != null) {
                
				if (type == materialType.normal) {
					skinnedMesh.material = this.normalMaterial;
                } else {
					skinnedMesh.material = this.zombieMaterial;
                }
            } else {
				var mesh = this.gameObject.GetComponentInChildren<MeshRenderer>();

                if (type == materialType.normal) {
					mesh.material = this.normalMaterial;
                } else {
					mesh.material = this.zombieMaterial;
				}
			}
		}

		/// <summary>
		/// Unlike HitAction, this also guards a null agent, so it can run before Start. It leaves
		/// gravity off, uses double force from 10 units below, plays the tween's existing from and
		/// to over 1 second, adds no finish listener and leaves the state unchanged.
		/// </summary>
		public void HitActionBonus(Vector3 exposionPosition) {

			if( this._agent == null )
			{
				return;
			}
			
			if (!this._agent.enabled)
			{
				return;
			} 
			
			this._agent.enabled = false;
			this.GetComponent<Rigidbody>().isKinematic = false;

			AudioManager.PlaySFX(109);

			this.GetComponent<Rigidbody>().AddExplosionForce(
				2000,
				exposionPosition + Vector3.down * 10,
				40
			);
			
			var tweenScale = this.GetComponent<UnityEngine.UI.TweenScale>();
			tweenScale.duration = 1;
			tweenScale.PlayForward();
			

			InGameSceneManager.Instance.OnHitBonusTarget(this.CollectionItem);
		}

		public void SetZombie()
		{
			if (this.useMaterial) {
				this.SetMaterial(materialType.zombie);
				return;
			} 

			// Without materials, the zombie look shows only the part named by visibleParts.
			this.VisibleParts(false);
		}

		public void SetNormal()
		{
			if (this.useMaterial) {
				this.SetMaterial(materialType.normal);
				return;
			} 

			this.VisibleParts(true);
		}

		public void VisibleParts(bool isAll) {
            // Parts are the children of the first child, so the object needs at least one child.
            var root = this.transform.GetChild(0);

			foreach (Transform child in root) {
				if (isAll || (child.name == this.visibleParts)) {
					child.gameObject.SetActive(true);
					continue;
				}

				child.gameObject.SetActive(false);
			}
		}

		public void SetMovable(bool movable)
		{
			// Later random destinations are skipped while this is false, but a destination already
			// given to the agent stays in place.
			this.isMovable = movable;
		}

		public void SetAnimatable(bool animatable)
		{
			// Read only in Start, so a change after Start has no effect here.
			this.isAnimatable = animatable;
		}

		/// <summary>
		/// Both scales are stored values returned as they are. This class does not apply them
		/// itself.
		/// </summary>
		public float GetScale() {
			return this.scale;
		}

		public float GetCollectionBookScale() {
			return this.collectionBookScale;
		}
    }
}
