namespace Assets.Scripts.Game_States.Game_Play.View.ObjectsController
{
    /// <summary>
    /// Точка клетки, от которой плитка растягивается на несколько клеток.
    /// </summary>
    public enum PlanePivot
    {
        Center,
        NorthWest,
        NorthEast,
        SouthEast,
        SouthWest
    }
}
