/*
 * Keeps one XML file per Windows user under the all-users application-data folder, recording the
 * program's install path and that user's data, and offers install-wide operations over all such
 * files. GetCommonList loads every user file and remembers where each came from, so Update can
 * rewrite them in place; CheckUser and CheckKeyHash scan them for duplicates. Uninstall support
 * launches the uninstaller in automatic mode, copies it to each recorded user's desktop, and
 * removes the current user's file and the folders once they hold no files.
 */
using System;
using System.Collections.Generic;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Linq;

namespace Utilities
{
    public class CommonClass
    {
        /// <summary>
        /// The current user name fills the parentheses of the pattern that GetCommonList matches
        /// with a wildcard.
        /// </summary>
        public static string FileName => string.Format("VELREVAN-User({0}).xml", System.Environment.UserName);
        public static string FilePath => Path.Combine(ProdDir, FileName);
        /// <summary>
        /// True until the current user's file has been written.
        /// </summary>
        public static bool IsFirst => !File.Exists(FilePath);

        public string ProgramPath { get; set; } = string.Empty;
        public UserClass UserData { get; set; } = new UserClass();
        /// <summary>
        /// Source file of an instance loaded by GetCommonList; being internal, XmlSerializer does
        /// not write it, and Serialize() uses it to save back to that same file instead of the
        /// current user's.
        /// </summary>
        internal string filePath = string.Empty;

        public static string AppDir => System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
        public static string CompDir => Path.Combine(AppDir, SettingClass.CompName);
        public static string ProdDir => Path.Combine(CompDir, SettingClass.ProdName);

        public static string UninstName => "VELREVAN-Uninst.exe";
        public string UninstPath => Path.Combine(ProgramPath, UninstName);

        public CommonClass()
        {
            this.UserData = new UserClass(System.Environment.UserName);
            // ProgramPath is filled only when the running application's product name equals the
            // configured product name; otherwise it stays empty until set.
            if (string.Equals(Application.ProductName, SettingClass.ProdName)) { this.ProgramPath = Application.StartupPath; }
        }
        public CommonClass(string path) : this()
        {
            this.ProgramPath = path;
        }

        public static void Initialize(string path)
        {
            CreateDirectory(CompDir);
            CreateDirectory(ProdDir);
        }

        public static bool CheckDirectory()
        {
            return Directory.Exists(CompDir) && Directory.Exists(ProdDir);
        }

        public static void CreateDirectory(string dir)
        {
            if (!Directory.Exists(dir)) { Directory.CreateDirectory(dir); }

            // Grants Everyone full control, inherited by subfolders only (ContainerInherit without
            // ObjectInherit); it runs on every call, existing folders included.
            var accessRule = new FileSystemAccessRule(new NTAccount("everyone"), FileSystemRights.FullControl, InheritanceFlags.ContainerInherit, PropagationFlags.None, AccessControlType.Allow);
            var security = Directory.GetAccessControl(dir);
            security.SetAccessRule(accessRule);
            Directory.SetAccessControl(dir, security);
        }

        /// <summary>
        /// 共通データリストを取得する
        /// </summary>
        public static List<CommonClass> GetCommonList()
        {
            List<CommonClass> list = new List<CommonClass>();
            string dir = ProdDir;

            // A missing folder gives an empty list rather than an exception.
            if (!Directory.Exists(dir)) { return list; }

            foreach (string file in Directory.GetFiles(dir, "VELREVAN-User(*).xml"))
            {
                try
                {
                    // Files that fail to read or parse are skipped, so the list holds only
                    // readable users.
                    var cc = Deserialize(file);
                    cc.filePath = file;
                    list.Add(cc);
                }
                catch { continue; }
            }
            return list;
        }

        /// <summary>
        /// 現在のユーザーが重複していないか
        /// </summary>
        public static bool CheckUser()
        {
            UserClass current = new UserClass(Environment.UserName);
            var list = GetCommonList();
            foreach (var cc in list)
            {
                // Matching uses UserClass equality, a culture-sensitive comparison of user names;
                // false means the current user already has a file.
                if (cc.UserData.Equals(current)) { return false; }
            }
            return true;
        }

        /// <summary>
        /// キーハッシュが重複していないか
        /// </summary>
        public static bool CheckKeyHash(string hash)
        {
            var list = GetCommonList();
            foreach (var cc in list)
            {
                // Exact match against any entry in any user's KeyHash list; false means the hash
                // is already registered.
                if (cc.UserData.KeyHash.Contains(hash)) { return false; }
            }
            return true;
        }

