/*
 * Holds an item's id, count, name, description and sprite as plain data.
 */
namespace GalbeVia.Net.Model
{
    public class Item
    {
        private static readonly NLog.Logger _log = NLog.LoggerFactory.GetLogger(typeof(Item).Name);

        public Item()
        {
        }

        public Item(int itemId, int count, string name, string description, string sprite)
        {
            ItemId = itemId;
            Count = count;
            Name = name;
            Description = description;
            Sprite = sprite;
        }

        /// <summary>
        /// Id, name and sprite are set only by the constructor, while count and description stay
        /// publicly settable. The parameterless constructor leaves the id zero and the strings
        /// null.
        /// </summary>
        public int ItemId { get; private set; }
        public int Count { get; set; }
        public string Name { get; private set; }
        public string Description { get; set; }
        public string Sprite { get; private set; }
    }
}
