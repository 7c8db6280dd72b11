/*
 * Nodes of the five-level browsing tree: town, school, teacher, group and member. Each node links
 * down to its children through NextLevel and up to its parent through PrevLevel. GetPath builds a
 * slash-separated path from the root and caches it.
 */
using System.Collections.Generic;

namespace Assets.Scripts.UIScripte
{
    public abstract class GroupAuthLevel
    {
        public string Name;
        /// <summary>
        /// Null marks a leaf (a Member); the other levels built by ReadFromCSV always get a list,
        /// even an empty one.
        /// </summary>
        public List<GroupAuthLevel> NextLevel;
        /// <summary>
        /// Null only for the root town.
        /// </summary>
        public GroupAuthLevel PrevLevel;
        List<string> _pathStack;
        string _path;

        public GroupAuthLevel(string name, List<GroupAuthLevel> list, GroupAuthLevel prevLevel)
        {
            Name = name;
            NextLevel = list;
            PrevLevel = prevLevel;
        }

        /// <summary>
        /// Recursively prefixes the parent's path, e.g. root "groups" gives "/groups" and school
        /// "A" under it gives "/groups/A". The first result is cached in _path, so a later change
        /// to Name or PrevLevel is not reflected.
        /// </summary>
        public string GetPath()
        {
            if (!string.IsNullOrEmpty(_path))
                return _path;

            if (PrevLevel != null)
            {
                // The list only ever holds this one entry, built from the parent's path on the
                // first call.
                if (_pathStack == null)
                {
                    _pathStack = new List<string>();
                    _pathStack.Add(PrevLevel.GetPath() + "/" + Name);
                }

                foreach (var s in _pathStack)
                {
                    _path += s;
                }
            }
            else
            {
                _path = "/" + Name;
            }
            return _path;
        }
    }

    public class Town : GroupAuthLevel
    {
        public Town(string name, List<GroupAuthLevel> list, GroupAuthLevel prevLevel) : base(name, list, prevLevel)
        {
        }
    }

    public class School : GroupAuthLevel
    {
        public School(string name, List<GroupAuthLevel> list, GroupAuthLevel prevLevel) : base(name, list, prevLevel)
        {
        }
    }

    public class Teacher : GroupAuthLevel
    {
        public Teacher(string name, List<GroupAuthLevel> list, GroupAuthLevel prevLevel) : base(name, list, prevLevel)
        {
        }
    }

    [System.Serializable]
    public class Group : GroupAuthLevel
    {
        public Group(string name, List<GroupAuthLevel> list, GroupAuthLevel prevLevel) : base(name, list, prevLevel)
        {
        }
    }

    [System.Serializable]
    public class Member : GroupAuthLevel
    {
        public string FirstName;
        public string Id;
        public string LastName;
        public string Login;
        public string Password;
        public string Patronymic;

        /// <summary>
        /// The base gets the first name, but Name is then replaced by the full name "Last First
        /// Patronymic", which is used as the tile caption and in paths.
        /// </summary>
        public Member(string id, string lastName, string firstName, string patronimus, string login, string password, GroupAuthLevel group) : base(firstName, null, group)
        {
            Id = id;
            FirstName = firstName;
            Patronymic = patronimus;
            LastName = lastName;
            Login = login;
            Password = password;
            Name = LastName + " " + FirstName + " " + Patronymic;
        }
    }
}
