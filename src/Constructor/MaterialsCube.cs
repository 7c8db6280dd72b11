using System.Collections.Generic;
using DefaultNamespace;

namespace Constructor
{
    /// <summary>
    /// Набор текстур блоков. Номер текстуры - её индекс в списке (он же индекс в выпадающих списках
    /// конструктора), в уровень сохраняется имя.
    /// </summary>
    public static class MaterialsCube
    {
        private static readonly List<UVMapper> uvMappers = new List<UVMapper>
        {
            new UVMapper("MetalGrey"),
            new UVMapper("MetalBlue"),
            new UVMapper("MetalBlueCorner"),
            new UVMapper("MetalDark"),
            new UVMapper("Stone"),
            new UVMapper("Sand"),
            new UVMapper("Grass"),
            new UVMapper("Ice"),
            new UVMapper("Wall"),
            new UVMapper("Brick"),
            new UVMapper("Concrete"),
            new UVMapper("Lava")
        };

        public static List<string> GetAllUVMappersName()
        {
            List<string> names = new List<string>();
            foreach (UVMapper mapper in uvMappers)
                names.Add(mapper.name);
            return names;
        }

        public static string GetUVMapperNameByID(int id)
        {
            return uvMappers[id].name;
        }

        /// <summary>
        /// Неизвестное имя (или null) даёт первую текстуру.
        /// </summary>
        public static int GetUVMapperIDByName(string name)
        {
            int id = uvMappers.FindIndex(mapper => mapper.name == name);
            return id < 0 ? 0 : id;
        }

        /// <summary>
        /// null, если такой текстуры нет.
        /// </summary>
        public static UVMapper GetUVMapperByName(string name)
        {
            return uvMappers.Find(mapper => mapper.name == name);
        }

        public static UVMapper GetUvMapperByID(int id)
        {
            return uvMappers[id];
        }
    }
}
