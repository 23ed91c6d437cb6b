/*
 * Holds a user's login ID, password, six cookie strings and last login time, and saves them as one
 * line of comma-separated "name:value" pairs. GetTextValue writes LoginDate and ID as plain text
 * and passes the password and each cookie through CipherClass.Encrypt. SetTextValue reads the
 * pairs back by position in the same order and decrypts those fields. CheckCookies decides whether
 * saved cookies can be reused for a password. Equality and hashing use only the ID, ignoring case,
 * while CompareTo orders by LoginDate and then ID.
 */
using System;

namespace Utilities
{
    public class UserInfo : IComparable
    {
        /// <summary>
        /// Seventy days: how long CheckCookies accepts cookies after LoginDate.
        /// </summary>
        private static TimeSpan span = new TimeSpan(70, 0, 0, 0);
        public string ID;
        public string Pass;
        public string B;
        public string F;
        public string Y;
        public string T;
        public string SSL;
        public string _n;
        /// <summary>
        /// Used only by Equals; GetHashCode uses CurrentCultureIgnoreCase whatever this field
        /// holds.
        /// </summary>
        public StringComparison IgnoreCase = StringComparison.CurrentCultureIgnoreCase;
        /// <summary>
        /// A new instance is far more than 70 days old, so its first CheckCookies call fails and
        /// clears the cookies.
        /// </summary>
        public DateTime LoginDate = SqlClass.MinDate;

        /// <summary>
        /// Both values are trimmed; a null id or pass throws here.
        /// </summary>
        public UserInfo(string id, string pass)
        {
            ID = id.Trim();
            Pass = pass.Trim();
            B = F = Y = T = SSL = _n = string.Empty;
        }

        /// <summary>
        /// "ID:abc" gives "abc", and a part with no colon, such as "abc", gives an empty string.
        /// </summary>
        private string GetStringValue(string line)
        {
            // Everything after the first colon is the value, so a time such as 21:30:00 stays whole.
            string[] parts = line.Split(new[] { ':' }, 2);
            if (parts.Length <= 1) return string.Empty;
            return parts[1].Trim();
        }

        public bool ClearCookies()
        {
            B = F = Y = T = SSL = _n = string.Empty;
            return true;
        }

        /// <summary>
        /// The password test is ordinal and case-sensitive. On failure the cookies are cleared and
        /// the new password is kept. LoginDate is not changed here.
        /// </summary>
        public bool CheckCookies(string pass)
        {
            // 同じユーザーID、パスワードで70日以内ならクッキーを使う
            if (!string.Equals(Pass, pass) || ((DateTime.Now - LoginDate) > span))
            {
                B = F = Y = T = SSL = _n = string.Empty;
                Pass = pass;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fields are matched by position, not by the name before the colon; missing trailing parts
        /// leave current values as they are. If the date doesn't parse, TryParse sets LoginDate to
        /// DateTime.MinValue, not SqlClass.MinDate.
        /// </summary>
        public void SetTextValue(string text)
        {
            string[] parts = text.Split(',');
            // LoginDate
            if (parts.Length > 0)
            { DateTime.TryParse(GetStringValue(parts[0]), out LoginDate); }
            // ID is stored unencrypted, matching GetTextValue.
            if (parts.Length > 1) ID = GetStringValue(parts[1]);
            if (parts.Length > 2) Pass = CipherClass.Decrypt(GetStringValue(parts[2]));
            if (parts.Length > 3) B = CipherClass.Decrypt(GetStringValue(parts[3]));
            if (parts.Length > 4) F = CipherClass.Decrypt(GetStringValue(parts[4]));
            if (parts.Length > 5) Y = CipherClass.Decrypt(GetStringValue(parts[5]));
            if (parts.Length > 6) T = CipherClass.Decrypt(GetStringValue(parts[6]));
            if (parts.Length > 7) SSL = CipherClass.Decrypt(GetStringValue(parts[7]));
            if (parts.Length > 8) _n = CipherClass.Decrypt(GetStringValue(parts[8]));
        }

        public string GetTextValue()
        {
            // The date keeps its HH:mm:ss colons; GetStringValue splits only at the first colon,
            // so the time stays whole when read back.
            return string.Format("Login:{0:yyyy-MM-dd HH:mm:ss},ID:{1},Password:{2},B:{3},F:{4},Y:{5},T:{6},SSL:{7},_n:{8}",
                LoginDate, ID,
                CipherClass.Encrypt(Pass),
                CipherClass.Encrypt(B),
                CipherClass.Encrypt(F),
                CipherClass.Encrypt(Y),
                CipherClass.Encrypt(T),
                CipherClass.Encrypt(SSL),
                CipherClass.Encrypt(_n)
                );
        }

        /// <summary>
        /// A non-UserInfo gives -1. The culture-sensitive, case-sensitive ID compare means two
        /// objects Equals treats as equal can still order apart.
        /// </summary>
        public int CompareTo(object obj)
        {
            UserInfo obj2 = obj as UserInfo;
            if (obj2==null) return -1;
            int val = DateTime.Compare(LoginDate, obj2.LoginDate);
            if (val != 0) return val;

            val = string.Compare(ID, obj2.ID);
            return val;
        }

        /// <summary>
        /// Only the exact UserInfo type is compared by ID. Anything else, including a subclass or a
        /// plain string, is compared through its ToString.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (obj.GetType().Equals(typeof(UserInfo)))
                return string.Equals(ID, ((UserInfo)obj).ID, IgnoreCase);
            // 他に比較するものがないので該当はIDのみ
            return string.Equals(ID, obj.ToString(), IgnoreCase);
        }

        public override int GetHashCode()
        {
            // Equals compares IDs without case, so the hash does too.
            return StringComparer.CurrentCultureIgnoreCase.GetHashCode(ID ?? string.Empty);
        }

        public override string ToString()
        {
            return string.Format("{0}", ID);
        }

    }
}
