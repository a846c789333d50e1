/*
 * Base behaviour for popups. Open plays an open sound effect, activates the object and raises
 * onOpen. Close plays a close sound effect, raises onClose and destroys the object. Subclasses
 * override Open or Close to add animation or skip steps, and OverlayManager listens to OnClose to
 * track which popups are still open.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using jp.co.Fentatro.CQGrowApp.Common;

namespace jp.co.Fentatro.CQGrowApp
{
    /// <summary>
    /// ポップアップ管理（小説シーン等で中央部分に開いたりするもの）
    /// </summary>
	public class PopUpViewManager : MonoBehaviour
	{
        #region Inspector
        [SerializeField]
        [FormerlySerializedAs("OnOpen")]
        protected OpenEvent onOpen = new OpenEvent();
        [SerializeField]
        [FormerlySerializedAs("OnClose")]
        protected CloseEvent onClose = new CloseEvent();

        /// <summary>
        /// 開いた時のSE無しにできるようにフラグを設ける。
        /// </summary>
        public bool isPlayOpenSFX = true;
        
        /// <summary>
        /// 閉じた時のSE無しにできるようにフラグを設ける。
        /// </summary>
        public bool isPlayCloseSFX = true;

        [Serializable] public class OpenEvent : UnityEvent { }
        [Serializable] public class CloseEvent : UnityEvent { }
        #endregion

        public OpenEvent OnOpen
        {
            set { onOpen = value; }
            get { return onOpen; }
        }
        public CloseEvent OnClose
        {
            set { onClose = value; }
            get { return onClose; }
        }

        /// <summary>
        /// ポップアップを開く
        /// </summary>
        public virtual void Open()
        {
            // Clear isPlayOpenSFX in the inspector or from code before Open to open without sound.
            if (isPlayOpenSFX)
            {
                AudioManager.PlaySFX(200);
            }

            gameObject.SetActive(true);
            onOpen.Invoke();
        }

        /// <summary>
        /// ポップアップを閉じる
        /// </summary>
        public virtual void Close()
        {
            if(isPlayCloseSFX)
            {
                AudioManager.PlaySFX(201);
            }
            // Listeners run before Destroy, so they can still read this object; since Unity
            // destroys it at the end of the frame, a closed popup cannot be reopened.
            onClose.Invoke();
            Destroy(gameObject);
        }
	}
}
