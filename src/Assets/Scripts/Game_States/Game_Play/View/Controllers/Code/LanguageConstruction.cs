namespace Assets.Scripts.Game_States.Game_Play.View.Controllers.Code
{
    /// <summary>
    /// Keys of a language file: each member names one template of the code text.
    /// </summary>
    public enum LanguageConstruction
    {
        LanguageName,
        CommonHeader,
        CommonFooter,
        EntryPoint,
        FunctionBrief,
        FunctionEnd,
        ScopeDelimiterOpen,
        ScopeDelimiterClose,
        EndOfString,
        RuleFunctionCall,
        RuleIf,
        RuleElse,
        RuleWhileLoop,
        RuleForLoop,
        Comment,
        ComparisonOperatorEquality,
        ComparisonOperatorUnequality,
        ComparisonOperatorGreather,
        ComparisonOperatorLess,
        ComparisonOperatorGreatherOrEqual,
        ComparisonOperatorLessOrEqual,
        LogicAND,
        LogicOR,
        ForbiddenWords
    }
}
