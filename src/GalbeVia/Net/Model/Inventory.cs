using System.Collections.Generic;
using UnityEngine;

namespace GalbeVia.Net.Model
{
    /// <summary>
    /// Детали, полученные игроком с сервера, и рецепты роботов (по пять деталей, из ресурса
    /// Text/Config/RobotRecipes: имя робота - список номеров деталей).
    /// </summary>
    public class Inventory
    {
        private static Inventory instance;

        private readonly Dictionary<int, Item> items = new Dictionary<int, Item>();
        private readonly List<int> lastAdded = new List<int>();

        public Dictionary<string, RobotCondition> RobotConditions { get; private set; }

        private Inventory()
        {
            RobotConditions = new Dictionary<string, RobotCondition>();
            TextAsset recipes = Resources.Load<TextAsset>("Text/Config/RobotRecipes");
            if (recipes == null)
                return;
            foreach (var recipe in SerializationAPI.Deserialize<Dictionary<string, List<int>>>(recipes.text))
                RobotConditions.Add(recipe.Key, new RobotCondition { Name = recipe.Key, Parts = recipe.Value });
        }

        public static Inventory GetInstance()
        {
            if (instance == null)
                instance = new Inventory();
            return instance;
        }

        public void Reset()
        {
            items.Clear();
            lastAdded.Clear();
        }

        /// <summary>
        /// Добавляет деталь (количество складывается). notify - деталь выдана во время игры: она
        /// попадает в список новых, а игровой экран получает on_AddItem.
        /// </summary>
        public void AddItem(Item item, bool notify)
        {
            Item owned;
            if (items.TryGetValue(item.ItemId, out owned))
                owned.Count += item.Count;
            else
                items.Add(item.ItemId, owned = item);
            if (!notify)
                return;
            lastAdded.Add(item.ItemId);
            if (GamePlayState.bufferState != null)
                GamePlayState.bufferState.Notify(keyEvents.on_AddItem, owned);
        }

        /// <summary>
        /// Деталь из инвентаря; если её нет - та же деталь с количеством 0 (счётчики игрового экрана).
        /// </summary>
        public Item GetItem(int itemId)
        {
            Item item;
            return items.TryGetValue(itemId, out item) ? item : new Item(itemId, 0, null, null, null);
        }

        public bool Contains(int itemId)
        {
            return items.ContainsKey(itemId);
        }

        public bool ContainsRecipe(string robotName)
        {
            return RobotConditions.ContainsKey(robotName);
        }

        /// <summary>
        /// Собраны все детали рецепта робота.
        /// </summary>
        public bool IsRobotAssembled(string robotName)
        {
            RobotCondition condition;
            if (!RobotConditions.TryGetValue(robotName, out condition))
                return false;
            return condition.Parts.TrueForAll(Contains);
        }

        public List<int> GetLastAdded()
        {
            return lastAdded;
        }

        public void ClearLastAdded()
        {
            lastAdded.Clear();
        }
    }
}
