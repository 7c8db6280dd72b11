/*
 * Backs one entry in the command palette. SetCommand puts the same sprite on both the main image
 * and the check-mark image and records the command. For a function-call command that comes with a
 * linked function, it also keeps that function and tints the main image with the function's
 * colour.
 */
using GalbeVia;
using UnityEngine;
using UnityEngine.UI;

public class UIMemoryCommand : MonoBehaviour
{
    private LayoutElement buttonSetting;

    [SerializeField] private Image commandImage;
    [SerializeField] private Image commandCheckMarkImage;

    public Commands getThisCommand { get; private set; }

    public UIMemoryFunction getLinkFunc { get; private set; }

    private void Start()
    {
        buttonSetting = GetComponent<LayoutElement>();
    }

    public void SetCommand(Sprite commandSprite, Commands command, UIMemoryFunction linkFunc = null)
    {
        commandImage.sprite = commandSprite;
        commandCheckMarkImage.sprite = commandSprite;
        getThisCommand = command;

        if (command == Commands.cmdFunction && linkFunc != null)
        {
            getLinkFunc = linkFunc;
            commandImage.color = linkFunc.getFunctionColor;
        }
    }
}
