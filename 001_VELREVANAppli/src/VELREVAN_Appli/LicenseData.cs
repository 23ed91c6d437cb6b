/*
 * Holds one user's license state: the trial allowance, the entered keys and their dates, and the
 * hashes of keys already used. SetPlainText and GetPlainText move every read/write instance
 * property through a semicolon-separated "<Name>value</Name>" text by reflection, and SetCryptText
 * and GetCryptText add CipherClass encryption on top of that. Certify decides the license level
 * from a key looked up in a random table, and UpdateCommon copies the result into the common
 * settings file. WriteFile saves a readable summary of the keys and dates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Net;
using System.Net.Sockets;
using System.Data;

#pragma warning disable 1591

namespace VELREVAN_Appli
{
    public class LicenseData
    {
        /// <summary>
        /// Built once from the embedded resource and shared by every instance; Certify uses it both
        /// to validate keys and to derive a second key.
        /// </summary>
        private static Utilities.RandomTable randTable = new Utilities.RandomTable(Properties.Resources.RandomTable);
        /// <summary>
        /// Seven days, added to FirstDate by CreateNew to give the end of the trial.
        /// </summary>
        private static TimeSpan trialSpan { get; } = new TimeSpan(7, 0, 0, 0);
        private static int cryptIndex1    { get; } = 9;

        /// <summary>
        /// Both GetCryptText and SetCryptText pass this same index, which is what lets text written
        /// by one be read back by the other.
        /// </summary>
        private static int cryptIndex2 { get; } = 8;

        public int Query { get; set; }
        public int Report { get; set; }
        /// <summary>
        /// Certify sets 2 for a certified key, 1 for a time-limited key, 0 for a trial, -1 when
        /// there is no valid state, and -2 when the stored key fails; ToString treats any value
        /// above 0 as certified and any value below 0 as unverified.
        /// </summary>
        public int Level { get; set; } = -1;

        public string FirstKey  { get; set; } = string.Empty;
        public string SecondKey { get; set; } = string.Empty;
        /// <summary>
        /// Comma-joined list of the MD5 hashes of the keys already applied; it is parsed by
        /// GetKeyHash and extended by AppendKeyHash.
        /// </summary>
        public string KeyHash   { get; set; } = string.Empty;

        public DateTime FirstDate  { get; set; } = Utilities.SqlClass.MinDate;
        public DateTime ActiveDate { get; set; } = Utilities.SqlClass.MinDate;
        public DateTime TrialDate  { get; set; } = Utilities.SqlClass.MinDate;
        public string ErrorText    { get; set; } = string.Empty;


        public LicenseData()
        {
            this.FirstDate = LicenseData.GetDateTime();
            // DateTime.MinValue is not later than SqlClass.MinDate, so the trial check at the end
            // of Certify fails until CreateNew or SetPlainText sets a real date.
            this.TrialDate = DateTime.MinValue;
        }

        /// <summary>
        /// Returns an empty string on success or the error text; the trial fields are set only
        /// after both integrity checks pass.
        /// </summary>
        public string CreateNew()
        {
            if (!Utilities.CommonClass.CheckDirectory()) {
                this.ErrorText = "共通ファイルに対し不正な操作がありました。";
                return this.ErrorText;
            }
            if (!Utilities.CommonClass.CheckUser()) {
                this.ErrorText = "データベースに対し不正な操作がありました。";
                return this.ErrorText;
            }

            this.Level    = 0;
            this.Query    = 20;
            this.Report   = 10;
            // A FirstDate at 10:00 gives a TrialDate at 10:00 seven days later.
            this.TrialDate = this.FirstDate.Add(trialSpan);
            return string.Empty;
        }

        public override string ToString()
        {
            if (this.Level > 0) {
                return "[認証済]";
            }
            else if (this.Level == 0) {
                return string.Format("[試用版]\r\n" +
                    "クエリ:残り{0:#,0}回 / レポート:残り{1:#,0}回\r\n" + "({2:g} 迄)", this.Query, this.Report, this.TrialDate);
            }
            else {
                return string.Format("[未認証]\r\n{0}", this.ErrorText);
            }

        }

        public void SetCryptText(string cryptText)
        {
            var output = Utilities.CipherClass.Decrypt(cryptText, cryptIndex2);
            this.SetPlainText(output);
        }
        public void SetPlainText(string plainText)
        {
            Type t = this.GetType();
            BindingFlags bf = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (string pair in plainText.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Lazy groups take the first tag name and the shortest inner text; the closing
                // tag's name is not compared with the opening one.
                Match m = Regex.Match(pair, @"\<(?<name>.+?)\>(?<value>.*?)\</.+?\>");
                var name  = m.Groups["name"].Value;
                var value = m.Groups["value"].Value;

                // Non-public properties are matched too, but only string, int and DateTime types
                // are assigned; Convert throws on a value that does not parse.
                var pi = t.GetProperty(name, bf);
                if (pi != null && pi.CanWrite) {
                    if (pi.PropertyType.Equals(typeof(string))) {
                        pi.SetValue(this, value);
                    }
                    if (pi.PropertyType.Equals(typeof(int))) {
                        pi.SetValue(this, Convert.ToInt32(value));
                    }
                    if (pi.PropertyType.Equals(typeof(DateTime))) {
                        pi.SetValue(this, Convert.ToDateTime(value));
                    }
                }
            }
        }
        /// <summary>
        /// Every instance property with both a getter and a setter is written, ErrorText included;
        /// values are formatted with the current culture, and SetPlainText reads them back with
        /// Convert.
        /// </summary>
        public string GetPlainText()
        {
            Type t = this.GetType();
            BindingFlags bf = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var elements = new List<string>();
            foreach (var pi in t.GetProperties(bf))
            {
                if (pi.CanRead && pi.CanWrite) {
                    object value    = pi.GetValue(this);
                    string element = string.Format("<{0}>{1}</{0}>", pi.Name, value);
                    elements.Add(element);
                }
            }
            return string.Join(";", elements.ToArray());
        }
        public string GetCryptText()
        {
            return Utilities.CipherClass.Encrypt(this.GetPlainText(), cryptIndex2);
        }

        /// <summary>
        /// An empty KeyHash gives an empty list, because empty entries are removed.
        /// </summary>
        public List<string> GetKeyHash()
        {
            StringSplitOptions option = StringSplitOptions.RemoveEmptyEntries;
            return new List<string>(this.KeyHash.Split(new[] { ',' }, option));
        }

        public Utilities.UserClass GetUserClass()
        {
            var user = new Utilities.UserClass(Environment.UserName)
            {
                Desktop      = Utilities.SettingClass.Desktop,
                AppData      = Utilities.SettingClass.ProdDir,
                KeyHash      = this.GetKeyHash(),
                FirstDate    = this.FirstDate,
                ActivateDate = this.ActiveDate
            };



            return user;
        }
        /// <summary>
        /// Reads the whole common file, replaces only the user data and writes it back, so any
        /// other content in the file is kept.
        /// </summary>
        public void UpdateCommon()
        {
            Utilities.CommonClass common = Utilities.CommonClass.Deserialize();

            // ユーザー情報を更新
            common.UserData = this.GetUserClass();

            common.Serialize();
        }
        public void WriteFile(string file)
        {
            var lines = new List<string>();
            lines.Add(string.Format("「{0}」 - Version.{1}", Application.ProductName, Application.ProductVersion));
            lines.Add(string.Format("{0}", new string('-', 80)));
            lines.Add(string.Format("User      \t: {0}", Environment.UserName));
            lines.Add(string.Format("FirstDate \t: {0:g}", this.FirstDate));
            lines.Add(string.Format("Activation\t: {0:g}", this.ActiveDate));
            lines.Add(string.Format("FirstKey  \t: {0}", this.FirstKey));
            lines.Add(string.Format("SecondKey \t: {0}", this.SecondKey));
            lines.Add(string.Format("{0}", new string('-', 80)));
            lines.Add(string.Format("{0:g}", DateTime.Now));

            // The file is overwritten, in Shift-JIS encoding.
            var enc = Encoding.GetEncoding("Shift-JIS");
            System.IO.File.WriteAllLines(file, lines.ToArray(), enc);
        }

        /// <summary>
        /// Re-checks the stored SecondKey. Any exception from the overload (an invalid, expired or
        /// used key) becomes level -2. An empty SecondKey falls through to the trial check.
        /// </summary>
        public int Certify()
        {
            try {
                return Certify(this.SecondKey);
            }
            catch {
                return Level = -2;
            }
        }

        public int Certify(string key)
        {
            #region メソッド説明
            //-------------------------------------------------
            // ログイン認証処理をする
            // In  string key      : 認証キー
            // Ret int             : ログイン認証レベル(-2～2)
            //-------------------------------------------------
            #endregion

            var now = GetDateTime();
            // The hash is computed before the empty-key test; it is used only inside the branch
            // below.
            var md5Hash = Utilities.CipherClass.GetMD5Hash(key);

            if (!string.IsNullOrEmpty(key))
            {
                // キー形式に一致しない場合
                Utilities.RandomData data = null;
                try {
                    // Any lookup failure is reported as the same invalid-key exception.
                    data = randTable.GetRandomData(key);
                }
                catch {
                    throw new Exception("このキーは、有効ではありません。");
                }

                // 認証キーの場合
                if (data.Level >= 2)
                {
                    if (string.IsNullOrEmpty(this.SecondKey))
                    {
                        this.ActiveDate = now;
                        this.SecondKey = key;
                    }
                    this.ErrorText = string.Empty;
                    return this.Level = 2;
                }

                // 有効期限を過ぎた場合
                if (data.Level >= 0 && data.ExpireDate < now)
                {
                    throw new Exception("このキーは、有効期限を過ぎています。");
                }

                // キーが使用済みの場合
                if (!Utilities.CommonClass.CheckKeyHash(md5Hash))
                {
                    throw new Exception("このキーは、既に使用されています。");
                }

                // 期間限定版の場合
                if (data.Level == 1)
                {
                    // 認証キーを作成
                    string temp = Utilities.CipherClass.Encrypt("password", 6);
                    this.ActiveDate = now;
                    this.FirstKey = key;
                    this.SecondKey = randTable.GetSecondKey(temp);
                    this.ErrorText = string.Empty;

                    // Hashを追加
                    this.AppendKeyHash(md5Hash);
                    return this.Level = 1;
                }

                // 試用版キーの場合
                if (data.Level == 0)
                {
                    {
                        // 試用期限を延長
                        if (data.TrialDate > this.TrialDate)
                        {
                            this.TrialDate = data.TrialDate;
                        }
                        // クエリ回数を追加
                        if (data.Query > 0)
                        {
                            this.Query += data.Query;
                        }
                        // レポート回数を追加
                        if (data.Report > 0)
                        {
                            this.Report += data.Report;
                        }
                    }
                    // Hashを追加
                    this.AppendKeyHash(md5Hash);
                    return this.Level = 0;
                }

            }

            // Reached with an empty key or a key whose level matches no branch above. The trial
            // survives only while now is before TrialDate and both dates are set past
            // SqlClass.MinDate.
            if (now < this.TrialDate && this.FirstDate > Utilities.SqlClass.MinDate && 
                                        this.TrialDate > Utilities.SqlClass.MinDate)
            {
                // 試用レベルを保持
                return this.Level = 0;
            }

            // 未認証
            return this.Level = -1;
        }

        /// <summary>
        /// Duplicate hashes are not added again; the rebuilt string is returned as well as stored.
        /// </summary>
        public string AppendKeyHash(string hash)
        {
            List<string> hashList = this.GetKeyHash();
            if (!hashList.Contains(hash)) {
                hashList.Add(hash);
            }
            this.KeyHash = string.Join(",", hashList.ToArray());
            return this.KeyHash;
        }

        /// <summary>
        /// Returns the local clock; any failure is rethrown as a connection message.
        /// </summary>
        public static DateTime GetDateTime()
        {
            try {
                DateTime date = DateTime.Now;
                return date;
            }
            catch {
                throw new Exception("NTP時刻を取得できませんでした。\nインターネットの接続を確認して下さい。");
            }
        }
        /// <summary>
        /// Sends a 48-byte request to UDP port 123 and waits in Receive until a reply arrives.
        /// Bytes 40–43 of the reply are read big-endian as whole seconds since 1900 (the NTP
        /// transmit timestamp), split into days, hours, minutes and seconds, added to that base,
        /// and then shifted by nine hours. For example, 90061 seconds is 1 day, 1 hour, 1 minute
        /// and 1 second past the base.
        /// </summary>
        public static DateTime GetNtpDateTime()
        {


            // UDPで通信を行うためのコネクションを作成
            IPEndPoint localEP = new IPEndPoint(IPAddress.Any, 0);
            UdpClient sock = new UdpClient(localEP);

            byte[] sendBuffer = new byte[48];

            //送信データの新規作成
            sendBuffer[0] = 0x0B;

            //送信するサーバの選択
            sock.Send(sendBuffer, sendBuffer.GetLength(0), "ntp.nict.jp", 123);

            //データを受信
            byte[] recvBuffer = sock.Receive(ref localEP);

            //時刻を取得(1900年1月1日からの秒数)
            long rawTimer = (long)(recvBuffer[40] * Math.Pow(2, 24) + recvBuffer[41] * Math.Pow(2, 16) +
                                               recvBuffer[42] * Math.Pow(2, 8) + recvBuffer[43]);

            // 日数を取得
            long day = rawTimer / 60 / 60 / 24;

            // 時間数を取得
            long hour = (rawTimer / 60 / 60) % 24;

            // 分数を取得
            long min = (rawTimer / 60) % 60;

            // 秒数を取得
            long sec = rawTimer % 60;

            DateTime timer = new DateTime(1900, 1, 1);
            timer = timer.AddDays(day);
            timer = timer.AddHours(hour);
            timer = timer.AddMinutes(min);
            timer = timer.AddSeconds(sec);
            timer = timer.AddHours(9);

            return timer;
        }
    }
}
