/*
 * A demo-mode button that notifies the shared buffer with its stored key and an empty login and
 * password. Initial must run before any click: it stores the buffer and key and attaches the click
 * listener, and each call adds another listener.
 */
using System.Collections.Generic;
using UnityEngine.UI;

namespace Assets.Scripts.UIScripte
{
    internal class OfflineController : UIController
    {
        private readonly NLog.Logger _log = NLog.LoggerFactory.GetLogger(typeof(OfflineController).Name);

        public void Initial(ref IBuffer buffer, keyEvents paramsTCO = keyEvents.none)
        {
            this.buffer = buffer;
            onClickKey = paramsTCO;
            var btn = GetComponent<Button>();
            btn.onClick.AddListener(() =>
            {
                _log.sbDebug("Demo mode button clicked");
                OnClick();
            });
        }

        public override void OnClick()
        {
            var dic = new Dictionary<string, object>
            {
                ["login"] = string.Empty,
                ["password"] = string.Empty
            };
            // The dictionary keys match a normal login request, but both values are empty.
            buffer.Notify(onClickKey, dic);
        }
    }
}
