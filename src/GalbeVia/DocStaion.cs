/*
 * Holds, per player key, a list of quant numbers at which that player's active flag flips, and
 * applies them one quant at a time.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GalbeVia
{
    public class DocStaion
    {
        /// <summary>
        /// Keyed by player; each list is consumed from the front by Pop.
        /// </summary>
        public Dictionary<string, List<int>> DictionaryPlayers;

        public DocStaion()
        {
            this.DictionaryPlayers = new Dictionary<string, List<int>>();
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate player key.
        /// </summary>
        public void AddPlayer(string IndPlayer, List<int> masCol)
        {
            this.DictionaryPlayers.Add(IndPlayer, masCol);
        }

        /// <summary>
        /// Only the first entry of each list is checked, so entries fire only in ascending order:
        /// with [3, 7] the player toggles at quant 3, the list becomes [7], and it toggles back at
        /// 7.
        /// </summary>
        public void Pop(int CurrentQuant, ref Dictionary<string, TGameObject> ArrayObject)
        {
            foreach (KeyValuePair<string, List<int>> keyValuePair in this.DictionaryPlayers)
            {
                if (keyValuePair.Value == null || keyValuePair.Value.Count == 0 || keyValuePair.Value[0] != CurrentQuant)
                {
                    continue;
                }
                ArrayObject[keyValuePair.Key].active = !ArrayObject[keyValuePair.Key].active;
                keyValuePair.Value.Remove(keyValuePair.Value[0]);
            }
        }

        /// <summary>
        /// True when every list is empty, including when no players were added.
        /// </summary>
        public bool Empty()
        {
            bool flag = true;
            foreach (KeyValuePair<string, List<int>> dictionaryPlayer in this.DictionaryPlayers)
            {
                if (dictionaryPlayer.Value.Count == 0)
                {
                    continue;
                }
                flag = false;
            }
            return flag;
        }

        public void Push(int IndPlayer)
        {
        }

        public void Clear()
        {
            this.DictionaryPlayers.Clear();
        }
    }
}
