/*
 * Handles a server packet describing one item: Handle reads its fields, builds an Item from them
 * and adds it to the inventory returned by Inventory.GetInstance().
 */
using GalbeVia.Net.Data;
using GalbeVia.Net.Model;

namespace GalbeVia.Net.Events.ServerPackets
{
    public class AddItem : ServerPacket {
        public AddItem(int packetType, ReceiveTools packet) : base(packetType, packet) { }

        public override void Handle(ref IBuffer buffer) {
            
            // The item's fields sit in a nested object under the "item" key, not among the
            // packet's top-level variables.
            var item = packet.packetVariables["item"].GetObject();
            
            var itemId = item["itemId"].GetInt();
            var count = item["count"].GetInt();
            var name = item["name"].GetString();
            var description = item["description"].GetString();
            var sprite = item["sprite"].GetString();
            
            Item item0 = new Item(itemId, count, name, description, sprite);
            
            Inventory.GetInstance().AddItem(item0, true);
        }
    }
}
