/*
 * Turns the controller into a function-call command bound to a UI function, keeping that
 * function's id.
 */
using GalbeVia;
using UnityEngine.UI;

public class SelectFunctionLink : UIController
{
    private CommandORConstruction command;
    private int id;
    public UIMemoryFunction linkFunction;

    public void SetLinkFunction(UIMemoryFunction linkFunc = null)
    {
        command = CommandORConstruction.cmdFunction;
        linkFunction = linkFunc;
        id = linkFunction.id;
    }
}
