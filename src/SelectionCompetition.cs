/*
 * Model of the competition selection state. It loads the competition list from the user data
 * repository and sends it to the view through the shared buffer. It also forwards list refresh and
 * competition choice requests from the view to the data channel.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Модель для состояния выбора соревнований.
/// </summary>
public class SelectionCompetition : IModel
{
    #region Поля

    private Dictionary<int, Competition> ArrayCompetetion;


    IBuffer buffer;
    System.Delegate delegateSwitch;
    #endregion

    #region Основые методы

    public void Heave()
    {
    }

    /// <summary>
    /// Инициализация
    /// </summary>
    /// <param name="buffer"></param>
    public void Initial(ref IBuffer buffer)
    {
        this.buffer = buffer;
        // This subscription is on the data channel's own buffer, so a competition list arriving
        // there triggers SetCompetetionList. The other two subscriptions listen on the state's
        // buffer.
        GameManager.DataChannel.Buffer.Subscribe(keyEvents.on_CompetitionsList_OK, new MethodContainer(SetCompetetionList));
        buffer.Subscribe(keyEvents.on_SelectionCompetetion_UpdateCompetitionsList, new MethodContainer(UpdateCompetitionsList));
        buffer.Subscribe(keyEvents.on_SelectionCompetetion_ChooseCompetetion, new MethodContainer(ChooseCompetetion));
        delegateSwitch = new MethodContainer(OnSwitchStateToSelectedLevels);
    }

    /// <summary>
    /// Метод запускает получения данных для заполнения scroll view.
    /// </summary>
    public void Launch()
    {
        if (GameManager.DataChannel.CurrentTypeGameMode == TypeGameMode.Offline)
        {
            // Offline mode shows the stored list at once. Online mode only resets the network
            // manager's login, competition and task flags.
            SetCompetetionList();
        }
        else
        {
            GalbeVia.NetworkManager.GetInstance().IsLogined = false;
            GalbeVia.NetworkManager.GetInstance().IsCompetitionSelected = false;
            GalbeVia.NetworkManager.GetInstance().IsGetTaskSet = false;
        }
	}

    /// <summary>
    /// Заставляет рабоатть или не ра6отать модель, когда она не используется по назначению.
    /// </summary>
    /// <param name="active"></param>
    public void SetActive(bool active) { }
    #endregion

    #region Internal
    /// <summary>
    /// The optional value lets this serve both as a buffer handler and as a direct call from
    /// Launch.
    /// </summary>
    void SetCompetetionList(object value = null)
    {
        ArrayCompetetion = GameManager.UserDataRepository.competitions;

        buffer.Notify(keyEvents.on_SelectionCompetetion_UpdateScrollView, ArrayCompetetion);
    }
    void OnSwitchStateToSelectedLevels(object value)
    {
        GameManager.SwitchState(gameState.SelectedLevels);
    }

    void UpdateCompetitionsList(object value)
    {
        GameManager.DataChannel.GetCompetitionsList();
    }

    void ChooseCompetetion(object value)
    {
        // The payload must be a boxed int competition id, and any other type makes the cast throw.
        int id = (int)value;
        GameManager.DataChannel.ChoseCompetition(id);
    }
    #endregion
}
