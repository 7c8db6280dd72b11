/// <summary>
/// Поле условия, в которое пишет выбранная панель редактора условий (операнд или оператор).
/// </summary>
public interface ISelectedExpression
{
    void Selected();

    void Reset();

    void Write(ConditionController.ValueOperandAndOperator value);
}
