/*
 * Builds a dictionary of items keyed by item id from the details_JSON config. Initialize must run
 * before GetItem, which throws for an unknown id or if the dictionary was never created.
 */
using GalbeVia;
using GalbeVia.Net.Model;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Network.GalbeVia.Net.Model
{
public class ItemDatabase
{
    public static readonly ItemDatabase Instance = new ItemDatabase();

    [Serializable]
    public struct JsonPacketDetails
    {
        public Item[] details;
    }
    /// <summary>
    /// Static, so every ItemDatabase object shares the same items.
    /// </summary>
    private static Dictionary<int, Item> items;
    public void Initialize()
    {
        string detailsJson = Configs.GetParametr<string>("details_JSON");
        // Rebuilt on each call, so Initialize replaces earlier items. An empty config string
        // leaves the dictionary empty but non-null, and a repeated ItemId makes Add throw.
        items = new Dictionary<int, Item>();
        if (detailsJson != string.Empty)
        {
            var details = SerializationAPI.Deserialize<JsonPacketDetails>(detailsJson);
            for (int i = 0; i < details.details.Length; i++)
            {
                items.Add(details.details[i].ItemId, details.details[i]);
            }
        }
    }
    public Item GetItem(int id)
    {
        if (items != null)
        {
            if (items.ContainsKey(id))
            {
                return items[id];
            }
            else
            {
                throw new Exception($"Не найден item c id: {id}");
            }
        }
        else
        {
            throw new Exception("ItemManager не инициализирован");
        }
    }
    void Start()
    {
    }
    void Update()
    {
    }
}
}
