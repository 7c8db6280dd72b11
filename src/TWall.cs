using System.Collections.Generic;
using GalbeVia;

/// <summary>
/// Пустая клетка со стенами на перечисленных гранях (грань и её материал).
/// </summary>
public class TWall : TCube
{
    public List<KeyValuePair<Directions, string>> accessdDeniedTransition = new List<KeyValuePair<Directions, string>>();

    public TWall()
    {
    }

    public TWall(Position position, List<KeyValuePair<Directions, string>> accessdDeniedTransition)
        : base(position, Reliefs.rlfNone, string.Empty, Directions.dirNull, string.Empty)
    {
        this.accessdDeniedTransition = accessdDeniedTransition;
    }

    public override bool IsAccessTransition(Directions direction)
    {
        return GetMaterial(direction) == null;
    }

    public override bool IsAccessExitTransition(Directions direction)
    {
        return GetMaterial(direction) == null;
    }

    /// <summary>
    /// Материал стены на грани direction или null, если стены нет.
    /// </summary>
    public string GetMaterial(Directions direction)
    {
        foreach (var face in accessdDeniedTransition)
            if (face.Key == direction)
                return face.Value;
        return null;
    }
}
