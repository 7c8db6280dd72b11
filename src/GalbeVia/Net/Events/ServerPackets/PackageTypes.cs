/*
 * Enum naming server packet types. Each value is taken from the matching NetworkEvent constant, so
 * a received type number can be cast to it directly.
 */
namespace GalbeVia.Net.Events.ServerPackets
{
    /// <summary>
    /// Номера пакетов сервера, которые разбирает ServerPacket.InitNewPacket (значения - константы
    /// CMD_* из NetworkEvent). Номера CMSG_COMPETITION_CONTROLL_UPDATE и CMSG_PROFILE_PACKAGES
    /// клиенту неизвестны (такие пакеты отбрасываются), им даны свободные номера.
    /// </summary>
    public enum PackageTypes
    {
        CMSG_AUTH_RESULT = NetworkEvent.CMD_LOGIN_RESULT,
        CMSG_COMPETITION_LIST = NetworkEvent.CMD_COMPETITION_LIST_RESULT,
        CMSG_TASK_LIST = NetworkEvent.CMD_TASKS_LIST_RESULT,
        CMSG_SUBMITTED_RESULT_INFO = NetworkEvent.CMD_TASK_SELECTED_RESULT,
        /// <summary>
        /// Member names differ from the constant names: CMSG_TASK_SOLVE is the result packet
        /// CMD_TASK_SOLVE_RESULT.
        /// </summary>
        CMSG_TASK_SOLVE = NetworkEvent.CMD_TASK_SOLVE_RESULT,
        CMSG_PING = NetworkEvent.CMD_PING_RESPONSE,
        CMSG_SERVER_MESSAGE = NetworkEvent.CMD_SERVER_MESSAGE,
        CMSG_COMPETITION_UPDATE = NetworkEvent.CMD_COMPETITION_UPDATED,
        /// <summary>
        /// C# permits duplicate enum values, so if 15 or 16 equalled a CMD_* constant, two members
        /// would share that number.
        /// </summary>
        CMSG_COMPETITION_CONTROLL_UPDATE = 15,
        CMSG_PROFILE_PACKAGES = 16,
        CMSG_COMPETITION_CHOOSE = NetworkEvent.CMD_COMPETITION_CHOSED_RESULT,
        CMSG_TASK_PICKUP = NetworkEvent.CMD_PICKUP_ITEM_RESULT,
        CMSG_COMPETITION_FINISHED = NetworkEvent.CMD_COMPETITION_FINISHED,
        CMSG_TASK_ADD_ITEM = NetworkEvent.CMD_ADD_ITEM,
        CMSG_DISCONNECT = NetworkEvent.CMD_DISCONNECT,
        CMSG_ROBOT_SETTINGS_LIST = NetworkEvent.CMD_GET_ROBOT_DETAILS_SET_RESULT,
        CMSG_SUBMITTED_RESULT_LIST = NetworkEvent.CMD_TASK_CHOSED_RESULT,
        CMSG_ACTIVE_TASK_UPDATE = NetworkEvent.CMD_UPDATE_ACTIVE_TASK
    }
}