        /// <summary>
        /// プログラムのパスを現在開いているパスに更新する
        /// </summary>
        public static int Update(string path)
        {
            bool result = true;

            var list = GetCommonList();
            foreach (var cc in list)
            {
                cc.ProgramPath = path;
                // Using &= instead of returning early lets every file be attempted even after one
                // fails; any failure is reported by the exception after the loop.
                result &= cc.Serialize() > 0;
            }
            if (!result) { throw new Exception(); }

            return 1;
        }

        /// <summary>
        /// アンインストールする
        /// </summary>
        public static int StartUninst(string dir)
        {
            using Process process = new Process()
            {
                StartInfo =
                {
                    FileName = Path.Combine(dir, UninstName),
                    Arguments = CipherClass.Encrypt("auto", 7),
                }
            };
            // The argument is the encrypted "auto" string Program.Main compares with its first
            // argument to enable automatic mode; WaitForExit blocks until the uninstaller ends,
            // and the using declaration disposes the process at method exit.
            process.Start();
            process.WaitForExit();

            return 1;
        }

        /// <summary>
        /// デスクトップにアンインストーラーファイルをコピーする
        /// </summary>
        public static List<string> CopyFile()
        {
            List<string> list = new List<string>();

            var users = GetCommonList();
            foreach (var item in users)
            {
                try
                {
                    UserClass user = item.UserData;
                    string src = item.UninstPath;
                    string dest = Path.Combine(user.Desktop, UninstName);
                    // Source is each user's recorded ProgramPath, destination that user's desktop;
                    // an existing copy is overwritten, and any failure, such as an empty path,
                    // only leaves that user out of the returned names.
                    File.Copy(src, dest, true);
                    list.Add(user.UserName);
                }
                catch (Exception) { continue; }
            }
            return list;
        }

        /// <summary>
        /// ファイル・フォルダを削除する
        /// </summary>
        public static int DeleteFile()
        {
            int count = 0;
            // Only the current user's file is removed; other users' files keep the folders below
            // in place.
            if (File.Exists(CommonClass.FilePath)) { File.Delete(CommonClass.FilePath); count++; }

            List<string> dirs = new List<string> { CommonClass.ProdDir, CommonClass.CompDir };

            foreach (var path in dirs)
            {
                if (!Directory.Exists(path)) { continue; }
                // A folder is removed only when no file exists anywhere beneath it; empty
                // subfolders do not block removal because Delete is recursive. Removing the file
                // and both folders returns 3.
                if (Directory.GetFiles(path, "*", SearchOption.AllDirectories).Length > 0) { continue; }

                Directory.Delete(path, true);
                count++;
            }

            return count;
        }

        /// <summary>
        /// シリアライズ
        /// </summary>
        public int Serialize()
        {
            try
            {
                // Instances loaded by GetCommonList write back to their own file; new or
                // current-user instances write to the current user's file.
                string file = !string.IsNullOrEmpty(filePath) ? filePath : FilePath;
                this.Serialize(file);
                return 1;
            }
            catch (Exception)
            {
                // Errors become -1 so callers such as Update can test the result.
                return -1;
            }

        }
        /// <summary>
        /// シリアライズ
        /// </summary>
        public int Serialize(string file)
        {
            // The extra types let XmlSerializer handle the list-typed members; Deserialize uses
            // the same set so both sides agree.
            Type[] type = new Type[] { typeof(List<UserClass>), typeof(List<string>) };
            var serializer = new XmlSerializer(typeof(CommonClass), type);
            using (var sw = new StreamWriter(file, false, new UTF8Encoding(false)))
            {
                serializer.Serialize(sw, this);
                sw.Close();
            }
            return 1;
        }

        /// <summary>
        /// デシリアライズ
        /// </summary>
        public static CommonClass Deserialize()
        {
            try
            {
                return CommonClass.Deserialize(CommonClass.FilePath);
            }
            catch
            {
                // Any failure, including a missing file on first run, yields a fresh instance for
                // the current user.
                return new CommonClass();
            }
        }
        /// <summary>
        /// デシリアライズ
        /// </summary>
        public static CommonClass Deserialize(string file)
        {
            Type[] type = new Type[] { typeof(List<UserClass>), typeof(List<string>) };
            var serializer = new XmlSerializer(typeof(CommonClass), type);
            using (var sr = new StreamReader(file, new UTF8Encoding(false)))
            {
                var obj = serializer.Deserialize(sr) as CommonClass;
                sr.Close();
                // A null result becomes an exception, so callers get an instance or an exception.
                if (obj == null) { throw new Exception(); }
                return obj;
            }
        }
    }
}
