/*
 * Holds the application's saved settings and the fixed folder layout under the user's local
 * application data, and round-trips the settings through an XML file with XmlSerializer. The
 * static path properties are recomputed on every access and are never saved. The instance fields,
 * together with the nested SplashClass, DatabaseClass and column list, make up the saved document.
 * CheckVersion and CheckFile change only the in-memory object, so Serialize must follow for their
 * changes to persist. Update rewrites every listed user's file with a new program folder, and
 * DeleteFile removes the product folder and, if it is then empty, the company folder.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

namespace Utilities
{
    /// <summary>
    /// Serialized as the root element. XmlSerializer writes only public read/write fields and
    /// properties, so the static paths, the read-only Database pass-throughs and the internal
    /// filePath never reach the file.
    /// </summary>
    public class SettingClass
    {
        /// <summary>
        /// Marked XmlIgnore so they are never saved. Only CheckVersion sets them, and nothing here
        /// clears them again.
        /// </summary>
        [XmlIgnore] public bool IsUpgrade = false;
        [XmlIgnore] public bool IsDowngrade = false;

        #region Path

        public static string ProgramFiles86 => Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);
        /// <summary>
        /// Built from the drive root of the 32-bit Program Files folder. For example, C:\Program
        /// Files (x86) gives C:\Program Files, so this names the 64-bit folder even in a 32-bit
        /// process.
        /// </summary>
        public static string ProgramFiles => Path.Combine(Path.GetPathRoot(ProgramFiles86), "Program Files");
        /// <summary>
        /// Fixed default location of the LocalDB utility. DatabaseClass uses it on a first run, and
        /// CheckFile shows it in its prompt.
        /// </summary>
        public static string _SqlLocalDB => Path.Combine(ProgramFiles, @"Microsoft SQL Server\140\Tools\Binn\SqlLocalDB.exe");

        /// <summary>
        /// Every path hangs off ProdDir, which is a company folder and then a product folder under
        /// local application data. The settings file sits directly in it, beside the Data, Report,
        /// Backup and LocalDB folders.
        /// </summary>
        public static string FilePath => Path.Combine(ProdDir, FileName);
        public static string FileName => "Settings.xml";
        /// <summary>
        /// True while the settings file is absent. It is checked on every access, so it turns false
        /// as soon as Serialize has written the file.
        /// </summary>
        public static bool IsFirst => !File.Exists(FilePath);

        public static string Desktop => Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

        /// <summary>
        /// 会社
        /// </summary>
        public static string CompName => "fenroria";
        /// <summary>
        /// アプリケーション名
        /// </summary>
        public static string ProdName => "ヤフオク!落札相場レポートアプリ";
        /// <summary>
        /// ベース
        /// </summary>
        public static string AppDir => Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        /// <summary>
        /// 会社
        /// </summary>
        public static string CompDir => Path.Combine(AppDir, CompName);
        /// <summary>
        /// アプリケーション
        /// </summary>
        public static string ProdDir => Path.Combine(CompDir, ProdName);
        /// <summary>
        /// データ
        /// </summary>
        public static string DataDir => Path.Combine(ProdDir, "Data");
        /// <summary>
        /// レポート
        /// </summary>
        public static string ReportDir => Path.Combine(ProdDir, "Report");
        /// <summary>
        /// バックアップ
        /// </summary>
        public static string BackupDir => Path.Combine(ProdDir, "Backup");

        #endregion

        #region Database

        /// <summary>
        /// SQL Server Express LocalDB
        /// </summary>
        public string SqlLocalDB => Database.SqlLocalDB;
        /// <summary>
        /// インスタンス名
        /// </summary>
        public string Instance => Database.Instance;
        /// <summary>
        /// データベース名
        /// </summary>
        public string Catalog => Database.Catalog;

        /// <summary>
        /// 接続文字列(master)
        /// </summary>
        public string MasterConn => Database.GetConnMaster();
        /// <summary>
        /// 接続文字列
        /// </summary>
        public string LocalConn => Database.GetConnLocal();
        /// <summary>
        /// データベースのフォルダ
        /// </summary>
        public string DirDB => Path.Combine(ProdDir, "LocalDB");
        /// <summary>
        /// データベースファイルのフルパス(mdf)
        /// </summary>
        public string PathData => Path.Combine(DirDB, FileData);
        /// <summary>
        /// データベースファイルのフルパス(ldf)
        /// </summary>
        public string PathLog => Path.Combine(DirDB, FileLog);
        /// <summary>
        /// データベースファイル名(mdf)
        /// </summary>
        public string FileData => Path.ChangeExtension(Catalog, ".mdf");
        /// <summary>
        /// データベースファイル名(ldf)
        /// </summary>
        public string FileLog => Path.ChangeExtension(Catalog, ".ldf");

        #endregion

        #region Variant

        /// <summary>
        /// プログラムのフォルダ
        /// </summary>
        public string ProgramPath = string.Empty;
        /// <summary>
        /// バージョン
        /// </summary>
        public string Version = string.Empty;
        /// <summary>
        /// 通知の表示
        /// </summary>
        public bool ShowNotify = true;
        /// <summary>
        /// ビープ音
        /// </summary>
        public bool SoundBeep = true;

        /// <summary>
        /// Saved as nested elements. Their types are also passed as extra types to both
        /// XmlSerializer constructions below, so the two lists must stay in step with these fields.
        /// </summary>
        public SplashClass Splash = new SplashClass();
        /// <summary>
        /// The Instance, Catalog and connection-string properties above only read through to this
        /// object. For example, a Catalog of Sales yields Sales.mdf and Sales.ldf in the LocalDB
        /// folder.
        /// </summary>
        public DatabaseClass Database = new DatabaseClass();
        public List<ColumnClass> ColumnList = new List<ColumnClass>();

        /// <summary>
        /// Target file for the parameterless Serialize, where empty means the default FilePath.
        /// Update sets it to write another user's file. Because it is internal, it is never saved.
        /// </summary>
        internal string filePath = string.Empty;

        /// <summary>
        /// Callback through which CheckFile shows its messages to the user.
        /// </summary>
        public delegate void VoidDelegate(string msg);

        #endregion

        #region Function

        public SettingClass()
        {
            // Filled from the startup folder only when the running executable's product name
            // equals ProdName. Otherwise it stays empty until a deserialized value or Update
            // supplies one.
            if (string.Equals(Application.ProductName, ProdName)) ProgramPath = Application.StartupPath;
        }

        /// <summary>
        /// バージョンの確認
        /// </summary>
        public void CheckVersion()
        {
            // Positive when the running version is newer than the saved one. On a first run
            // Version is empty and fails the pattern, so it ranks lower: diff is 1 and IsUpgrade
            // is set.
            var diff = CheckVersion(Application.ProductVersion, Version);
            if (diff > 0) IsUpgrade = true;
            if (diff < 0) IsDowngrade = true;
            // Any version change turns notifications back on, even if the user had switched them
            // off.
            if (diff != 0) ShowNotify = true;
            // Stores the running version in memory only. Serialize must be called afterwards, or
            // the same upgrade is reported again at the next start.
            Version = Application.ProductVersion;
        }

        /// <summary>
        /// バージョンの比較
        /// </summary>
        public static int CheckVersion(string ver1, string ver2)
        {
            // Only four dot-separated numeric parts match, such as 1.2.3.4. A three-part version,
            // or one with a suffix, counts as unparseable.
            var regex = new Regex(@"^(\d+)\.(\d+)\.(\d+)\.(\d+)$");
            var match1 = regex.Match(ver1);
            var match2 = regex.Match(ver2);

            // Unparseable strings rank below any valid version and equal to each other.
            if (!match1.Success && !match2.Success) return 0;
            if (!match1.Success) return -1;
            if (!match2.Success) return 1;

            for (int i = 0; i < 4; i++)
            {
                // A part too large for int fails TryParse and compares as 0.
                int.TryParse(match1.Groups[i + 1].Value, out var num1);
                int.TryParse(match2.Groups[i + 1].Value, out var num2);
                var cmp = num1.CompareTo(num2);
                if (cmp != 0) return cmp;
            }
            return 0;
        }

        /// <summary>
        /// SqlLocalDBユーティリティの確認
        /// </summary>
        public int CheckFile(VoidDelegate del, bool reboot)
        {
            using var dlg = new OpenFileDialog();
            var path = Database.SqlLocalDB;
            // Returns 1 without showing any dialog when the configured utility path already
            // exists.
            if (File.Exists(path)) return 1;

            var msg = "SqlLocalDB ユーティリティ(SqlLocalDB.exe)のパスを指定して下さい。\u3000\u3000";
            // del must be non-null from here on. It first receives the request together with the
            // default location.
            del.Invoke($"{msg}\n\nデフォルトは、「{_SqlLocalDB}」です。");

            dlg.Title = msg;
            dlg.InitialDirectory = ProgramFiles;
            dlg.FileName = "SqlLocalDB.exe";
            dlg.Filter = "EXE(*.exe)|*.exe|All(*.*)|*.*";
            dlg.FilterIndex = 1;
            // CheckFileExists makes the dialog refuse a path that does not exist, so an accepted
            // name always points to an existing file.
            dlg.CheckFileExists = true;

            // Cancel returns -1 and leaves the stored path unchanged.
            if (dlg.ShowDialog() != DialogResult.OK) return -1;

            path = dlg.FileName;
            // Only the in-memory setting changes here, so the caller must Serialize to keep it.
            // reboot adds a restart request, and the return value 0 reports that a new path was
            // chosen.
            Database.SqlLocalDB = path;
            if (reboot) del.Invoke("本アプリを再起動して下さい。\u3000\u3000\u3000\u3000");
            return 0;
        }

        /// <summary>
        /// フォルダの削除
        /// </summary>
        public static int DeleteFile()
        {
            var count = 0;
            if (Directory.Exists(ProdDir))
            {
                // Deletes the product folder recursively, taking the settings file and the Data,
                // Report, Backup and LocalDB folders with it, and counts it as 1.
                Directory.Delete(ProdDir, true);
                count++;
            }
            if (Directory.Exists(CompDir))
            {
                var dirs = Directory.GetDirectories(CompDir);
                var files = Directory.GetFiles(CompDir, "*", SearchOption.AllDirectories);
                // The company folder is removed only when nothing at all is left in it, so
                // anything else stored there survives. count therefore ends at 0, 1 or 2.
                if (dirs.Length == 0 && files.Length == 0)
                {
                    Directory.Delete(CompDir, true);
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// 全ユーザーの設定を更新
        /// </summary>
        public static int Update(string path)
        {
            var result = true;
            // Walks every entry of CommonClass.GetCommonList, skipping those without UserData. It
            // rewrites the settings file found in each entry's UserData.AppData folder.
            foreach (var common in CommonClass.GetCommonList())
            {
                if (common.UserData == null) continue;
                var file = Path.Combine(common.UserData.AppData, FileName);
                // A file that cannot be read throws here and ends the loop, because this overload
                // has no fallback to defaults.
                var setting = Deserialize(file);
                // Setting filePath makes Serialize write back to this user's file instead of the
                // current user's FilePath.
                setting.filePath = file;
                setting.ProgramPath = path;
                // Serialize returns -1 on failure. The non-short-circuit &= keeps processing the
                // remaining users after a failed write.
                result &= setting.Serialize() > 0;
            }
            // Any failed write surfaces as an exception once the loop has finished. Otherwise the
            // result is always 1.
            if (!result) throw new NullReferenceException();
            return 1;
        }

        #endregion

        #region Serialize

        public int Serialize()
        {
            try
            {
                // Returns 1 on success and -1 for any exception, such as a locked file.
                // StreamWriter does not create missing folders, so ProdDir must already exist.
                var file = !string.IsNullOrEmpty(filePath) ? filePath : FilePath;
                Serialize(file);
                return 1;
            }
            catch (Exception)
            {
                return -1;
            }
        }

        public int Serialize(string file)
        {
            var types = new Type[] { typeof(SplashClass), typeof(DatabaseClass), typeof(ColumnClass) };
            var serializer = new XmlSerializer(typeof(SettingClass), types);
            // With append set to false the whole file is replaced, and it is written as UTF-8
            // without a byte order mark. Exceptions propagate to the caller.
            using (var sw = new StreamWriter(file, false, new UTF8Encoding(false)))
            {
                serializer.Serialize(sw, this);
                sw.Close();
            }
            return 1;
        }

        public static SettingClass Deserialize()
        {
            try
            {
                return Deserialize(FilePath);
            }
            catch
            {
                // A missing, unreadable or malformed file gives a fresh default object instead of
                // an exception. On a first run, that object's DatabaseClass already holds the full
                // default utility path.
                return new SettingClass();
            }
        }

        public static SettingClass Deserialize(string file)
        {
            var types = new Type[] { typeof(SplashClass), typeof(DatabaseClass), typeof(ColumnClass) };
            var serializer = new XmlSerializer(typeof(SettingClass), types);
            // Reads with the same BOM-less UTF-8 and the same extra types that Serialize uses.
            using (var sr = new StreamReader(file, new UTF8Encoding(false)))
            {
                // DTDs are rejected and no external resources are resolved, so a document that
                // declares a DTD fails to load.
                var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                SettingClass setting;
                using (var reader = XmlReader.Create(sr, readerSettings))
                {
                    setting = serializer.Deserialize(reader) as SettingClass;
                }
                sr.Close();
                // A null result is turned into an exception, which the parameterless overload then
                // maps to defaults.
                if (setting == null) throw new NullReferenceException();
                return setting;
            }
        }

        #endregion

        #region Class

        /// <summary>
        /// Splash-screen options: whether the splash shows only on first start, plus fade-in and
        /// fade-out values that default to 0.02 and 0.03.
        /// </summary>
        public class SplashClass
        {
            /// <summary>
            /// 初回のみ表示
            /// </summary>
            public bool FirstOnly { get; set; }

            /// <summary>
            /// フェードイン (デフォルト:0.02)
            /// </summary>
            public float FadeIn { get; set; } = 0.02F;
            /// <summary>
            /// フェードアウト (デフォルト:0.03)
            /// </summary>
            public float FadeOut { get; set; } = 0.03F;

            /// <summary>
            /// XmlSerializer needs this public parameterless constructor to create instances while
            /// reading.
            /// </summary>
            public SplashClass()
            {
            }
        }

        public class DatabaseClass
        {
            /// <summary>
            /// SqlLocalDBユーティリティ(SqlLocalDB.exe)
            /// </summary>
            public string SqlLocalDB { get; set; } = "SqlLocalDB.exe";

            /// <summary>
            /// Instance of SQL Server LocalDB
            /// デフォルト:VELREVAN-LocalDB
            /// </summary>
            public string Instance { get; set; } = "VELREVAN-LocalDB";

            /// <summary>
            /// Catalog
            /// デフォルト:MarketPriceDB
            /// </summary>
            public string Catalog { get; set; } = "MarketPriceDB";

            /// <summary>
            /// Integrated Security
            /// デフォルト:True
            /// </summary>
            public bool IntegratedSecurity { get; set; } = true;

            /// <summary>
            /// Connect Timeout
            /// デフォルト:30(sec)
            /// </summary>
            public int ConnectTimeout { get; set; } = 30;

            /// <summary>
            /// Sql Timeout
            /// デフォルト:5(sec)
            /// </summary>
            public int SqlTimeout { get; set; } = 5;

            /// <summary>
            /// Encrypt
            /// デフォルト:False
            /// </summary>
            public bool Encrypt { get; set; } = false;

            /// <summary>
            /// TrustServerCertificate
            /// デフォルト:False
            /// </summary>
            public bool TrustServerCertificate { get; set; } = false;

            /// <summary>
            /// ApplicationIntent
            /// デフォルト:ReadWrite
            /// </summary>
            public string ApplicationIntent { get; set; } = "ReadWrite";

            /// <summary>
            /// MultiSubnetFailover
            /// デフォルト:False
            /// </summary>
            public bool MultiSubnetFailover { get; set; } = false;

            public DatabaseClass()
            {
                // On a first run the utility path defaults to the full Program Files location.
                // Otherwise the bare file name is a placeholder, because XmlSerializer sets the
                // saved value after construction.
                if (SettingClass.IsFirst) SqlLocalDB = _SqlLocalDB;
            }

            /// <summary>
            /// 接続文字列(master)
            /// </summary>
            public string GetConnMaster()
            {
                // SQLサーバー (SQL Server LocalDB)
                return $@"Server=(localdb)\{Instance};Integrated Security=True;Connect Timeout={ConnectTimeout};Database=master;";
            }

            /// <summary>
            /// 接続文字列
            /// </summary>
            public string GetConnLocal()
            {
                // The master string keeps only Instance and ConnectTimeout and fixes Integrated
                // Security and the master database, but this one uses every option. Bools
                // interpolate as True or False, so Instance X and Catalog Y give Data
                // Source=(localdb)\X;Initial Catalog=Y;Integrated Security=True;...
                return $"Data Source=(localdb)\\{Instance};Initial Catalog={Catalog};Integrated Security={IntegratedSecurity};Connect Timeout={ConnectTimeout};Encrypt={Encrypt};TrustServerCertificate={TrustServerCertificate};ApplicationIntent={ApplicationIntent};MultiSubnetFailover={MultiSubnetFailover}";
            }
        }

        #endregion
    }
}
