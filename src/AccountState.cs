/*
 * Plain data holders for an account: its name, password and a map from int keys to TaskState
 * records, each storing competition and task ids, a solved string, quants, energy and a solve
 * time.
 */
using System.Collections.Generic;

public class AccountState
{
    public Dictionary<int , TaskState> cashTasks;
    public string name;
    public string password;
    public AccountState(string name , string password)
    {
        this.name = name;
        this.password = password;
        // The map starts empty rather than null, so callers can add to it at once.
        cashTasks = new Dictionary<int, TaskState>();
    }
}

public class TaskState
{
    public int quants;
    public string solved;
    public int energy;
    public int idTask;
    public int idCompetetion;
    public long timeSolved;

    public TaskState(int idCompetetion , int idTask, string solved, int quants , int energy , long timeSolved)
    {
        this.idCompetetion = idCompetetion;
        this.idTask = idTask;
        this.quants = quants;
        this.solved = solved;
        this.energy = energy;
        this.timeSolved = timeSolved;
    }
}
