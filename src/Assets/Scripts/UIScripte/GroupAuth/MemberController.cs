/*
 * A clickable tile for one member that shows the last name, first name and patronymic on three
 * lines. When clicked, it hands the member to GroupAuthController to fill the login fields.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.UIScripte.GroupAuth
{
    class MemberController : MonoBehaviour, IPointerClickHandler
    {
        public GroupAuthController GAC;
        public Member memberInfo;
        private Image bg;
        private Text textField;

        public void OnPointerClick(PointerEventData eventData)
        {
            GAC.FillAuthFields(memberInfo);
        }

        private void Start()
        {
            // memberInfo must be assigned before Start runs, because its names are read here.
            textField = transform.Find("TextField").GetComponent<Text>();
            textField.text = memberInfo.LastName + "\n" + memberInfo.FirstName + "\n" + memberInfo.Patronymic;
        }
    }
}
