/*
 * Lists the kinds of server message as an internal enumeration.
 */
namespace GalbeVia.Net.Events.ServerPackets {
    internal enum ServerMessageType {
        Common,
        Switch,
        Freeze,
        Defreeze,
        Attention
    }
}
