/// <summary>
/// Состояния игры верхнего уровня.
/// </summary>
public enum gameState
{
    None = 0,
    MainMenu,
    SelectedCompetition,
    SelectedLevels,
    GamePlay
}
