/*
 * Spawns bullets and thunderbolt effects as children of this object, each on the current camera's
 * layer. Fire tweens a bullet over one second along a three-point path. The path starts 5 units
 * below the camera, arcs over the midpoint and ends 5 units below the target. DestroyAllBullet
 * removes every child.
 */
using jp.co.Fentatro.CQGrowApp.Common;
using UnityEngine;

namespace jp.co.Fentatro.CQGrowApp
{
	public class Battery : MonoBehaviour
	{
		[SerializeField]
		private GameObject bullet;
		[SerializeField]
		private GameObject thunderBolt;
		[SerializeField]
		private float centerPosY = 0.2f;
		[SerializeField]
		private float arrivalTime = 2f;

		public void Fire(Vector3 target)
		{
			GameObject currentCamera = SingletonMonoBehaviour<CameraChanger>.Instance.getCurrentCamera().gameObject;
			GameObject firedBullet = Instantiate(bullet);
			firedBullet.transform.position = currentCamera.transform.position + Vector3.down * 5f;
			firedBullet.transform.SetParent(transform, false);
			firedBullet.layer = currentCamera.layer;

			Vector3 centerPos = (currentCamera.transform.position + target) / 2;
			// The arc height grows with distance: a target 30 units away raises the midpoint by 2.
			centerPos.y += Vector3.Distance(currentCamera.transform.position, target) / 15;

			Vector3[] paths = new Vector3[3];
			paths[0] = firedBullet.transform.position;
			paths[1] = centerPos;
			paths[2] = target + Vector3.down * 5f;

			iTween.MoveTo(
				firedBullet,
				iTween.Hash(
					"path", paths,
					"time", 1f,
					"easetype", iTween.EaseType.easeInOutQuad)
			);
		}

		public void ThunderBolt(Vector3 target)
		{
			GameObject hittedThunderBolt = Instantiate(thunderBolt);
			hittedThunderBolt.transform.position = target;
			hittedThunderBolt.transform.SetParent(transform);
			hittedThunderBolt.layer = SingletonMonoBehaviour<CameraChanger>.Instance.getCurrentCamera().gameObject.layer;
		}

		public void DestroyAllBullet()
		{
			for (int i = 0; i < transform.childCount; i++)
			{
				// Destroy is deferred to the end of the frame, so childCount stays stable during
				// the loop.
				Destroy(transform.GetChild(i).gameObject);
			}
		}
	}
}
