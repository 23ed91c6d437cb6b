/*
 * Describes one user entry stored in the per-user XML files: name, registered key hashes, folder
 * paths and two dates, with equality and ordering decided by the user name alone.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Utilities
{
    public class UserClass : IComparable
    {
        public string UserName { get; set; } = string.Empty;
        public List<string> KeyHash { get; set; } = new List<string>();
        public string Desktop { get; set; } = string.Empty;
        public string AppData { get; set; } = string.Empty;
        public DateTime FirstDate { get; set; } = SqlClass.MinDate;
        public DateTime ActivateDate { get; set; } = SqlClass.MinDate;

        public UserClass()
        {
            KeyHash = new List<string>();
        }
        public UserClass(string user) : this()
        {
            this.UserName = user;
        }

        public int CompareTo(object obj)
        {
            UserClass target = obj as UserClass;
            if (target == null) { return -1; }
            // string.Compare with no options is culture-sensitive and case-sensitive; any
            // non-UserClass argument returns -1, so Equals is false for it and for null.
            return string.Compare(this.UserName, target.UserName);
        }
        public override bool Equals(object obj)
        {
            return (this.CompareTo(obj) == 0);
        }
        public override int GetHashCode()
        {
            return StringComparer.CurrentCulture.GetHashCode(this.UserName ?? string.Empty);
        }
        public override string ToString()
        {
            // E.g. user name u1 with hashes a and b gives u1(a,b); with no hashes it gives u1().
            return string.Format("{0}({1})", this.UserName, string.Join(",", this.KeyHash));
        }
    }
}
