/*
 * Keeps one root GameObject per screen in Uis and switches among them, closing any open sub menu
 * on a screen before hiding it.
 */
using UnityEngine;
using System.Collections.Generic;
using jp.co.Fentatro.CQGrowApp.Common;

namespace jp.co.Fentatro.CQGrowApp
{
    public class UIManager : SingletonMonoBehaviour<UIManager>
    {

        [SerializeField]
        private List<GameObject> Uis;

        /// <summary>
        /// Values index Uis, so list order must match: Main 0, GoingOut 1, Bonus 2.
        /// </summary>
        public enum UIType
        {
            Main = 0,
            GoingOut,
            Bonus,

        }

        public void Disable()
        {
            foreach (GameObject ui in Uis)
            {
                ui.SetActive(false);
            }
        }

        public void SwitchUI(UIType type)
        {
            int index = (int)type;

            // An index past the list leaves every screen as it was.
            if (Uis.Count <= index)
            {
                return;
            }

            foreach (GameObject ui in Uis)
            {
                // Only active screens are touched; each must hold an IUiCockpit in its children,
                // or the call below throws a null reference.
                if (!ui.activeSelf)
                    continue;

                // ポップアップのサブメニュー強制閉じ処理
                ui.GetComponentInChildren<IUiCockpit>().SubMenuForceClose();
                ui.SetActive(false);
            }

            Uis[index].SetActive(true);
        }

        public void SetInteractable(UIType type, bool isInteractable)
        {
            // No range check here: an index past Uis throws ArgumentOutOfRangeException.
            Uis[(int)type].GetComponentInChildren<IUiCockpit>().SetInteractable(isInteractable);
        }

        // ポップアップのサブメニュー強制閉じ処理
        private void SubMenuForceClose(UIType type)
        {
            Uis[(int)type].GetComponentInChildren<IUiCockpit>().SubMenuForceClose();
        }
    }
}
