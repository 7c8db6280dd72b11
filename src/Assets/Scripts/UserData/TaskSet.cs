/*
 * Keeps an ordered list of tasks plus an id-keyed lookup built from it, and answers order
 * questions such as a task's successor, how many are solved and which are unlocked. The list is
 * serialized. The dictionary is not, so after loading it is null until GetTaskDictionary rebuilds
 * it from the list. Members that read _taskMap directly rely on an earlier GetTaskDictionary call
 * in the same method.
 */
using System.Collections.Generic;
using System.Linq;
using FullSerializer;

namespace Assets.Scripts.UserData
{
    public class TaskSet
    {
        [fsProperty]
        private int _taskCount;
        /// <summary>
        /// Not marked for serialization, so it is null after loading until GetTaskDictionary
        /// rebuilds it from _taskOrder.
        /// </summary>
        private Dictionary<int, Task> _taskMap;
        [fsProperty]
        private List<Task> _taskOrder;
        public int ID;
        

        public TaskSet(int id, List<Task> tasks)
        {
            ID = id;
            SetTasks(tasks);
        }

        public TaskSet(List<Task> tasks)
        {
            SetTasks(tasks);
        }
        public TaskSet(int id, Dictionary<int,Task> tasks)
        {
            ID = id;
            SetTasks(tasks);
        }

       
        /// <summary>
        /// Only ever turns tasks on: each solved task activates the one after it. For solved flags
        /// true, false, true, the second task becomes active, and the last task has no successor to
        /// unlock.
        /// </summary>
        public void FixActiveness()
        {
            var n = _taskOrder.Count;
            for (var i = 0; i < n; i++)
            {
                if (_taskOrder[i].GetSolved())
                {
                    if (i + 1 < n)
                    {
                        _taskOrder[i + 1].active = true;
                    }
                }
            }
        }
        public void Clear()
        {
            GetTaskDictionary().Clear();
            _taskOrder.Clear();
            _taskCount = 0;
        }

        /// <summary>
        /// Keeps the caller's list itself as the order, so later changes to that list show up here;
        /// a duplicate id makes Dictionary.Add throw.
        /// </summary>
        public void SetTasks(List<Task> tasks)
        {
            _taskMap = new Dictionary<int, Task>();
            _taskOrder = tasks;
            _taskCount = tasks.Count;
            foreach (var t in tasks)
            {
                _taskMap.Add(t.GetId(), t);
            }
        }

        /// <summary>
        /// The order follows the dictionary's enumeration of its values, and the same dictionary
        /// object becomes the lookup.
        /// </summary>
        public void SetTasks(Dictionary<int,Task> tasks)
        {
            _taskOrder = tasks.Values.ToList();
            _taskCount = tasks.Count;
            _taskMap = tasks;
        }

        public bool Contains(int taskId)
        {
            return GetTaskDictionary().ContainsKey(taskId);
        }

        public Task GetTask(int id)
        {
            return !GetTaskDictionary().ContainsKey(id) ? null : _taskMap[id];
        }
        public Dictionary<int,Task> GetTaskDictionary()
        {
            if (_taskMap==null)
            {
                SetTasks(_taskOrder);
            }
            return _taskMap;
        }

        public List<Task> GetTaskList()
        {
            return _taskOrder;
        }

        public int GetTaskCount()
        {
            return _taskCount;
        }

        /// <summary>
        /// Counts tasks whose degree of success equals exactly 1.0, not the solved flag;
        /// IsAllPassed uses the same test and is true for an empty list.
        /// </summary>
        public int GetSolvedCount()
        {
            var count = 0;
            foreach (var task in _taskOrder)
            {
                if (task.GetDegreeOfSuccess() == 1)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Returns -1 for an unknown id or for the last task. With order 5, 8, 3, id 8 sits at
        /// index 1 and yields 3, while id 3 at index 2 fails 3 &lt; 3 and yields -1.
        /// </summary>
        public int GetNextTaskID(int taskId)
        {
            if (!GetTaskDictionary().ContainsKey(taskId))
            {
                return -1;
            }

            var nextID = -1;
            var index = GetIndexOf(taskId);

            if (index + 1 < _taskCount)
            {
                return _taskOrder[index + 1].GetId();
            }

            return nextID;
        }

        /// <summary>
        /// Unlike GetNextTaskID, the last task returns itself; an unknown id returns null.
        /// </summary>
        public Task GetNextTask(int taskId)
        {
            if (!GetTaskDictionary().ContainsKey(taskId))
            {
                return null;
            }

            var index = GetIndexOf(taskId);
            if (index  + 1 < _taskCount)
            {
                return _taskOrder[index + 1];
            }

            return _taskMap[taskId];
        }

        /// <summary>
        /// Reads _taskMap directly, so callers must call GetTaskDictionary first; an id absent from
        /// the map throws KeyNotFoundException.
        /// </summary>
        private int GetIndexOf(int taskId)
        {
            return _taskOrder.IndexOf(_taskMap[taskId]);
        }

        public bool SetActive(int taskId, bool activeness = true)
        {
            if (GetTaskDictionary().ContainsKey(taskId))
            {
                _taskMap[taskId].active = activeness;
                return true;
            }

            return false;
        }

        public bool IsLastTask(int taskId)
        {
            return _taskOrder.Last().GetId() == taskId;
        }

        public bool IsAllPassed()
        {
            bool allPassed = true;
            foreach (var task in _taskOrder)
            {
                if (task.GetDegreeOfSuccess() != 1)
                {
                    return false;
                }
            }

            return allPassed;
        }

        public void ActivateAllTasks()
        {
            foreach (var task in _taskOrder)
            {
                task.active = true;
            }
        }

        /// <summary>
        /// The default -1 locks every task; any other value must be an id in this set, and only
        /// that task stays active.
        /// </summary>
        public void LockAll(int except=-1)
        {
            int exceptInd = -1;
            if (except != -1)
            {
                exceptInd = _taskOrder.IndexOf(GetTaskDictionary()[except]);
            }
            for (var i = 0; i < _taskCount; i++)
            {
                _taskOrder[i].active = i == exceptInd;
            }
        }
    }
}
