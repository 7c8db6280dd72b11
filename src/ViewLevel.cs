using System.Collections.Generic;
using System.Linq;
using FullSerializer;
using GalbeVia;
using UnityEngine;
using Environment = DefaultNamespace.Game_States.Game_Play.View.Environment.Environment;

/// <summary>
/// Всё, что нужно для показа уровня: камера, фон, окружение, разрешённые инструменты, игроки под
/// управлением, анимации и группы. Хранится в JSON уровня вместе с ним.
/// </summary>
public class ViewLevel
{
    public int id;
    public string nameLevel;
    public string description;
    public SkyBoxs indexSkyBox;
    public EnvironmentType environmentType;
    public List<accessTools> accessTools = new List<accessTools>();

    /// <summary>
    /// Условия победы уровня; TLevel.Initialization ставит их заново.
    /// </summary>
    [fsIgnore]
    public List<IVictoryCondition> victoryCondition;

    public Dictionary<string, ViewPlayer> playersState;
    public string currentPlayer;

    // Камера по умолчанию (текстовые уровни её не задают): углы в градусах, расстояния в клетках.
    public int cameraX = 45;
    public int cameraY = 30;
    public int cameraDistance = 10;
    public int cameraDistanceMin = 1;
    public int cameraDistanceMax = 20;
    public int isStaticCamera;

    // int.MinValue - цель камеры не задана, TLevel.Initialization ставит её в середину карты.
    public int cameraTargetX = int.MinValue;
    public int cameraTargetY = int.MinValue;
    public int cameraTargetZ = int.MinValue;

    public AnimationsController animationsController;
    public VisibleGroupController visibleGroupController;

    public ViewLevel()
    {
    }

    /// <summary>
    /// Вид текстового уровня: все инструменты разрешены; без currentPlayer текущим становится первый
    /// игрок.
    /// </summary>
    public ViewLevel(int id, string nameLevel, string description, List<IVictoryCondition> victoryCondition,
        SkyBoxs indexSkyBox, Dictionary<string, ViewPlayer> playersState, string currentPlayer)
    {
        this.id = id;
        this.nameLevel = nameLevel;
        this.description = description;
        this.victoryCondition = victoryCondition;
        this.indexSkyBox = indexSkyBox;
        this.playersState = playersState;
        this.currentPlayer = string.IsNullOrEmpty(currentPlayer) ? playersState.Keys.FirstOrDefault() : currentPlayer;
        accessTools.Add(global::accessTools.all);
    }

    public ViewPlayer GetCurrentPlayerState()
    {
        return playersState[currentPlayer];
    }

    /// <summary>
    /// Ассет окружения этого уровня из Resources/Environments (null, если такого нет).
    /// </summary>
    public Environment GetEnvironment()
    {
        return Resources.LoadAll<Environment>("Environments").FirstOrDefault(e => e.EnvironmentType == environmentType);
    }
}
