/*
 * Drives the title screen. Start picks a title image to fit the screen's aspect ratio, begins
 * loading the next scene in the background, plays the title music and keeps the tap prompt hidden
 * until initialization reports completion. A tap then leads either to the opening text on first
 * boot, or straight to a fade into the next scene.
 */
using UnityEngine;
using jp.co.Fentatro.CQGrowApp.Common;

namespace jp.co.Fentatro.CQGrowApp
{
	public class TitleSceneManager : SceneManager<TitleSceneManager> 
	{
		[SerializeField]
		private string nextScene;
		[SerializeField]
		private float fadeTime;

		[SerializeField]
		private GameObject scrollMessage;
		[SerializeField]
		private GameObject tapToStart;
		[SerializeField]
		private InitializeProgress initializeProgress;

		private GameTimer timer;

		private bool isTouched;

		//タイトル画像の縦の長さの基準
		private float baseHeight = 1334.0f;
		//タイトル画像の横の長さの基準
		private float baseWidth = 750.0f;

		protected override void Start ()
		{
			base.Start ();
			//画面（端末）と画像の画面比率の違い
			//そもそも画像の画面比率と同色だと正しく画像はセットされない為、18:9の時に画面比率で異常値が起こることがない 
			var imageRatio = System.Math.Round(baseWidth / baseHeight, 2);
			var displayRatio = System.Math.Round((float)Screen.width / Screen.height, 2);
			var titleImage = GameObject.Find ("UIRoot/Title").GetComponent<UnityEngine.UI.Image> ();	

			// Ratios are compared after rounding to two places. The base 750x1334 gives 0.56, as
			// does a 1080x1920 screen (0.5625), which picks Title16_9; 1080x2160 gives 0.5 and
			// picks Title.
			if (imageRatio == displayRatio)
			{
				//９：１６の画像を使用
				var image = Resources.Load ("Textures/Title16_9") as Texture2D;
				// Pivot Vector2.zero puts the sprite's pivot at its bottom-left corner.
				titleImage.sprite = UnityEngine.Sprite.Create (image, new Rect (0, 0, image.width, image.height), Vector2.zero);
			} else
			{
				//９：１８の画像を使用
				var image = Resources.Load ("Textures/Title") as Texture2D;
				titleImage.sprite = UnityEngine.Sprite.Create (image, new Rect (0, 0, image.width, image.height), Vector2.zero);
			}
			SingletonMonoBehaviour<SceneLoader>.Instance.LoadAsync (nextScene);
			AudioManager.PlaySound ("Title");
			tapToStart.SetActive(false);
			initializeProgress.onComplete += () => 
			{
				initializeProgress.gameObject.SetActive(false);
				tapToStart.SetActive(true);
			};

			isTouched = false;
		}
		
		public void OnTouchScreen()
		{
			// A tap counts only once, and only after the prompt is visible, which happens when
			// initializeProgress completes.
			if (isTouched || !tapToStart.activeSelf)
			{
				return;
			}
			isTouched = true;

			AudioManager.PlaySFX(202);

			// 初回起動時のみ
			if (IsFirstBoot())
			{
				// オープニングへ
				OpenOpening();
			}
			else
			{
				FadeManager.Instance.LoadLevel (nextScene, fadeTime, canvasDisable: true);
			}
		}

		/// <summary>
		/// オープニングへ
		/// </summary>
		private void OpenOpening()
		{
			var openingText = SingletonMonoBehaviour<MasterDataManager>.Instance.Language.getText("opening");

			var scrollMessageObject = SingletonMonoBehaviour<OverlayManager>.Instance.AddItem(scrollMessage);
			var scrollMessageManager = scrollMessageObject.GetComponent<PopUpScrollMessageViewManager>();
			// The next scene is loaded only when the opening message closes.
			scrollMessageManager.OnClose.AddListener(() => {
				// ゲームへ
				FadeManager.Instance.LoadLevel(nextScene, fadeTime, canvasDisable: true);
			});
			
			scrollMessageManager.SetContents(openingText);
			scrollMessageManager.Open();
			tapToStart.SetActive(false);
		}
	}
}
