/*
 * Popup controls that schedule or cancel one local notification built from its title, message and
 * timer texts.
 */
using UnityEngine;
using Talvirio.Notification;
using UnityEngine.UI;
using jp.co.Fentatro.CQGrowApp;

namespace jp.co.Fentatro.CQGrowApp
{
    public class _notificationScript : PopUpViewManager
    {
        [SerializeField]
        private Text title;

        [SerializeField]
        private Text message;

        [SerializeField]
        private Text timer;

        LocalNotifyScript _localNotification = new LocalNotifyScript();

        public void OnClickDoing()
        {
            // timer must hold an integer or int.Parse throws FormatException; the MarineMessage id
            // is what OnClickCancel cancels.
            _localNotification.AddLocalPush(title.text, message.text, int.Parse(timer.text), (int)NotifyType.MarineMessage);
        }

        public void OnClickCancel()
        {
            _localNotification.CancelLocalPush((int)NotifyType.MarineMessage);
        }
    }
}
