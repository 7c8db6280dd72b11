/*
 * Keeps named integer variables in a dictionary keyed by name, along with a player id string.
 * Looking up, removing or adding throws when the name is missing or already present, so callers
 * can check with Contains first. Two text forms are offered: a comma list, and a tilde-prefixed
 * form in the shape of the variable segment that CarriageParser.ParseVariablePart reads.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using Assets.Scripts.Game_States.Game_Play.Model.Memory.Base.Variables;

namespace Assets.Scripts.Game_States.Game_Play.Model.Memory.Base
{
    public class VariableStorage
    {
        /// <summary>
        /// AddVariable uses the variable's own Name as its key, and CreateVariable uses the name it
        /// is given.
        /// </summary>
        private Dictionary<string, IntegerVariable> _storage;
        private string _PlayerId;

        public VariableStorage()
        {
            _storage = new Dictionary<string, IntegerVariable>(10);
        }

        public void Clear()
        {
            _storage.Clear();
        }

        public void ResetAllVariables()
        {
            // Resets each stored variable in place; the set of names stays the same.
            foreach (var pair in _storage)
                pair.Value.Reset();
        }

        public IntegerVariable GetVariable(string name)
        {
            if(!_storage.ContainsKey(name))
            {
                throw new VariableNotInStorageException("Переменная с именем " + name + " отсутствует в хранилище");
            }
            return _storage[name];
        }

        public void SetPlayerId(string id)
        {
            _PlayerId = id; 
        }

        public string GetPlayerId()
        {
            return _PlayerId; 
        }

        public void Remove(string name)
        {
            if (!_storage.ContainsKey(name))
            {
                throw new VariableNotInStorageException("Переменная с именем " + name + " отсутствует в хранилище");
            }
            _storage.Remove(name);
        }

        public void AddVariable(IntegerVariable variable)
        {
            if(_storage.ContainsKey(variable.Name))
            {
                throw new VariableInStorageException("Переменная с именем " + variable.Name + " уже существует");
            }

            _storage.Add(variable.Name, variable);
        }

        public void RemoveVariable(string name)
        {
            if(!_storage.ContainsKey(name))
            {
                throw new VariableNotInStorageException("Переменная с именем " + name + " отсутствует в хранилище");
            }
            _storage.Remove(name);
        }

        public IntegerVariable CreateVariable(string name, int initialValue)
        {
            if(_storage.ContainsKey(name))
            {
                throw new VariableInStorageException("Переменная с именем " + name + " уже существует!");
            }

            var newVariable = new IntegerVariable(name, initialValue);
            _storage.Add(name, newVariable);
            return newVariable;
        }

        /// <summary>
        /// Removal runs first. A missing oldName throws before anything changes, but if name is
        /// already taken, the old variable is already removed when CreateVariable throws. Passing
        /// the same name for both replaces the variable with a new object holding value.
        /// </summary>
        public void UpdateVariable(string oldName, string name, int value)
        {
            RemoveVariable(oldName);
            CreateVariable(name, value);
        }

        public bool Contains(string name)
        {
            return _storage.ContainsKey(name);
        }

        /// <summary>
        /// Writes each pair as name=value followed by a comma, so a=3 and b=5 give a=3,b=5, with a
        /// trailing comma. An empty storage gives an empty string.
        /// </summary>
        public string GetString()
        {
            var _var = new StringBuilder();
            foreach (var pair in _storage)
            {
                _var.Append(pair.Key);
                _var.Append("=");
                _var.Append(pair.Value.Value);
                _var.Append(",");
            }

            return _var.ToString();
        }

        /// <summary>
        /// ToList builds a new list on each call, so adding to or removing from that list leaves
        /// the storage unchanged.
        /// </summary>
        public List<IntegerVariable> GetValuesList()
        {
            return _storage.Values.ToList();
        }

        public List<string> GetNamesList()
        {
            return _storage.Keys.ToList();
        }

        /// <summary>
        /// Gives ~name=value for each variable with nothing at the end, for example ~a=3~b=5, the
        /// form ParseVariablePart splits on '~'. An empty storage gives an empty string.
        /// </summary>
        public string GetCarriageString()
        {
            string _str = string.Empty;
            foreach(var pair in _storage)
            {
                _str += "~" + pair.Key + "=" + pair.Value.Value;
            }
            return _str;
        }

        /// <summary>
        /// Returns the live dictionary rather than a copy, so changes made through it skip the
        /// missing-name and duplicate checks above.
        /// </summary>
        public Dictionary<string, IntegerVariable> GetDictionary()
        {
            return _storage;
        }
    }
}
