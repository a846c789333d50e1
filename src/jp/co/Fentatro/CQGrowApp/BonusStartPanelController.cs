/*
 * Drops the panel from the top edge to the screen centre along an iTween path, waits one second,
 * moves it below the screen, then closes it and destroys it two seconds later. The steps are
 * chained through oncomplete and coroutine name strings.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using jp.co.Fentatro.CQGrowApp.Common;

namespace jp.co.Fentatro.CQGrowApp {
	public class BonusStartPanelController : PopUpViewManager {

		// Use this for initialization
		private	void Start() {
			PanelIn();
		}

		private	void PanelIn() {
			// Integer division gives whole-pixel points; for example, on a 1080x1920 screen the
			// path runs from (540,1920) to (540,960).
			Vector3[] vecs = new Vector3[] { new Vector3(Screen.width / 2, Screen.height), new Vector3(Screen.width / 2, Screen.height / 2) };
			iTween.MoveTo(gameObject, iTween.Hash("path", vecs,
				"time", 1.0f,
				"easetype", iTween.EaseType.easeOutBounce,
				"oncomplete", "PanelSleep"));
		}

		private	void PanelSleep() {
			StartCoroutine("PanelWait");
		}

		private	IEnumerator PanelWait()
		{
			yield return new WaitForSeconds(1.0f);
			PanelOut();
		}

		private	void PanelOut() {
			Vector3[] vecs = new Vector3[] { new Vector3(Screen.width / 2, Screen.height / 2), new Vector3(Screen.width / 2, -300) };
			iTween.MoveTo(gameObject, iTween.Hash("path", vecs,
				"time", 1.0f,
				"easetype", iTween.EaseType.easeOutQuart,
				"oncomplete", "OnComplete"));
		}

		private	void OnComplete() {
			this.Close();
			Destroy(gameObject, 2);
		}
	}
}
