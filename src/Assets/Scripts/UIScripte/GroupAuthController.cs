/*
 * Downloads a semicolon-separated member list, builds a tree of town, schools, teachers, groups
 * and members, and lets the user browse it as a list of tiles. Picking a member copies its login
 * and password into the input fields. Start looks up the scene objects and starts LoadCSV, which
 * shows download progress and then calls ReadFromCSV and Fill on the root. Fill replaces the tiles
 * with one per child level plus a back tile, and each tile calls back into Fill or FillAuthFields.
 * OnEnable also redraws from the root, but until the download finishes _town is null and Fill does
 * nothing.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UIScripte
{
    class GroupAuthController : MonoBehaviour
    {
        private InputField AuthLogin;
        private InputField AuthPassword;
        /// <summary>
        /// Address of the CSV file that LoadCSV downloads.
        /// </summary>
        public string url = "https://groups.example/groups.csv";
        private GameObject GroupListPanel;
        /// <summary>
        /// Root of the tree, built by ReadFromCSV and null before that.
        /// </summary>
        private GroupAuthLevel _town;
        private GameObject _loadingPanel;
        private Animation _loadingAnimation;
        private Image _loadingImage;
        private Text header;
        private GameObject mainPanel;

        /// <summary>
        /// Expected layout: child 0, then its child 0, holds three Text children for last name,
        /// first name and patronymic.
        /// </summary>
        public GameObject memberNamePanel;
        private ScrollRect scroll;
        /// <summary>
        /// Cloned once per tile; a GroupAuthLevelController is added to each clone at runtime.
        /// </summary>
        public GameObject tilePrefab;

        // Use this for initialization
        private void Start()
        {
            // The loading panel comes from Resources and is parented here; its child 0 Image shows
            // download progress as fill amount.
            _loadingPanel = Instantiate(Resources.Load<GameObject>("GroupsLoading/LoadingPanel"), transform);
            _loadingAnimation = _loadingPanel.GetComponent<Animation>();
            _loadingImage = _loadingPanel.transform.GetChild(0).GetComponent<Image>();
            // GameObject.Find only returns active objects, so these must be active when Start
            // runs, or the fields stay null.
            mainPanel = GameObject.Find("mainMenu_GroupAuthWindowPanel");
            GroupListPanel = GameObject.Find("mainMenu_GroupAuth_GroupList_panel").gameObject;
            scroll = GameObject.Find("GroupAuth_Window_Scroll").GetComponent<ScrollRect>();
            AuthLogin = GameObject.Find("MainMenu_LoginInputField").GetComponent<InputField>();
            AuthPassword = GameObject.Find("MainMenu_PasswordInputField").GetComponent<InputField>();
            header = GameObject.Find("mainMenu_GroupAuthLabel").GetComponent<Text>();
            StartCoroutine(LoadCSV());
        }

        public void Fill(GroupAuthLevel level)
        {
            // Also covers OnEnable, which Unity calls before Start, while GroupListPanel and _town
            // are still null.
            if (GroupListPanel == null || level == null)
                return;
            DestroyObjects();

            // A "..." tile leads back to the parent; the root has no parent, so it gets no back
            // tile.
            if (level.PrevLevel != null)
                SpawnFolder(level.PrevLevel, "...");

            if (level.NextLevel != null)
            {
                foreach (var item in level.NextLevel)
                    SpawnFolder(item, item.Name);
                // Scrolls to the top and shows the path, e.g. "/groups/SchoolA" for a school under
                // the root.
                scroll.verticalNormalizedPosition = 1f;
                header.text = level.GetPath();
            }
            else
            {
                // ReadFromCSV gives every non-member level a list, even an empty one, so only
                // members reach this branch.
                FillAuthFields(level as Member);
            }
        }

        private void SpawnFolder(GroupAuthLevel level, string title)
        {
            var item = Instantiate(tilePrefab, GroupListPanel.transform);
            item.name = level.Name;
            var controller = item.AddComponent<Assets.Scripts.UIScripte.GroupAuth.GroupAuthLevelController>();
            controller.currentLvel = level;
            controller.stringToShow = title;
            controller.GAC = this;
            // Start on the tile runs only once it is active, so the fields above are set before it
            // reads stringToShow.
            item.SetActive(true);
        }

        public void OnEnable()
        {
            Fill(_town);
        }

        public void FillAuthFields(Member member)
        {
            DestroyObjects();
            AuthLogin.text = member.Login;
            AuthPassword.text = member.Password;
            memberNamePanel.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<Text>().text = member.LastName;
            memberNamePanel.transform.GetChild(0).GetChild(0).GetChild(1).GetComponent<Text>().text = member.FirstName;
            memberNamePanel.transform.GetChild(0).GetChild(0).GetChild(2).GetComponent<Text>().text = member.Patronymic;
            // Hides the main panel once the credentials are filled in.
            mainPanel.SetActive(false);
        }

        /// <summary>
        /// Starts at index 1, so the panel's first child is kept. Destroy takes effect at the end
        /// of the frame, so childCount stays the same during the loop, and SetActive(false) hides
        /// each tile at once.
        /// </summary>
        private void DestroyObjects()
        {
            if (GroupListPanel != null)
                for (var i = 1; i < GroupListPanel.transform.childCount; i++)
                {
                    var child = GroupListPanel.transform.GetChild(i);
                    child.gameObject.SetActive(false);
                    Destroy(child.gameObject);
                }
        }

        private IEnumerator LoadCSV()
        {
            _loadingAnimation.Play("start");
            // Start a download of the given URL
            var www = new WWW(url);

            // Updates the progress image once per frame until the download ends.
            while (!www.isDone)
            {
                _loadingImage.fillAmount = www.progress;
                yield return null;
            }

            // Wait for download to complete

            yield return www;

            // Handle any errors
            if (!string.IsNullOrEmpty(www.error))
                Debug.LogError(www.error);
            else
            {
                // On error the tree is not built and _town keeps its old value.
                ReadFromCSV(www.text);
                Fill(_town);
            }
            // The "end" animation plays whether or not the download failed.
            _loadingAnimation.Play("end");
        }

        public void ReadFromCSV(string csvString)
        {
            var resContainers = new List<GroupAuthContainer>();
            // The pattern tries \n before \r, so "\r\n" splits into two pieces with an empty
            // string between them, e.g. "a\r\nb" gives "a", "", "b", and the empty piece is
            // skipped below.
            var array = Regex.Split(csvString, "\n|\r|\r\n");
            foreach (var s in array)
            {
                // A line made only of nine semicolons is skipped. Every other line must split into
                // at least nine fields, or the indexing below throws.
                if (string.IsNullOrEmpty(s) || s == ";;;;;;;;;")
                    continue;
                var strVal = s.Split(';');
                var container = new GroupAuthContainer(strVal[0], strVal[1], strVal[2], strVal[3], strVal[4], strVal[5],
                    strVal[6], strVal[7], strVal[8]);
                resContainers.Add(container);
            }

            // Replaces any earlier tree, so each call rebuilds it from scratch.
            _town = new Town("groups", null, null);
            var schoolList = new List<GroupAuthLevel>();
            // GroupBy keeps keys in order of first appearance, so schools, teachers and groups are
            // listed in file order.
            var schoolObjList = resContainers.GroupBy(a => a.School);
            foreach (var school in schoolObjList)
            {
                var teacherList = new List<GroupAuthLevel>();
                var teacherObjList = school.GroupBy(a => a.Teacher);
                var schoolCurrent = new School(school.Key, null, _town);
                foreach (var teacher in teacherObjList)
                {
                    var groupList = new List<GroupAuthLevel>();
                    var groupObjList = teacher.GroupBy(a => a.Group);
                    var teacherCurrent = new Teacher(teacher.Key, null, schoolCurrent);
                    foreach (var group in groupObjList)
                    {
                        var memberList = new List<GroupAuthLevel>();
                        var groupCurrent = new Group(group.Key, null, teacherCurrent);
                        foreach (var member in group)
                        {
                            // A row with an empty first name still creates its school, teacher and
                            // group, so a group can end up with no members.
                            if (string.IsNullOrEmpty(member.MemberFirstName))
                                continue;
                            memberList.Add(new Member(member.MemberId, member.MemberLastName, member.MemberFirstName,
                                member.MemberPatronymic,
                                member.MemberLogin, member.MemberPassword, groupCurrent));
                        }

                        groupCurrent.NextLevel = memberList;
                        groupList.Add(groupCurrent);
                    }

                    teacherCurrent.NextLevel = groupList;
                    teacherList.Add(teacherCurrent);
                }

                schoolCurrent.NextLevel = teacherList;
                schoolList.Add(schoolCurrent);
            }

            // The tree is only reachable from _town once this assignment runs.
            _town.NextLevel = schoolList;
        }
    }
}
