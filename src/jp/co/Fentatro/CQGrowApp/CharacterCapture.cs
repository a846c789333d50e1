/*
 * Renders a collection item's complete and not-complete looks to image files. Capture spawns both
 * models on the capture camera's layer. Take then shows one of them against its skybox and asks
 * ScreenCaptureManager to write it, skipping files that already exist. A per-frame subscription
 * waits for both captures, then destroys the models and calls onFinish.
 */
using System.IO;
using jp.co.Fentatro.CQGrowApp.Common;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.Events;

namespace jp.co.Fentatro.CQGrowApp
{
	/// <summary>
	/// キャラクターをキャプチャするスクリプト
	/// </summary>
	public class CharacterCapture : SingletonMonoBehaviour<CharacterCapture>
	{
		[SerializeField]
		private Camera CaptureCamera;

		[SerializeField]
		private TargetSpowner targetSpowner;

		[SerializeField]
		private Material clearSky;

		[SerializeField]
		private Material darkSky;

		private ScreenCaptureManager _capture;

		private GameObject completeCollectionItem;

		private GameObject notCompleteCollectionItem;

		protected override void Initialize()
		{
			base.Initialize();
			_capture = CaptureCamera.gameObject.GetComponent<Camera>().GetComponent<ScreenCaptureManager>();
		}

		public void Capture(CollectionItem collectionItem, UnityAction onFinish = null)
		{
			if (collectionItem == null)
			{
				Debug.LogWarning("capture collection item is null.");
				return;
			}
			// The spawned models take the camera object's layer.
			int layer = CaptureCamera.gameObject.GetComponent<Camera>().gameObject.layer;

			completeCollectionItem = targetSpowner.CaptureSpown(collectionItem, layer, true);
			notCompleteCollectionItem = targetSpowner.CaptureSpown(collectionItem, layer, false);
			bool isFinishCaptureNotCompleteItem = false;
			bool isFinishCaptureCompleteItem = false;
			Take(collectionItem, false, delegate
			{
				isFinishCaptureNotCompleteItem = true;
			});
			Take(collectionItem, true, delegate
			{
				isFinishCaptureCompleteItem = true;
			});
			bool isNeedCheck = true;
			// After isNeedCheck is cleared, TakeWhile ends the subscription on the next Update, so
			// onFinish runs once.
			this.UpdateAsObservable().TakeWhile((Unit x) => isNeedCheck).Subscribe(delegate
			{
				if (isFinishCaptureNotCompleteItem && isFinishCaptureCompleteItem)
				{
					isNeedCheck = false;
					Object.Destroy(completeCollectionItem);
					Object.Destroy(notCompleteCollectionItem);
					completeCollectionItem = null;
					notCompleteCollectionItem = null;
					if (onFinish != null)
					{
						onFinish();
					}
				}
			});
		}

		private void Take(CollectionItem collectionItem, bool isComplete, UnityAction onFinish = null)
		{
			string capturePath = collectionItem.GetCapturePath(isComplete);
			if (File.Exists(capturePath))
			{
				// An existing file finishes synchronously, so both flags can be set before polling
				// starts and cleanup happens on the first Update.
				onFinish();
				return;
			}
			if (isComplete)
			{
				// The complete model is shot against clearSky and the not-complete one against
				// darkSky, with the other model hidden.
				CaptureCamera.gameObject.GetComponent<Skybox>().material = clearSky;
				notCompleteCollectionItem.SetActive(false);
				completeCollectionItem.SetActive(true);
			}
			else
			{
				CaptureCamera.gameObject.GetComponent<Skybox>().material = darkSky;
				notCompleteCollectionItem.SetActive(true);
				completeCollectionItem.SetActive(false);
			}
			_capture.Take(collectionItem.GetCapturePath(isComplete), onFinish);
		}
	}
}
