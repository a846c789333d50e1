/*
 * Grows the panel from zero scale with a one-second bounce, holds it for 2.5 seconds, shrinks it
 * out over half a second, then closes it. Each step is chained by a string name (iTween oncomplete
 * and StartCoroutine), so renaming a private method breaks the chain.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using jp.co.Fentatro.CQGrowApp.Common;

namespace jp.co.Fentatro.CQGrowApp {
	public class BonusEndPanelController : PopUpViewManager {

		// Use this for initialization
		private	void Start() {
			this.transform.localScale = Vector3.zero;
			this.PanelIn();
		}

		private	void PanelIn() {
			iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(1, 1, 1),
				"time", 1.0f,
				"easetype", iTween.EaseType.easeOutBounce,
				"oncomplete", "PanelSleep"));
		}

		private	void PanelSleep() {
			StartCoroutine("PanelWait");
		}

		private	IEnumerator PanelWait()
		{
			yield return new WaitForSeconds(2.5f);
			PanelOut();
		}

		private	void PanelOut() {
			iTween.ScaleTo(gameObject, iTween.Hash("scale", new Vector3(0, 0),
				"time", 0.5f,
				"easetype", iTween.EaseType.easeOutQuart,
				"oncomplete", "OnComplete"));
		}

		private	void OnComplete() {
			this.Close();
			// The GameObject is destroyed two seconds after Close runs.
			Destroy(gameObject, 2);
		}
	}
}
