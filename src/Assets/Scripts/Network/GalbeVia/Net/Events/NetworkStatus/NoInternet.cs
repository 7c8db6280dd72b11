/*
 * Network event for lost connectivity. Handling it shows a red status through on_Ping and shows at
 * most one no-connection popup until the flag is cleared. It abandons any solve still awaiting a
 * result. It then returns to the main menu and stops, requests a reconnect, or only logs, and
 * always ends by raising on_Connect_FAIL on the given buffer.
 */
using System.Threading;
using NLog;
using GalbeVia;
using GalbeVia.Net.Events;

namespace Assets.Scripts.Network.GalbeVia.Net.Events.NetworkStatus
{
    public class NoInternet : NetworkEvent
    {
        private static readonly Logger _log = LoggerFactory.GetLogger(typeof(NoInternet).Name);

        internal NoInternet()
        {
        }

        public override void Handle(ref IBuffer buffer)
        {
            GameManager.DataChannel.Buffer.Notify(keyEvents.on_Ping, "<color=red><size=18>No connection</size></color>");

            // IsNoConnectionNotified stays true until the connected event or CheckDefferedSolves
            // clears it, so repeated events show the popup only once.
            if (!NetworkManager.IsNoConnectionNotified)
            {
                if (GameManager.CurrentGameState == gameState.SelectedCompetition ||
                    GameManager.CurrentGameState == gameState.SelectedLevels
                    || GameManager.CurrentGameState == gameState.MainMenu)
                {
                    // Right after a deliberate logout the popup is skipped once and isLogout is
                    // reset.
                    if (!NetworkManager.GetInstance().isLogout)
                        PopUpWindow.instane.ShowTextMessage(PopUpWindow.TypeMessage.NoInterner,
                            PopUpWindow.AligmentWindow.rightUp);
                    else
                    {
                        NetworkManager.GetInstance().isLogout = false;
                    }
                }
                else if (!NetworkManager.IsWaitResultSolve)
                {
                    PopUpWindow.instane.ShowTextMessage(PopUpWindow.TypeMessage.NoInterner,
                        PopUpWindow.AligmentWindow.leftUp);
                }

                NetworkManager.IsNoConnectionNotified = true;
            }

            // A sent solve with no reply yet is abandoned, and the gameplay buffer gets
            // on_NoConnection_VictoryGame.
            if (NetworkManager.IsWaitResultSolve)
            {
                NetworkManager.IsWaitResultSolve = false;
                GamePlayState.bufferState.Notify(keyEvents.on_NoConnection_VictoryGame, null);
            }


            // In SelectedCompetition or SelectedLevels the event goes back to MainMenu and stops
            // the connection rather than reconnecting. A reconnect is requested only outside
            // MainMenu and only when none is already running.
            if (GameManager.CurrentGameState == gameState.SelectedCompetition ||
                GameManager.CurrentGameState == gameState.SelectedLevels)
            {
                GameManager.SwitchState(gameState.MainMenu);
                NetworkManager.GetInstance().Stop();
            }
            else if (!NetworkManager.GetInstance().IsReconnecting() &&
                     GameManager.CurrentGameState != gameState.MainMenu
                )
            {
                _log.sbDebug(Thread.CurrentThread.Name +
                             ": No connection to server. Trying to reconnect");
                NetworkManager.GetInstance().RequestReconnect();
            }
            else
            {
                _log.sbDebug("No connection to server. Fail " + NetworkManager.GetInstance().IsReconnecting() +
                             " try number: " + NetworkManager.ConnectionTryNumber);
            }

            buffer.Notify(keyEvents.on_Connect_FAIL, null);
        }
    }
}
