/*
 * Turns a realtime server message into a typed ServerMessage and queues it with the message
 * controller. The packet's integer "type" is cast to ServerMessageType, and that type picks both
 * the message class and its delay. Common messages get 15, Freeze gets 5 and Defreeze gets 1.
 * Switch and Attention both use the Switch delay of 5.
 */
using Assets.Scripts.UIScripte.ServerMessages;
using NLog;
using GalbeVia.Net.Data;

namespace GalbeVia.Net.Events.ServerPackets
{
    class RealtimeMessage : ServerPacket
    {
        /// <summary>
        /// Each delay is passed straight to the matching message constructor. Attention reuses
        /// SwitchMessageDelay and has no constant of its own.
        /// </summary>
        const float CommonMessageDelay = 15f;
        const float FreezeMessageDelay = 5f;
        const float DefreezeMessageDelay = 1f;
        const float SwitchMessageDelay = 5f;
        private static readonly Logger _log = LoggerFactory.GetLogger(typeof(RealtimeMessage).Name);

        public RealtimeMessage(int packetType, ReceiveTools packet)
            : base(packetType, packet)
        {
        }

        public override void Handle(ref IBuffer buffer)
        {
            ServerMessageType type = (ServerMessageType)packet.packetVariables["type"].GetInt();
            string message = packet.packetVariables["message"].GetString();

            ServerMessage serverMessage = null;
            switch (type)
            {
                case ServerMessageType.Common:
                    serverMessage = new QuickServerMessage(message, CommonMessageDelay);
                    break;
                case ServerMessageType.Switch:
                    // Only Switch messages read the extra "node task ID" key, so that key must be
                    // present for this type alone. A null is passed as the last constructor
                    // argument.
                    int nodeTaskID = packet.packetVariables["node task ID"].GetInt();
                    serverMessage = new SwitchServerMessage(message, SwitchMessageDelay, nodeTaskID, null);
                    break;
                case ServerMessageType.Freeze:
                    serverMessage = new FreezeServerMessage(message, FreezeMessageDelay);
                    break;
                case ServerMessageType.Defreeze:
                    serverMessage = new DefreezeServerMessage(message, DefreezeMessageDelay);
                    break;
                case ServerMessageType.Attention:
                    serverMessage = new AttentionServerMessage(message, SwitchMessageDelay);
                    break;
            }

            MessageController.AddMessage(serverMessage);
        }
    } 
}
