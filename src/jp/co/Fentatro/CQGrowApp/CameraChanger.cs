/*
 * Switches the active scene camera for each stage change and pairs each switch with the matching
 * ad banner call. It also reports which camera is active. GetHittedTargets turns touches by finger
 * ids 0 and 1 into rays from the active camera. When the swipe is on UI, it adds rays interpolated
 * back toward the previous position. It returns each TargetController hit once, with its hit
 * point. beforePositionArr carries each finger's position from one call to the next.
 */
using jp.co.Fentatro.CQGrowApp.Common;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace jp.co.Fentatro.CQGrowApp
{
	public class CameraChanger : SingletonMonoBehaviour<CameraChanger>
	{
		/// <summary>
		/// Pairs a hit TargetController with the world point where its ray struck.
		/// </summary>
		public class HittedTarget
		{
			public TargetController controller;
			public Vector3 hitPosition;

			public HittedTarget(TargetController t, Vector3 p)
			{
				controller = t;
				hitPosition = p;
			}
		}

		/// <summary>
		/// Only finger ids 0 and 1 are looked up; other touches are ignored.
		/// </summary>
		private const int FINGER_ID_LIMIT = 2;

		/// <summary>
		/// Screen-space cap on how far back toward the previous position the swipe rays reach.
		/// </summary>
		private const float SWIPE_DISTANCE_LIMIT = 30f;

		[SerializeField]
		private Transform cameraBase;

		[SerializeField]
		private Transform cameraOnigashima;

		[SerializeField]
		private Transform cameraBonus;

		[SerializeField]
		private Transform cameraLvUp;

		[SerializeField]
		private Transform cameraBookPage;

		[SerializeField]
		private Transform captureCamera;

		private ScreenCaptureManager _capture;

		/// <summary>
		/// Indexed by finger id. It starts at the zero vector and holds the position from the
		/// previous call.
		/// </summary>
		private Vector3[] beforePositionArr = new Vector3[FINGER_ID_LIMIT];

		private void Awake()
		{
			// captureCamera must carry a ScreenCaptureManager, or CaptureBase has nothing to call.
			_capture = captureCamera.GetComponent<ScreenCaptureManager>();
		}

		public void MoveGoingOutStageToMainStage()
		{
			cameraBase.gameObject.SetActive(true);
			cameraOnigashima.gameObject.SetActive(false);
			cameraBonus.gameObject.SetActive(false);
			AdsManager.Instance.ShowHome();
		}

		public void MoveMainStageToGoingOutStage()
		{
			cameraBase.gameObject.SetActive(false);
			cameraOnigashima.gameObject.SetActive(true);
			cameraBonus.gameObject.SetActive(false);
			AdsManager.Instance.ShowOnigashima();
		}

		public void MoveGoingBonusStageToMainStage()
		{
			cameraBase.gameObject.SetActive(true);
			cameraBonus.gameObject.SetActive(false);
			cameraOnigashima.gameObject.SetActive(false);
			AdsManager.Instance.ShowHome();
		}

		public void MoveMainStageToGoingBonusStage()
		{
			cameraBase.gameObject.SetActive(false);
			cameraBonus.gameObject.SetActive(true);
			cameraOnigashima.gameObject.SetActive(false);
			AdsManager.Instance.BannerHide();
		}

		public void MoveMainStageToLvUpStage()
		{
			// The level-up camera is reset to a fixed point on each entry. Only the base and
			// level-up cameras are toggled here and on the way back.
			cameraLvUp.transform.position = new Vector3(0f, 8f, 150f);
			cameraBase.gameObject.SetActive(false);
			cameraLvUp.gameObject.SetActive(true);
			AdsManager.Instance.BannerHide();
		}

		public void MoveLvUpStageToMainStage()
		{
			cameraBase.gameObject.SetActive(true);
			cameraLvUp.gameObject.SetActive(false);
			AdsManager.Instance.ShowHome();
		}

		public Camera getCurrentCamera()
		{
			// Checked in the order base, Onigashima, Bonus, LvUp, so the first active one wins.
			// The book-page and capture cameras are never returned, and null means none is active.
			if (cameraBase.gameObject.activeSelf)
			{
				return cameraBase.gameObject.GetComponent<Camera>();
			}
			if (cameraOnigashima.gameObject.activeSelf)
			{
				return cameraOnigashima.gameObject.GetComponent<Camera>();
			}
			if (cameraBonus.gameObject.activeSelf)
			{
				return cameraBonus.gameObject.GetComponent<Camera>();
			}
			if (cameraLvUp.gameObject.activeSelf)
			{
				return cameraLvUp.gameObject.GetComponent<Camera>();
			}
			return null;
		}

		public bool IsBaseCamera()
		{
			return cameraBase.gameObject.activeSelf;
		}

		public bool IsOnigashimaCamera()
		{
			return cameraOnigashima.gameObject.activeSelf;
		}

		public Camera getOnigashimaCamera()
		{
			return cameraOnigashima.gameObject.GetComponent<Camera>();
		}

		public Camera getBaseCamera()
		{
			return cameraBase.gameObject.GetComponent<Camera>();
		}

		public Camera getBonusCamera()
		{
			return cameraBonus.gameObject.GetComponent<Camera>();
		}

		public Camera getBookPageCamera()
		{
			return cameraBookPage.gameObject.GetComponent<Camera>();
		}

		public Camera getCaptureCamera()
		{
			return captureCamera.gameObject.GetComponent<Camera>();
		}

		public void SetTextureCameraPosition(int no)
		{
			// Example: no=3 gives local position (-30,4,8); the numbered book character then
			// starts rotating.
			cameraBookPage.transform.localPosition = new Vector3(0f, 4f, 8f) + Vector3.left * no * 10;
			CollectionBookCharacter.CharaRotationStart(no);
		}

		public void CaptureBase(UnityAction onFinish = null)
		{
			string baseCapturePath = SingletonMonoBehaviour<ResourceManager>.Instance.GetBaseCapturePath();
			_capture.Take(baseCapturePath, onFinish);
		}

		private bool getTouch(int _iFingerId, ref Touch _touch)
		{
			// Finger ids are not indexes into Input.touches, so a scan is needed. On false, _touch
			// is left as passed.
			for (int i = 0; i < Input.touchCount; i++)
			{
				if (_iFingerId == Input.touches[i].fingerId)
				{
					_touch = Input.touches[i];
					return true;
				}
			}
			return false;
		}

		public List<HittedTarget> GetHittedTargets()
		{
			List<HittedTarget> hittedTargets = new List<HittedTarget>();
			Camera currentCamera = getCurrentCamera();
			if (currentCamera == null)
			{
				Debug.LogError("cannot access current camera.");
				return hittedTargets;
			}
			if (0 < Input.touches.Length)
			{
				Debug.Log(Input.touches.Length);
			}
			List<Ray> rays = new List<Ray>();
			for (int i = 0; i < FINGER_ID_LIMIT; i++)
			{
				Touch _touch = default(Touch);
				if (!getTouch(i, ref _touch))
				{
					continue;
				}
				Vector2 position = _touch.position;
				Ray ray = currentCamera.ScreenPointToRay(position);
				rays.Add(ray);
				// Example: current (100,100), previous (100,200). MoveTowards caps the start at
				// (100,130). Steps j=0..14 give points from (100,130) to (100,102), adding 15 rays
				// to the direct one.
				if (BaseCameraController.IsSwipeOnUi())
				{
					float stepCount = 15f;
					float stepRate = 1f / stepCount;
					Vector3 swipeStart = Vector3.MoveTowards(position, beforePositionArr[i], SWIPE_DISTANCE_LIMIT);
					for (int j = 0; j < stepCount; j++)
					{
						Vector3 pos = Vector3.Lerp(swipeStart, position, stepRate * j);
						ray = currentCamera.ScreenPointToRay(pos);
						rays.Add(ray);
					}
				}
				// Stored whether or not a swipe was filled in. A finger that is not touching keeps
				// its older value.
				beforePositionArr[i] = position;
			}
			List<TargetController> hitControllers = new List<TargetController>();
			foreach (Ray item in rays)
			{
				// Only the first collider along each ray counts.
				if (!Physics.Raycast(item, out RaycastHit hitInfo))
				{
					continue;
				}
				Collider collider = hitInfo.collider;
				// Plays for every ray that hits anything, so one finger can trigger it up to 16
				// times per call.
				AudioManager.PlaySFX(104);
				if (collider.tag == "Target")
				{
					TargetController controller = collider.GetComponentInParent<TargetController>();
					// The kept hit point comes from the earliest ray in the list that struck that
					// controller.
					if (!hitControllers.Contains(controller))
					{
						hitControllers.Add(controller);
						hittedTargets.Add(new HittedTarget(controller, hitInfo.point));
					}
				}
			}
			hitControllers.Clear();
			return hittedTargets;
		}
	}
}
