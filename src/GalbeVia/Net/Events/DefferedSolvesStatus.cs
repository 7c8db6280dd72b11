/*
 * Network event raised when a deferred-solve send finishes. Handling it puts every solve still
 * left in its list back into NetworkManager's SolvesPool, keyed by the solve's control bytes, so
 * that FinishReconnection resends them later.
 */
using System.Collections.Generic;
using NLog;
using GalbeVia.Net.Data;
using GalbeVia.Net.Events;

namespace GalbeVia.Net.Events
{
    public class DefferedSolvesStatus : NetworkEvent
    {
        private static readonly Logger _log = LoggerFactory.GetLogger(typeof(DefferedSolvesStatus).Name);
        private readonly List<DefferedSolve> _solves;

        internal DefferedSolvesStatus(List<DefferedSolve> solves)
        {
            _solves = solves;
        }

        internal DefferedSolvesStatus()
        {
        }

        public override void Handle(ref IBuffer buffer)
        {
            _log.sbDebug("Sending deffered solves has ended. In list left " + _solves.Count + " items");
            if (_solves.Count > 0)
            {
                foreach (DefferedSolve solve in _solves)
                {
                    // Dictionary.Add throws if a solve with an equal control key is already
                    // pooled.
                    NetworkManager.GetInstance().SolvesPool.Add(solve.GetControl(), solve);
                }
            }
        }
    }
}
