/*
 * Scene script that hides its button on Awake, logs the Title language text on Start, and on
 * OnClickAdd runs a review check and adds a copy of view to the canvas.
 */
using UnityEngine;

namespace jp.co.Fentatro.CQGrowApp
{
	public class _socialSceneScript : Common.SceneManager<_socialSceneScript>
	{
		[SerializeField]
		GameObject view;

		[SerializeField]
		Canvas canvas;

		[SerializeField]
		UnityEngine.UI.Button maioButton;

		void Awake()
		{
			maioButton.gameObject.SetActive(false);
		}

		protected override void Start()
		{
			base.Start();

			Debug.Log("--------------- " + Common.SingletonMonoBehaviour<Common.MasterDataManager>.Instance.Language.getText("Title"));
				
		}

		public void OnClickAdd()
		{
            Common.SingletonMonoBehaviour<ReviewManager>.Instance.ReviewCheck();
			var item = Instantiate(view);
			// false keeps the copy's local layout values instead of its world position.
			item.transform.SetParent(canvas.transform, false);
		}
	}

}
