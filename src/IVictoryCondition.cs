/// <summary>
/// Условие победы уровня. Уровень пройден, когда выполнены все его условия.
/// </summary>
public interface IVictoryCondition
{
    void Initial(ref IBuffer buffer, TLevel level);

    ResultGameData GetResult();

    int getRequired();

    string getDescription();
}
