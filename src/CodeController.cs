/*
 * Keeps one CodeControllerPlayer panel per player key, each drawn full-size under this object, and
 * shows only the selected player's panel. Initial must run before AddPlayer, since it creates the
 * dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

public class CodeController : MonoBehaviour
{
    private Dictionary<string, CodeControllerPlayer> controllersPlayers;
    private string currentPlayers;

    private UIGamePlay ui;

    private UIBuilder builder
    {
        get { return ui.UIBuilderCur; }
    }

    public void Initial(UIGamePlay ui)
    {
        this.ui = ui;
        controllersPlayers = new Dictionary<string, CodeControllerPlayer>();
    }

    public void AddPlayer(string index)
    {
        var go = builder.DrawPanel(0, 0, 1, 1, gameObject, "GamePlay_CodeController_Panel");
        var controller = go.AddComponent<CodeControllerPlayer>();
        controller.Initial(ui);
        // A key already present makes Dictionary.Add throw after the panel has been created.
        controllersPlayers.Add(index, controller);
    }

    public CodeControllerPlayer GetControllerPlayerLine(string indexPlayer)
    {
        return controllersPlayers[indexPlayer];
    }

    public void SelectPlayer(string index)
    {
        currentPlayers = index;
        UpdateVisible();
    }

    /// <summary>
    /// The selected key is kept, so after new players are added, the next SelectPlayer decides
    /// visibility.
    /// </summary>
    public void Clear()
    {
        foreach (var item in controllersPlayers)
        {
            Destroy(item.Value.gameObject);
        }
        controllersPlayers.Clear();
    }

    /// <summary>
    /// Every panel whose key differs is deactivated, so an unknown key hides all panels.
    /// </summary>
    private void UpdateVisible()
    {
        foreach (var item in controllersPlayers)
        {
            if (currentPlayers != item.Key)
            {
                item.Value.DeActivate();
            }
            else
            {
                item.Value.Activate();
            }
        }
    }
}
