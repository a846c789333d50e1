/*
 * Creates the soul container under this object at start and sets the child particle scale to
 * current/max experience. For example, 30 of 120 gives 0.25, while zero or negative values give 0.
 */
using UnityEngine;
using jp.co.Fentatro.CQGrowApp.Common;

namespace jp.co.Fentatro.CQGrowApp
{
	public class BrazierController : MonoBehaviour
	{
		[SerializeField]
		private GameObject soulContainer;

		private GameObject _container;

		private void Start()
		{
			Init();
			int currentExp = GameLevelManager.Instance.CurrentExp;
			int maxExp = GameLevelManager.Instance.MaxExp;
			float scale = 0f;
			if (currentExp > 0 && maxExp > 0)
			{
				scale = (float)currentExp / maxExp;
			}
			SetScale(scale);
		}

		public void Init()
		{
			_container = Object.Instantiate(soulContainer, new Vector3(0f, 1f, 0f), Quaternion.identity);
			// The true argument keeps the world position (0,1,0) given at creation.
			_container.transform.SetParent(transform, true);
		}

		public void SetScale(float scale)
		{
			// Takes the first ParticleScaler anywhere below this object; if there is none, nothing
			// happens.
			ParticleScaler scaler = gameObject.GetComponentInChildren<ParticleScaler>();
			if (scaler != null)
			{
				scaler.Scale = scale;
			}
		}

		/// <summary>
		/// These toggle the container instance created in Init.
		/// </summary>
		public void DisEnabled()
		{
			_container.SetActive(false);
		}

		public void Enabled()
		{
			_container.SetActive(true);
		}
	}
}
