/*
 * A base class for decoded server messages, plus a factory that turns one decrypted message into
 * the matching subclass. InitNewPacket wraps the bytes in a ReceiveTools reader and reads the
 * message type with GetVarType. It then passes both the type and that same reader to the chosen
 * subclass constructor, which parses the rest. Callers must allow for a null result.
 */
using Assets.Scripts.Network.GalbeVia.Net.Events.ServerPackets;
using NLog;
using GalbeVia.Net.Data;

namespace GalbeVia.Net.Events.ServerPackets
{
    public abstract class ServerPacket : NetworkEvent
    {
        private static readonly Logger _log = LoggerFactory.GetLogger(typeof(ServerPacket).Name);
        /// <summary>
        /// This is the reader over the decrypted message that the factory created; subclasses read
        /// their fields from it.
        /// </summary>
        protected ReceiveTools packet;
        /// <summary>
        /// Holds the numeric message type read from the packet, stored so subclasses can check
        /// which message they hold.
        /// </summary>
        protected int packetType;

        protected ServerPacket(int packetType, ReceiveTools packet)
        {
            this.packetType = packetType;
            this.packet = packet;
        }

        public static ServerPacket InitNewPacket(byte[] decryptedBytes)
        {
            var packet = new ReceiveTools(decryptedBytes);
            // The type code decides which subclass is built; any code not listed below falls
            // through to the null at the end.
            var command = packet.GetVarType();

            switch (command)
            {
                case (int) PackageTypes.CMSG_AUTH_RESULT:
                    return new LoginResult(command, packet);
                case (int) PackageTypes.CMSG_COMPETITION_LIST:
                    return new CompetitionListResult(command, packet);
                case (int) PackageTypes.CMSG_TASK_LIST:
                    return new TasklistResult(command, packet);
                case (int) PackageTypes.CMSG_TASK_SOLVE:
                    return new TaskSolveResult(command, packet);
                case (int) PackageTypes.CMSG_PING:
                    return new PingResponse(command, packet);
                case (int) PackageTypes.CMSG_SUBMITTED_RESULT_LIST:
                    return new TaskChosedResult(command, packet);
                case (int) PackageTypes.CMSG_COMPETITION_CHOOSE:
                    return new CompetitionChoseResult(command, packet);
                case (int) PackageTypes.CMSG_COMPETITION_UPDATE:
                    return new CompetitionUpdated(command, packet);
                case (int) PackageTypes.CMSG_ACTIVE_TASK_UPDATE:
                    return new UpdateActiveTask(command, packet);
                case (int) PackageTypes.CMSG_TASK_PICKUP:
                    return new PickupItemResult(command, packet);
                case (int) PackageTypes.CMSG_SUBMITTED_RESULT_INFO:
                    return new TaskSelectedResult(command, packet);
                case (int)PackageTypes.CMSG_COMPETITION_FINISHED:
                    return new CompetitionFinished(command, packet);
                case (int)PackageTypes.CMSG_COMPETITION_CONTROLL_UPDATE:
                    // These two recognised types produce no packet object, the same result as an
                    // unknown code.
                    return null;
                case (int) PackageTypes.CMSG_PROFILE_PACKAGES:
                    return null;
                case (int) PackageTypes.CMSG_TASK_ADD_ITEM:
                    return new AddItem(command, packet);
                case (int) PackageTypes.CMSG_DISCONNECT:
                    return new Disconnect(command, packet);
                case (int) PackageTypes.CMSG_ROBOT_SETTINGS_LIST:
                    return new GetRobotDetailsSetResult(command, packet);
                case (int) PackageTypes.CMSG_SERVER_MESSAGE:
                    return new RealtimeMessage(command, packet);
            }

            return null;
        }
    }
}
