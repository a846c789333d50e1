/*
 * A debug overlay whose open button starts hidden and appears once the loaded scene is in
 * supportedScenes; opening instantiates the popup under this object. Its actions give one unit of
 * the first currency pack matching an id, or add a full level of experience, close child popups
 * and lock the button for 15 seconds.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using jp.co.Fentatro.CQGrowApp.Common;
using UnityEngine.UI;

namespace jp.co.Fentatro.CQGrowApp
{

	public class DebugMenu : SingletonDontDestroyOnLoadMonoBehaviour<DebugMenu>
	{
		[SerializeField]
		private GameObject OpenButton;
	
		[SerializeField]
		private GameObject debugMenuPopUp;

		public void OpenMenu () {
			GameObject menu = Instantiate (debugMenuPopUp);
			// Passing false keeps the prefab's local layout instead of its world position.
			menu.transform.SetParent (this.transform, false);
			menu.SetActive (true);
		}

		[SerializeField]
		private List<string> supportedScenes;

		private void Start () {
			OpenButton.SetActive (false);
		}
				
		private void Update () {
			// Nothing hides the button again, so it stays visible after leaving a supported scene.
			if (supportedScenes.Contains(Application.loadedLevelName)) {
				OpenButton.SetActive (true);
			}
		}

		[SerializeField]
		private string oneItemPackItemId;

		public void AddItem() {
			foreach (var x in Soomla.Store.StoreInfo.CurrencyPacks) {
				if (x.ItemId == oneItemPackItemId) {
					x.Give (1);
					break;
				}
			}
		}

		public void ForceLevelUp() {
			int nextMax = SingletonMonoBehaviour<GameLevelManager>.Instance.MaxExp;
			SingletonMonoBehaviour<GameLevelManager>.Instance.AddExp (nextMax);
			SingletonMonoBehaviour<InGameSceneManager>.Instance.AddExpGaugeTargetExp (nextMax);
			
			foreach (PopUpViewManager v in GetComponentsInChildren<PopUpViewManager> ()) {
				v.Close ();
			}
			StartCoroutine (LockDebugButton ());
		}

		private IEnumerator LockDebugButton () {
			OpenButton.transform.GetComponent<Button> ().interactable = false;
			yield return new WaitForSeconds (15f);
			OpenButton.transform.GetComponent<Button> ().interactable = true;
		}
	}
}
