/*
 * Reacts to the server's disconnect packet. It logs the received code and hides the loading
 * window. If the game is not already in the main menu, it also shows a disconnect pop-up and
 * switches back to the main menu. In every case it then stops the network manager.
 */
using NLog;
using GalbeVia.Net.Data;
using UnityEngine;

namespace GalbeVia.Net.Events.ServerPackets
{
    // --sended by server
    public class Disconnect : ServerPacket
    {
        /// <summary>
        /// These are values the server may send in "code". The handler only logs the code and
        /// treats every value the same way.
        /// </summary>
        public const int CODE_DISCONNECT = 0;
        public const int CODE_TIME_QUOTE = 1;
        private static readonly Logger _log = LoggerFactory.GetLogger(typeof(Disconnect).Name);

        public Disconnect(int packetType, ReceiveTools packet)
            : base(packetType, packet)
        {
        }

        public override void Handle(ref IBuffer buffer)
        {
            var code = packet.packetVariables["code"].GetInt();
            _log.sbDebug($"Client has disconnected from server. Code {code}");
            UIGlobal.SetActiveLoadWindow(false, 0.7f, true);
            if (GameManager.CurrentGameState != gameState.MainMenu) {

                PopUpWindow.instane.ShowTextMessage(PopUpWindow.TypeMessage.Disconnect, PopUpWindow.AligmentWindow.middleUp);
                GameManager.SwitchState(gameState.MainMenu);
            }

            NetworkManager.GetInstance().Stop();
        }
    }
}
