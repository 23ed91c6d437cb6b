/*
 * Wraps SQL Server queries for one of two connection strings, chosen by IsMaster, and runs an
 * external command. Each query method has an overload that uses connStr and one that takes an
 * explicit connection string. The explicit overload opens a new connection for that call, sets
 * Timeout as the command timeout, and turns any exception into a sentinel (null, -1 or an empty
 * DataTable) instead of throwing. ExecuteScalarString and ExecuteScalarNumber both go through
 * ExecuteScalar. Timeout follows IsMaster even when a connection string is passed in. ExecCommand
 * runs Settings.SqlLocalDB by default and returns its captured standard output.
 */
using System;
using System.Diagnostics;
using System.Data;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data.SqlTypes;

namespace Utilities
{
    public class SqlClass
    {
        /// <summary>
        /// Lowest value SQL Server's datetime type accepts; GetDateTime clamps to it. MaxDate is
        /// midnight, so a time later on the last day is also pulled back to midnight.
        /// </summary>
        public static DateTime MinDate = new DateTime(1753, 1, 1);
        public static DateTime MaxDate = new DateTime(9999, 12, 31);
        public bool IsMaster = true;
        public SettingClass Settings = new SettingClass();

        /// <summary>
        /// SqlかＬｏｃａｌＤＢかの判別
        /// </summary>
        public bool IsLocal { get { return !IsMaster; } }
        /// <summary>
        /// connStr and Timeout switch together: master uses MasterConn with ConnectTimeout,
        /// otherwise LocalConn with SqlTimeout.
        /// </summary>
        public string connStr { get { return (IsMaster ? Settings.MasterConn : Settings.LocalConn); } }
        public string exePath { get { return Settings.SqlLocalDB; } }
        public SettingClass.DatabaseClass Database { get { return Settings.Database; } }
        /// <summary>
        /// Used as SqlCommand.CommandTimeout, which is in seconds.
        /// </summary>
        public int Timeout { get { return IsMaster ? Database.ConnectTimeout : Database.SqlTimeout; } }

        public SqlClass(SettingClass setting, bool isMaster)
        { Settings = setting; IsMaster = isMaster; }

        /// <summary>
        /// 有効な日付に変換
        /// </summary>
        public static DateTime GetDateTime(DateTime date)
        { return (date < MinDate ? MinDate : (date > MaxDate ? MaxDate : date)); }

        /// <summary>
        /// 文字列で戻る
        /// </summary>
        public string ExecuteScalarString(string sql) { return ExecuteScalarString(this.connStr, sql); }
        /// <summary>
        /// Null from ExecuteScalar means no row or a failed query, and both give an empty string. A
        /// NULL column comes back as DBNull, whose ToString is also empty.
        /// </summary>
        public string ExecuteScalarString(string conn, string sql)
        {
            Object val = ExecuteScalar(conn, sql);
            if (val == null) return string.Empty;
            return val.ToString();
        }

        /// <summary>
        /// 数値で戻る
        /// </summary>
        public long ExecuteScalarNumber(string sql) { return ExecuteScalarNumber(this.connStr, sql); }
        /// <summary>
        /// -1 covers a failed query or no row. Text that isn't an integer leaves TryParse at 0:
        /// "12.5" or a NULL column (DBNull gives "") both return 0.
        /// </summary>
        public long ExecuteScalarNumber(string conn, string sql)
        {
            Object val = ExecuteScalar(conn, sql);
            if (val == null) return -1;
            long val2;
            long.TryParse(val.ToString(), out val2);
            return val2;
        }

        /// <summary>
        /// 数値又はnull
        /// </summary>
        public object ExecuteScalar(string sql) { return ExecuteScalar(this.connStr, sql); }
        /// <summary>
        /// Any exception from opening, setting up or running the command is swallowed and returns
        /// null, so a failure and an empty result look the same to callers.
        /// </summary>
        public object ExecuteScalar(string conn, string sql)
        {
            using (SqlConnection sqlConn = new SqlConnection(conn))
            {
                using (SqlCommand sqlCmd = sqlConn.CreateCommand())
                {
                    try
                    {
                        sqlConn.Open();
                        sqlCmd.CommandText = sql;
                        sqlCmd.CommandTimeout = Timeout;
                        return sqlCmd.ExecuteScalar();
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                    finally
                    {
                        sqlConn.Close();
                    }
                }
            }
        }

        /// <summary>
        /// 影響行数又はエラーの場合は-1
        /// </summary>
        public int ExecuteNonQuery(string sql) { return ExecuteNonQuery(this.connStr, sql); }
        /// <summary>
        /// Gives the affected row count, or -1 on an exception. SqlCommand.ExecuteNonQuery also
        /// returns -1 for statements other than INSERT, UPDATE and DELETE, so -1 alone does not
        /// mean failure.
        /// </summary>
        public int ExecuteNonQuery(string conn, string sql)
        {
            using (SqlConnection sqlConn = new SqlConnection(conn))
            {
                using (SqlCommand sqlCmd = sqlConn.CreateCommand())
                {
                    try
                    {
                        sqlConn.Open();
                        sqlCmd.CommandText = sql;
                        sqlCmd.CommandTimeout = Timeout;
                        return sqlCmd.ExecuteNonQuery();
                    }
                    catch (Exception)
                    {
                        return -1;
                    }
                    finally
                    {
                        sqlConn.Close();
                    }
                }
            }
        }

        /// <summary>
        /// DataTable
        /// </summary>
        public DataTable SqlDataAdapterFill(string sql) { return SqlDataAdapterFill(this.connStr, sql); }
        /// <summary>
        /// The adapter uses the connection opened here. On an exception the caller gets a new
        /// DataTable with no columns and no rows.
        /// </summary>
        public DataTable SqlDataAdapterFill(string conn, string sql)
        {
            using (SqlConnection sqlConn = new SqlConnection(conn))
            {
                using (SqlCommand sqlCmd = sqlConn.CreateCommand())
                {
                    try
                    {
                        sqlConn.Open();
                        sqlCmd.CommandText = sql;
                        sqlCmd.CommandTimeout = Timeout;
                        SqlDataAdapter adp = new SqlDataAdapter(sqlCmd);
                        DataTable val = new DataTable();
                        adp.Fill(val);
                        return val;
                    }
                    catch (Exception)
                    {
                        return new DataTable();
                    }
                    finally
                    {
                        sqlConn.Close();
                    }
                }
            }
        }

        /// <summary>
        /// コマンドライン外部コマンド
        /// </summary>
        public string ExecCommand(string arg) { return ExecCommand(exePath, arg); }
        /// <summary>
        /// Output is read to the end before waiting, so the child never blocks on a full pipe.
        /// WaitForExit then takes ConnectTimeout in milliseconds: 30 gives 30000 ms.
        /// </summary>
        public string ExecCommand(string cmd, string arg)
        {
        Process proc =System.Diagnostics.Process.Start(new ProcessStartInfo
            {
                FileName=cmd,
                Arguments=arg,
                CreateNoWindow=true,
                UseShellExecute=false,
                RedirectStandardOutput=true
            });
            string outStr = proc.StandardOutput.ReadToEnd();
            int timeout = (Database.ConnectTimeout * 1000);
            proc.WaitForExit(timeout);
            proc.Dispose();
            // LocalDB特有の改行文字を削除
            outStr = outStr.Replace("\r\r\n","\n");
            // A sequence like "a\r\r\nb" becomes "a\nb". Plain \r\n endings are left unchanged.
            return outStr;
        }
    }
}
