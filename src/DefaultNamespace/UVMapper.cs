using UnityEngine;

namespace DefaultNamespace
{
    /// <summary>
    /// Текстура блока из набора MaterialsCube: имя, под которым она хранится в уровне, и сама
    /// текстура (Resources "CubeTextures/имя").
    /// </summary>
    public class UVMapper
    {
        public readonly string name;
        public readonly Texture2D texture;

        public UVMapper(string name)
        {
            this.name = name;
            texture = Resources.Load<Texture2D>("CubeTextures/" + name);
        }
    }
}
