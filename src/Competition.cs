/*
 * Describes one competition: its metadata and its tasks, which live in a top-level TaskSet and
 * optionally in one subnode TaskSet per top-level task, keyed by that task's id. SetTasks builds
 * both sets and must run before the lookups that dereference taskSet, such as GetTaskById,
 * IsSubnode and GetNextTaskId. GetNextTaskId first calls SetCurrents, which stores the current
 * node and subnode ids in two unserialized fields. It then walks both levels to pick and unlock
 * the next task. Task holds one task's score, solved flag, maps and a prize table parsed from
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Assets.Scripts.UserData;
using FullSerializer;
using GalbeVia;
using UnityEngine;

public class Competition
{
    /// <summary>
    /// Of these type values, only TYPE_NODE_TASK changes behaviour here, in GetNextTaskId.
    /// </summary>
    public const string TYPE_STANDART = "standart";
    public const string TYPE_VSOSH = "vsosh";
    public const string TYPE_NODE_TASK = "nodeTask";
    public const string TYPE_TYPE_SCENARIO = "scenario";


    /// <summary>
    /// Written by SetCurrents and read by GetNextTaskId; an id found at neither level leaves the
    /// previous values in place.
    /// </summary>
    private int _currentSubnodeID;
    private int _currentNodeTaskID;
    [fsProperty] private readonly long end;
    [fsProperty] private TMap globalMap;

    [fsProperty] private readonly int id;

    [fsProperty] private readonly bool isAcceptPartial;

    [fsProperty] private readonly string name;
    [fsProperty] private int solvedCount; // количество решенных заданий
    [fsProperty] private int taskCount; // количество заданий
    private Sprite sprite;
    [fsProperty] private readonly string spriteURL;
    [fsProperty] private readonly long start;
    [fsProperty] private readonly int status;
    [fsProperty] private Dictionary<int, TaskSet> subnodeTaskSets;
    [fsProperty] private Dictionary<int, Task> tasks;
    [fsProperty] private TaskSet taskSet;
    [fsProperty] private readonly string type;
    [fsProperty] private List<string> requireRobots;
    [fsProperty] private string _environmentType;
    private string dataLevel;

    public Competition(int id, string name, long start, long end, int status, string spriteURL, bool isAcceptPartial = false, int solvedCount = 0, int taskCount = 0, string type = TYPE_STANDART, string dateLevel = "", List<string> requreRobots = null)
    {
        this.id = id;
        this.name = name;
        this.start = start;
        this.end = end;
        this.status = status;
        this.isAcceptPartial = isAcceptPartial;
        this.solvedCount = solvedCount;
        this.taskCount = taskCount;
        this.type = type;
        this.spriteURL = spriteURL;
        dataLevel = dateLevel;
        requireRobots = requreRobots ?? new List<string>();
        taskSet = null;
    }

    public string GetTypeCompetition
    {
        get { return type; }
    }

    public TMap GetMap()
    {
        return globalMap;
    }

    public void SetMap(TMap map)
    {
        globalMap = map;
    }
    #region getters

    public void SetActiveTask(int idTask, bool activeness = true)
    {
        var task = GetTaskById(idTask);
        if (task != null)
        {
            task.active = activeness;
        }
        
    }
    public int GetSolvedCount()
    {
        // Recounts from taskSet when it is loaded and returns the refreshed stored count.
        if (taskSet != null)
        {
            solvedCount = taskSet.GetSolvedCount();
        }

        return solvedCount;
    }

    /// <summary>
    /// Refreshes the stored top-level count from taskSet, then adds every subnode set's count
    /// without storing the sum. With 3 top-level tasks and subnode sets of 2 and 4, it returns 9
    /// while taskCount stays 3.
    /// </summary>
    public int GetTaskCount()
    {
        if (taskSet != null)
        {
            taskCount = taskSet.GetTaskCount();
        }
        var result = taskCount;
        if (HaveSubnodes())
        {
            foreach (var subnode in subnodeTaskSets)
            {
                result += subnode.Value.GetTaskCount();
            }
        }
        return result;
    }

    public int GetId()
    {
        return id;
    }

    public string GetName()
    {
        return name;
    }

    public long GetStart()
    {
        return start;
    }

    public long GetEnd()
    {
        return end;
    }

    public int GetStatus()
    {
        return status;
    }

    #endregion

    #region for debug or build
    public void LogData()
    {
    }


    #endregion

    public bool HaveSubnodes()
    {
        return subnodeTaskSets != null;
    }

    public Task GetTaskWithId(int taskId)
    {
        return taskSet.GetTask(taskId);
    }


    /// <summary>
    /// Only the subnode sets get FixActiveness, so a task after a solved one is unlocked there; the
    /// top-level set keeps the flags it was given. A later call without subnodes leaves any earlier
    /// subnode sets in place.
    /// </summary>
    public void SetTasks(List<Task> dataTasks, Dictionary<int, Dictionary<int, Task>> subnodes=null)
    {
        taskSet = new TaskSet(GetId(), dataTasks);
        if (subnodes != null && subnodes.Count > 0)
        {
            subnodeTaskSets = new Dictionary<int, TaskSet>();
            foreach (var subnodesByID in subnodes)
            {
                var t = new TaskSet(subnodesByID.Key, subnodesByID.Value);
                t.FixActiveness();
                subnodeTaskSets.Add(subnodesByID.Key, t);
                
            }
        }
    }

    public Dictionary<int, TaskSet> GetSubnodes()
    {
        if (!HaveSubnodes())
        {
            return null;
        }
        return subnodeTaskSets;
    }

    /// <summary>
    /// Picks the task to open after taskId and marks it active. For other types, or a node task
    /// with no subnodes, this is the top-level successor, or -1 after the last. Take top-level
    /// tasks 10 and 20, with 11 and 12 under node 10 and 21 under node 20. From 11, the current
    /// node is 10 and the top-level successor is 20. Subnode 12 is activated. The result is 20 if
    /// that task is active and unsolved, otherwise 12.
    /// </summary>
    public int GetNextTaskId(int taskId, bool allowSearchInSubnodes = true)
    {
        // Must run first: it sets the node and subnode ids that every later step reads.
        SetCurrents(taskId);

        var nextTaskID = taskSet.GetNextTaskID(_currentNodeTaskID);
        if (type == TYPE_NODE_TASK)
        {
            if (!HaveSubnodes())
            {
                if (nextTaskID != -1)
                {
                    taskSet.GetTask(nextTaskID).active = true;
                }

                return nextTaskID;
            }
            else
            {
                // On the last top-level task the node stands in for its own successor, so from 20
                // above the candidate is 20 itself.
                if (nextTaskID == -1)
                {
                    nextTaskID = _currentNodeTaskID;
                }


                int nextSubnodeId;
                // Entering a node leads to its first subnode, chosen by SetCurrents; from a
                // subnode it leads to the next one, or -1 after the last.
                if (taskId == _currentNodeTaskID)
                {
                    nextSubnodeId = _currentSubnodeID;
                }
                else
                {
                    nextSubnodeId = subnodeTaskSets[_currentNodeTaskID].GetNextTaskID(_currentSubnodeID);
                }

                if (nextSubnodeId != -1)
                {
                    subnodeTaskSets[_currentNodeTaskID].SetActive(nextSubnodeId);
                }


                // Callers passing false get only the top-level candidate, after the subnode unlock
                // above has already happened.
                if (!allowSearchInSubnodes)
                {
                    return nextTaskID;
                }
                if (nextTaskID == -1)
                {
                    return nextSubnodeId;
                }

                // An active top-level candidate is chosen when it is unsolved or no subnode
                // successor exists; a solved or inactive one yields the subnode successor, which
                // may be -1.
                if (taskSet.GetTask(nextTaskID).active)
                {
                    if (nextSubnodeId == -1)
                    {
                        return nextTaskID;
                    }
                    if (!taskSet.GetTask(nextTaskID).GetSolved())
                    {
                        return nextTaskID;
                    }
                    return nextSubnodeId;
                }

                return nextSubnodeId;
            }
            
        }

        return nextTaskID;
    }

    public string GetDataLevel()
    {
        return dataLevel;
    }

    public void SetDataLevel(string data)
    {
        dataLevel = data;
    }


    /// <summary>
    /// Requires taskSet. When subnodes exist, every top-level id needs a non-empty subnode set, or
    /// the lookup throws KeyNotFoundException or First throws InvalidOperationException.
    /// </summary>
    private void SetCurrents(int taskId)
    {
        var task = taskSet.Contains(taskId); //standart task
        if (task)
        {
            _currentNodeTaskID = taskId;
            if (HaveSubnodes())
            {
                _currentSubnodeID = subnodeTaskSets[taskId].GetTaskList().First().GetId(); //set first subnode
            }
        }

        if (!HaveSubnodes())
        {
            return;
        }

        // A subnode id makes the set that contains it the current node; the scan stops at the
        // first match.
        if (!task)
        {
            foreach (var subnodesByID in subnodeTaskSets)
            {
                if (subnodesByID.Value.Contains(taskId))
                {
                    _currentNodeTaskID = subnodesByID.Key;
                    _currentSubnodeID = taskId;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// True for any id missing from the top level, including ids found nowhere.
    /// </summary>
    public bool IsSubnode(int taskId)
    {
        return !taskSet.Contains(taskId);
    }

    public int GetSubnodesCount()
    {
        var count = 0;
        if (!HaveSubnodes())
        {
            return count;
        }
        foreach (var subnodesByID in subnodeTaskSets)
        {
            count += subnodesByID.Value.GetTaskCount();
        }
        return count;
    }

    public List<string> GetRequiredRobots()
    {
        return requireRobots ?? (requireRobots = new List<string>());
    }

    /// <summary>
    /// Returns the live list of that node's subnode set; an id without a set throws
    /// KeyNotFoundException.
    /// </summary>
    public List<Task> GetSubnodes(int nodeTaskId)
    {
        return subnodeTaskSets[nodeTaskId].GetTaskList();
    }

    public Dictionary<int, Task> GetTasks()
    {
        if (taskSet == null)
        {
            return tasks;
        }
        return taskSet.GetTaskDictionary();
    }

    /// <summary>
    /// Checks the top level first, then every subnode set; if an id is in several subnode sets the
    /// last one scanned wins, and null means not found.
    /// </summary>
    public Task GetTaskById(int taskId)
    {
        Task task = null;
        if (taskSet.Contains(taskId))
        {
            return taskSet.GetTask(taskId);

        }
        if (HaveSubnodes())
        {
            foreach (var ss in subnodeTaskSets)
            {
                if (ss.Value.Contains(taskId))
                {
                    task = ss.Value.GetTask(taskId);
                }
            }
        }

        return task;

    }

    /// <summary>
    /// Unlocks every subnode task only once each top-level task has a degree of success of exactly
    /// 1; inside the loop the name taskSet means the loop's key-value pair, not the field.
    /// </summary>
    private void UpdateActivenessOfSubnodes()
    {
        if (taskSet.IsAllPassed())
        {
            foreach (var taskSet in subnodeTaskSets)
            {
                taskSet.Value.ActivateAllTasks();
            }
        }
    }

    /// <summary>
    /// Leaves only taskId active at the top level and locks every subnode task; each top-level id
    /// needs a subnode set when subnodes exist.
    /// </summary>
    private void LockAllLevelsExcept(int taskId)
    {
        taskSet.LockAll(taskId);
        if (HaveSubnodes())
        {
            foreach (var task in taskSet.GetTaskList())
            {
                subnodeTaskSets[task.GetId()].LockAll();
            }
        }
    }

    public bool IsAcceptPartial()
    {
        return isAcceptPartial;
    }

    public string GetSpriteURL()
    {
        return spriteURL;
    }

    public Sprite GetSprite()
    {
        return sprite;
    }

    /// <summary>
    /// Yields the data string's length as text, so "abcd" gives "4".
    /// </summary>
    public string GetHash()
    {
        return GetDataLevel().Length.ToString();
    }
    

    public void SetSprite(Sprite newSprite)
    {
        sprite = newSprite;
    }
}

public class Task
{
    public const int NOT_RATED = 0; // Task had not rated yet
    [fsProperty] private double degreeOfSuccess; //степень завершенности
    /// <summary>
    /// Holds the value replaced by the last increase in SetDegreeOfSuccess; the constructor starts
    /// it equal to degreeOfSuccess.
    /// </summary>
    [fsProperty] private double degreeOfSuccessOld; //степень завершенности
    [fsProperty] private int id; // id задания
    [fsProperty] private readonly string jsonMap; // карта заданной на сервере
    [fsProperty] private string map; // карта локальная
    [fsProperty] private readonly string name; // имя задания
    [fsProperty] private readonly int price;
    [fsProperty] private int rate; // оценка за прохождени
    [fsProperty] private int solved; // решен / не решен
    [fsProperty] private bool isCompress;
    [fsProperty] private Dictionary<int, int> prizes;

    public bool active = true;
    [fsProperty] private string _environment = "Lava";

    /// <summary>
    /// prizes must not be null, since the parser trims it before checking whether it is empty.
    /// </summary>
    public Task(int id, string name, string map, int solved, int price, double degreeOfSuccess = 0, string jsonMap = null,
        int rate = NOT_RATED, bool active = true, string prizes = "", bool isCompress = false)
    {
        this.id = id;
        this.name = name;
        this.solved = solved;
        this.map = map;
        degreeOfSuccessOld = degreeOfSuccess;
        this.degreeOfSuccess = degreeOfSuccess;
        this.jsonMap = jsonMap;
        this.price = price;
        this.rate = rate;
        this.active = active;
        this.prizes = ParseRawTrophies(prizes);
        this.isCompress = isCompress;
    }

    /// <summary>
    /// Reads comma-separated key:value pairs, so "1:50, 2:30" gives keys 1 and 2 with values 50 and
    /// 30; Convert.ToInt32 accepts the space. A repeated key, a missing colon or a non-number
    /// throws.
    /// </summary>
    private Dictionary<int, int> ParseRawTrophies(string rawString)
    {
        Dictionary<int, int> dictPrizes = new Dictionary<int, int>();
        rawString = rawString.Trim();
        if (!string.IsNullOrEmpty(rawString))
        {
            
            string[] listPrizes = rawString.Split(',');
            foreach (var prize in listPrizes)
            {
                string[] data = prize.Split(':');
                dictPrizes.Add(Convert.ToInt32(data[0]),Convert.ToInt32(data[1]));
            }
        }
        return dictPrizes;
    }
    public int Rate
    {
        get { return rate; }
        set { rate = value; }
    }

    public bool IsCompress
    {
        get { return isCompress; }
    }

    public void SetId(int id)
    {
        this.id = id;
    }

    public int GetId()
    {
        return id;
    }

    public string GetName()
    {
        return name;
    }

    public string GetMap()
    {
        return map;
    }

    /// <summary>
    /// Only a stored 1 counts as solved; SetSolved writes 1 or 0.
    /// </summary>
    public bool GetSolved()
    {
        return solved == 1;
    }

    public void SetSolved(bool solved)
    {
        this.solved = !solved ? 0 : 1;
    }

 

    public void SetMap(string map)
    {
        this.map = map;
    }

    public double GetDegreeOfSuccess()
    {
        return degreeOfSuccess;
    }

    public double GetDegreeOfSuccessOld()
    {
        return degreeOfSuccessOld;
    }

    /// <summary>
    /// Ignores any value not above the current one: from 0.5, setting 0.8 makes the old value 0.5
    /// and the current 0.8, while setting 0.3 changes nothing.
    /// </summary>
    public void SetDegreeOfSuccess(double newDegreeOfSuccess)
    {
        if (newDegreeOfSuccess > degreeOfSuccess)
        {
            degreeOfSuccessOld = degreeOfSuccess;
            degreeOfSuccess = newDegreeOfSuccess;
        }
    }

    public string GetJsonMap()
    {
        return jsonMap;
    }

    public bool IsJsonMap()
    {
        return !string.IsNullOrEmpty(jsonMap);
    }

    public int GetPrice()
    {
        return price;
    }

    public Dictionary<int, int> GetPrizes()
    {
        return prizes;
    }
}
