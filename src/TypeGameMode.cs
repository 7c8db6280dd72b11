/// <summary>
/// Режим игры: откуда берутся соревнования и уровни.
/// </summary>
public enum TypeGameMode
{
    none,
    Online,
    Offline,
    Championship,
    Recovered
}
