/*
 * A clickable list tile that shows its caption and, when clicked, asks the owning
 * GroupAuthController to redraw the list for the level it holds.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UIScripte.GroupAuth
{
    class GroupAuthLevelController : MonoBehaviour, IPointerClickHandler
    {
        public GroupAuthController GAC;
        public GroupAuthLevel currentLvel;
        private Text textfield;
        public string stringToShow;

        public void OnPointerClick(PointerEventData eventData)
        {
            GAC.Fill(currentLvel);
        }

        private void Start()
        {
            // Needs a child named TextField with a Text component, and stringToShow set before
            // activation, as SpawnFolder does.
            textfield = transform.Find("TextField").GetComponent<Text>();
            textfield.text = stringToShow;
        }
    }
}
