/*
 * Manages per-player draft panels and the model that ties a command to a list of color ids.
 * DraftController keeps one DraftPlayerController per player string and creates each panel through
 * the current UIBuilder. On SelectPlayer it activates the matching panel and deactivates the rest.
 * CommandDraft copies its color list and, through the view that its ElementDraftController
 * assigns, redraws when a color is added.
 */
using GalbeVia;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Связка основных компонентов
/// </summary>
public class CommandDraft
{
    public CommandORConstruction command;
    public List<int> array;
    public ElementDraftController view;

    public CommandDraft(CommandORConstruction command, List<int> colors)
    {
        this.command = command;
        array = new List<int>();
        // Copies the ids, so later changes to the caller's list do not reach this draft.
        foreach (var item in colors)
        {
            array.Add(item);
        }
    }
    public int GetLastIndex
    {
        get
        {
            // An empty list yields 0.
            int result = 0;

            if (array.Count > 0)
                result = array[array.Count - 1];

            return result;
        }
    }
    /// <summary>
    /// Добавить новый цвет и перерисовать
    /// </summary>
    public void SetColor(int id)
    {
        array.Add(id);
        // view must already be set, which ElementDraftController.Initial does. Show rebuilds the
        // whole row.
        view.Show();
    }
    /// <summary>
    /// Заменить команду
    /// </summary>
    public void SetCommand(CommandORConstruction command)
    {
        this.command = command;
    }
}
public class DraftController: MonoBehaviour
{
    /// <summary>
    /// текущий интерфейс
    /// </summary>
    UIGamePlay ui;
    /// <summary>
    /// Ссылка на текущий построитель
    /// </summary>
    UIBuilder builder { get { return ui.UIBuilderCur; } }

    /// <summary>
    /// Ссылки на списки для игроков
    /// </summary>
    Dictionary<string, DraftPlayerController> controllersPlayers;

    /// <summary>
    /// Индекс выбранного в данный момент плеера
    /// </summary>
    string currentPlayers;

    public void Initial(UIGamePlay ui)
    {
        this.ui = ui;
        // Initial must run before AddPlayer, because builder reads through ui and the dictionary
        // is created here.
        controllersPlayers = new Dictionary<string, DraftPlayerController>();
    }

    public void AddPlayer(string index)
    {
        var player = builder.DrawPanel(0, 0, 1, 1, gameObject, "GamePlay_DraftPlayer_Panel");
        var contoller = player.AddComponent<DraftPlayerController>();
        contoller.Initial();
        // Adding an index that already exists makes Dictionary.Add throw.
        controllersPlayers.Add(index, contoller);
    }

    public DraftPlayerController GetControllerPlayerLine(string indexPlayer)
    {
        return controllersPlayers[indexPlayer];
    }

    public void SelectPlayer(string index)
    {
        currentPlayers = index;
        UpdateVisible();
    }

    /// <summary>
    /// Очистить элементы
    /// </summary>
    public void Clear()
    {
        foreach (var item in controllersPlayers)
        {
            Destroy(item.Value.gameObject);
        }
        // After Clear, a previously selected index matches no entry until a player with that index
        // is added again.
        controllersPlayers.Clear();
    }
    /// <summary>
    /// Обновить список отображаемых элементов
    /// </summary>
    void UpdateVisible()
    {
        foreach (var item in controllersPlayers)
        {
            // At most one panel is activated, the one whose key equals currentPlayers, because
            // dictionary keys are unique.
            if(currentPlayers != item.Key)
            {
                item.Value.DeActivate();
            }else
            {
                item.Value.Activate();
            }
        }
    }
}
