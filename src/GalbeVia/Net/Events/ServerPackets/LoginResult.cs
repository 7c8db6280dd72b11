/*
 * Processes the server's answer to a login. On success it records the account id, marks the
 * network manager as logged in and stores or clears the promocode. During a reconnect it then only
 * requests the competition list and hides the loading window. On a fresh login it confirms the
 * local session, raises on_Authorization_OK, rebuilds the inventory and requests the robot details
 * set when the md5 differs. On failure it raises on_Authorization_FAIL and shows a message chosen
 * by the result code.
 */
using NLog;
using GalbeVia.Net.Data;
using GalbeVia.Net.Model;
using DefaultNamespace.Source;
using Assets.Scripts.Network.GalbeVia.Net.Events.ServerPackets;

namespace GalbeVia.Net.Events.ServerPackets
{
    // --sended by server
    public class LoginResult : ServerPacket
    {
        private static readonly Logger _log = LoggerFactory.GetLogger(typeof(LoginResult).Name);
        public const int LOGIN_OK = 0;
        public const int PASSWORD_IS_INCORRECT = 2;
        public const int OLD_CLIENT = 3;
        public const int QUOTE_ENDED = 4;

        public LoginResult(int packetType, ReceiveTools packet)
            : base(packetType, packet)
        {
        }

        public override void Handle(ref IBuffer buffer)
        {
            var network = NetworkManager.GetInstance();

            var isReconnect = network.IsReconnecting();
            _log.sbDebug($"Received. (Is reconnecting {isReconnect})");

            var result = packet.packetVariables["result"].GetInt();

            if (result == LOGIN_OK)
            {
                network.AccountId = packet.packetVariables["accId"].GetInt();

                _log.sbDebug($"Login succsess : {network.AccountId}");

                _log.Info($"Authorization_OK: {network.AccountId}");

                network.IsLogined = true;

                // A missing promocode key sets Promocode to null, so a value from an earlier login
                // does not carry over.
                if(packet.packetVariables.ContainsKey("promocode")) 
                {
                    GameManager.UserDataRepository.Promocode = packet.packetVariables["promocode"].GetString();
                }
                else
                    GameManager.UserDataRepository.Promocode = null;

                // On reconnect, the session, inventory and details steps are skipped. When
                // CompetitionListResult arrives during a reconnect, it resumes the last
                // competition instead of parsing a list.
                if (network.IsReconnecting())
                {
                    network.GetCompetitionsList();
                    UIGlobal.SetActiveLoadWindow(false, 0.7f, true);
                }
                else
                {                    
                    //----------------подтверждение сессии.----
                    LocalCompetitionStorage.GetInstance().ConfirmSession();
                    //---------------------------------------------
                    buffer.Notify(keyEvents.on_Authorization_OK, null);
                    // The inventory is reset before the items are added, so the packet's items
                    // replace those from an earlier session instead of adding to them.
                    Inventory.GetInstance().Reset();

                    string md5 = packet.packetVariables["md5"].GetString();
                    // The stored details_Version is set to the new md5 right after the set is
                    // requested, so a later login with the same md5 skips the request. When the
                    // two values already match, nothing is fetched.
                    if (Configs.GetParametr<string>("details_Version") != md5)
                    {                        
                        network.GetRobotDetailsSet();
                        Configs.SetParametr("details_Version", md5);                        
                    }
                    
                    PacketVariable[] items = packet.packetVariables["inventory"].GetArray();
                    foreach(PacketVariable pop in items)
                    {
                        var pv = pop.GetObject();
                        int id = pv["itemId"].GetInt();
                        int count = pv["count"].GetInt();
                        string name = pv["name"].GetString();
                        string description = pv["description"].GetString();
                        string sprite = pv["sprite"].GetString();

                        var item = new Item(id, count, name, description, sprite);
                        // Every entry of the inventory array must contain itemId, count, name,
                        // description and sprite. Each item is added with false as the second
                        // argument.
                        Inventory.GetInstance().AddItem(item, false);
                    }                    
                }
            }
            else
            {
                buffer.Notify(keyEvents.on_Authorization_FAIL, null);
                string resultText = string.Empty;                
                // FailAuthorization is only the default type. The pop-up itself is shown just for
                // PASSWORD_IS_INCORRECT and QUOTE_ENDED.
                var TypeMessage = PopUpWindow.TypeMessage.FailAuthorization;
                // Any other non-zero code, such as 1, matches no case, so it only raises the fail
                // event and logs an empty reason.
                switch(result) {
                    case PASSWORD_IS_INCORRECT:
                        TypeMessage = PopUpWindow.TypeMessage.FailAuthorization;
                        PopUpWindow.instane.ShowTextMessage(TypeMessage, PopUpWindow.AligmentWindow.rightUp);
                        resultText = "Auth fail";
                        break;
                    case OLD_CLIENT:
                        // An outdated client gets a question dialog instead of a pop-up, with
                        // on_OpenURLDonwload and none passed as the events for its two answers.
                        UIShowMessage.ShowQuestionMessage("<color=red>Ошибка</color>",
                                                          "Вы используете старую версию приложения.\r\nДля использования онлайн режима, пожалуйста обновите приложение.\r\nПерейти к скачиванию?"               
                                                          , keyEvents.on_OpenURLDonwload, keyEvents.none);
                        resultText = "Old version";
                        break;
                    case QUOTE_ENDED:
                        TypeMessage = PopUpWindow.TypeMessage.TimeOff;
                        PopUpWindow.instane.ShowTextMessage(TypeMessage, PopUpWindow.AligmentWindow.rightUp);
                        resultText = "Time off";
                        break;
                }

                _log.sbDebug($"Login failed: {resultText}");                
            }
        }
    }
}
