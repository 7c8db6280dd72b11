/*
 * Builds one list entry per cached session from LocalCompetitionStorage, newest first, and keeps
 * every entry sized to the panel. Awake instantiates SessionPrefab under this transform for each
 * session and hands the session to its RecoveredSessionElementController. Awake sizes each new
 * entry from whatever the two fields hold at that moment, while SetPanelDimensions stores a new
 * size and pushes it to every existing child that has a LayoutElement.
 */
using System.Linq;
using DefaultNamespace.Source;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UIScripte
{
    public class RecoveredSessionController : MonoBehaviour
    {
        private float _panelHeight;
        private float _panelWidth;

        public GameObject SessionPrefab;

        public void SetPanelDimensions(float width, float height)
        {
            _panelWidth = width;
            _panelHeight = height;
            foreach (Transform child in transform)
            {
                var layoutEl = child.GetComponent<LayoutElement>();
                if (layoutEl == null) continue;
                layoutEl.preferredHeight = height;
                layoutEl.preferredWidth = width;
            }
        }

        private void Awake()
        {
            var dict = LocalCompetitionStorage.GetInstance().Sessions;
            var cachedSession = dict.Values.ToList();
            // Sorted by GetLastUpdate descending, so the most recently updated session is
            // instantiated first and sits at the top.
            var orderedSessions = cachedSession.OrderByDescending(a => a.GetLastUpdate());
            foreach (var session in orderedSessions)
            {
                var obj = Instantiate(SessionPrefab, transform);
                var controller = obj.GetComponent<RecoveredSessionElementController>();
                var layoutEl = obj.GetComponent<LayoutElement>();
                layoutEl.preferredHeight = _panelHeight;
                layoutEl.preferredWidth = _panelWidth;
                controller.SetSession(session);
            }
        }
    }
}
