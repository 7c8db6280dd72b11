using System;

/// <summary>
/// Состояние одного условия победы: сколько сделано из требуемого.
/// </summary>
public class ResultGameData
{
    public int current;
    public int required;
    public string description;

    public ResultGameData(int current, int required, string description)
    {
        this.current = current;
        this.required = required;
        this.description = description;
    }

    public bool IsWin
    {
        get { return current >= required; }
    }

    /// <summary>
    /// Доля выполнения от 0 до 1: 3 из 4 дают 0.75, условие без требований выполнено целиком.
    /// </summary>
    public double percentWIN
    {
        get { return required > 0 ? Math.Min(1.0, current / (double)required) : 1.0; }
    }
}
