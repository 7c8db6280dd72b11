/*
 * Holds one parsed CSV row as plain strings, one per column. ReadFromCSV in GroupAuthController
 * fills these and groups them by School, Teacher and Group to build the level tree.
 */
namespace Assets.Scripts.UIScripte
{
    public class GroupAuthContainer
    {
        public string School;
        public string Teacher;
        public string Group;
        public string MemberFirstName;
        public string MemberId;
        public string MemberLastName;
        public string MemberLogin;
        public string MemberPassword;
        public string MemberPatronymic;

        /// <summary>
        /// Leaves every field null.
        /// </summary>
        public GroupAuthContainer()
        {
        }

        /// <summary>
        /// Parameters follow the CSV column order (school, teacher, group, id, first name,
        /// patronymic, last name, login, password), which differs from the field order above, so
        /// callers must pass columns in this order.
        /// </summary>
        public GroupAuthContainer(string school, string teacher, string group, string memberId, string memberFirstName, string memberPatronymic, string memberLastName, string memberLogin, string memberPassword)
        {
            School = school;
            Teacher = teacher;
            Group = group;
            MemberFirstName = memberFirstName;
            MemberId = memberId;
            MemberLastName = memberLastName;
            MemberLogin = memberLogin;
            MemberPassword = memberPassword;
            MemberPatronymic = memberPatronymic;
        }
    }
}
