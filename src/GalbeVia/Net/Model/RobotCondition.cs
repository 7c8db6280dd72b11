/*
 * Pairs a name with a list of integer parts.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GalbeVia.Net.Model {
    public struct RobotCondition {
        public string Name;
        /// <summary>
        /// Copying the struct copies only this list reference, so all copies share one list.
        /// </summary>
        public List<int> Parts; 
    }
}
