/*
 * Static store of per-level data kept across levels, keyed by level id and saved as one JSON
 * string in the jsonLocalDataProbe config entry. Initial loads it, the Initial overload adds empty
 * entries for a competition's tasks, SetDataPosition records starting positions, and
 * SaveLocalNewDataProbe writes everything back. GetDataLevel creates entries on demand, so every
 * read also adds any missing level.
 */
using System.Collections.Generic;
using GalbeVia;

/// <summary>
/// Прогресс чемпионата по уровням: свойства и стартовые позиции персонажей и состояния уровней,
/// переходящие от уровня к уровню. Хранится в настройке jsonLocalDataProbe.
/// </summary>
public static class LocalDataProbeController
{
    /// <summary>
    /// Уровень, к которому относится GetCurrentNewDataLevel.
    /// </summary>
    public static int idLevelLock;

    private static Dictionary<int, DataLevel> data = new Dictionary<int, DataLevel>();

    public static void Initial()
    {
        string json = Configs.GetParametr<string>("jsonLocalDataProbe");
        // An empty config string yields an empty dictionary.
        data = json == string.Empty
            ? new Dictionary<int, DataLevel>()
            : SerializationAPI.Deserialize<Dictionary<int, DataLevel>>(json);
    }

    /// <summary>
    /// Заводит данные для каждого задания соревнования, которого ещё нет.
    /// </summary>
    public static void Initial(Competition competition)
    {
        foreach (int id in competition.GetTasks().Keys)
            GetDataLevel(id);
        // Tasks inside subnodes get entries too. Existing entries are never replaced or removed.
        if (competition.HaveSubnodes())
            foreach (var taskSet in competition.GetSubnodes().Values)
                foreach (int id in taskSet.GetTaskDictionary().Keys)
                    GetDataLevel(id);
    }

    public static DataLevel GetCurrentNewDataLevel()
    {
        // Left unset, idLevelLock is 0, so an entry for level 0 is created and returned.
        return GetDataLevel(idLevelLock);
    }

    public static Dictionary<int, DataLevel> GetNewData()
    {
        // Returns the live dictionary, not a copy.
        return data;
    }

    public static void SaveLocalNewDataProbe()
    {
        Configs.SetParametr("jsonLocalDataProbe", SerializationAPI.Serialize(data));
    }

    public static void SetDataPosition(int levelId, string name, Position position)
    {
        DataLevel level = GetDataLevel(levelId);
        // Levels created by GetDataLevel start with a null character map, so it is built on first
        // use.
        if (level.propertyСharacter == null)
            level.propertyСharacter = new Dictionary<string, DataСharacter>();
        if (!level.propertyСharacter.ContainsKey(name))
            level.propertyСharacter.Add(name, new DataСharacter());
        // Stores a new Position built from the argument rather than the argument itself.
        level.propertyСharacter[name].StartPosition = new Position(position);
    }

    private static DataLevel GetDataLevel(int id)
    {
        DataLevel level;
        if (!data.TryGetValue(id, out level))
        {
            level = new DataLevel();
            data.Add(id, level);
        }
        return level;
    }

    public class DataLevel
    {
        public Dictionary<string, DataСharacter> propertyСharacter;
        public bool active;
        public TLevel.StateLevel prevStateLevel;
        public TLevel.StateLevel victoryStateLevel;
    }

    public class DataСharacter
    {
        public Dictionary<string, string> property;
        /// <summary>
        /// x == int.MinValue - позиция не задана.
        /// </summary>
        public Position StartPosition = new Position(int.MinValue, int.MinValue, int.MinValue);
    }
}
