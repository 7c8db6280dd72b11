/// <summary>
/// Инструменты, разрешённые на уровне (ViewLevel.accessTools; имена пишутся текстом в конструкторе
/// уровней). all разрешает всё.
/// </summary>
public enum accessTools
{
    none,
    all,
    code,
    breakPointsAndFastStart,
    quants,
    NoQuants,
    RepetitionsOnlyFor,
    VariablesAndRepetitionsFor,
    VariablesOnlyFor,
    VariablesInConditions,
    insert_EditMemory,
    delete_EditMemory,
    clear_EditMemory,
    gun_EditMemory,
    backState_EditMemory
}
