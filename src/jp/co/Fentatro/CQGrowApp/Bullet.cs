/*
 * Projectile that, on touching a collider named "Floor", places an explosion under the parent
 * Battery's object and plays a sound. It then calls HitAction on every Target-tagged collider
 * within ExplosionRadius and destroys itself.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace jp.co.Fentatro.CQGrowApp
{
	public class Bullet : MonoBehaviour
	{
		static string TargetTag = "Target";

		[SerializeField]
		GameObject Explosion;

		public float ExplosionRadius = 10f;

		/// <summary>
		/// 弾の当たり判定
		/// </summary>
		void OnTriggerEnter(Collider obj)
		{
			// Every other collider is ignored here.
			if (obj.name != "Floor") return;

			var ex = Instantiate(Explosion);
			ex.transform.position = this.transform.position;
			ex.transform.SetParent(this.gameObject.GetComponentInParent<Battery>().gameObject.transform, true);
			ex.layer = this.gameObject.layer;

			//SE
			AudioManager.PlaySFX(105);

			//爆発の当たり判定
			var cArray = Physics.OverlapSphere(this.transform.position, ExplosionRadius);
			foreach (var c in cArray)
			{
				// A target with several tagged colliders in range receives HitAction once per
				// collider.
				if (c.tag == TargetTag)
				{
					c.GetComponentInParent<TargetController>().HitAction(this.transform.position);
				}
			}

			Destroy(this.gameObject);
		}
	}
}
