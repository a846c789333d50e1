/*
 * Implements IUiCockpit with empty bodies, so calling SetInteractable or SubMenuForceClose on this
 * menu has no effect.
 */
using UnityEngine;
using UnityEngine.UI;
using jp.co.Fentatro.CQGrowApp.Common;

namespace jp.co.Fentatro.CQGrowApp {
	public class BonusMainMenu : MonoBehaviour, IUiCockpit {
		[SerializeField]
		private GameObject SmallExpItemStocker;

		private void Start() {
		}

		public void SetInteractable(bool interactable) {
		}

		public void SubMenuForceClose() {
		}
	}
}
