/*
 * Runs the level-selection model. Initial stores the buffer and subscribes OnChooseLevel, so it
 * must precede Launch. Launch sends the current competition's tasks to the view's scroll view. A
 * chosen level becomes the current task and switches the game to gameplay.
 */
using System.Collections.Generic;
using NLog;

public class SelectionLevel : IModel
{
    private static readonly Logger _log = LoggerFactory.GetLogger(nameof(SelectionLevel));

	Dictionary<int, string> ArrayLevels;
	IBuffer buffer;
	Dictionary<int, Task> tasks;
    public SelectionLevel() 
	{

    }
    public void Heave() 
	{
		
    }
    public void Initial(ref IBuffer buffer)
    {
		this.buffer = buffer;
		// OnChooseLevel is subscribed on both the local and the global buffer, so a choice raised
		// on either one triggers it.
		buffer.Subscribe(keyEvents.on_SelectedLevel_ChooseLevels,new MethodContainer(OnChooseLevel));
        GameManager.GlobalBuffer.Subscribe(keyEvents.on_SelectedLevel_ChooseLevels, new MethodContainer(OnChooseLevel));
    }

    public void Launch() 
	{
		SetTaskSet();
    }

    public void SetActive(bool active)
	{
		
	}
	void OnChooseLevel(object value)
	{
        // The payload must be a boxed int, or this cast throws InvalidCastException.
        int value2 = (int)value;
        GameManager.UserDataRepository.SetCurrentTask(value2);
        OnSwitchGamePlay();
        
    }
    void OnSwitchGamePlay()
    {
        GameManager.SwitchState(gameState.GamePlay);
    }
    void SetTaskSet(object value=null)
	{
		tasks = GameManager.UserDataRepository.GetCurrentCompetition().GetTasks();
		buffer.Notify(keyEvents.on_SelectedLevel_UpdateScrollView, tasks);
	}
}
