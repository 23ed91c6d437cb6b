/*
 * Runs SQL against a SQL Server LocalDB instance and runs the SqlLocalDB command-line utility,
 * taking the instance, catalog, timeouts and utility path from a SettingClass. IsMaster, fixed in
 * the constructor, picks the connection string and command timeout for every overload that takes
 * no connection string. That means either the master database with ConnectTimeout, or the
 * application catalog with SqlTimeout. Each query opens and closes its own connection and swallows
 * exceptions, reporting failure through a sentinel return: null, -1 or an empty table.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;

namespace Utilities
{
    public class SqlClass
    {
        #region エラー対策

        public bool IsLocal => !IsMaster;
        /// <summary>
        /// 接続文字列
        /// </summary>
        public string connStr => IsMaster ? Settings.MasterConn : Settings.LocalConn;
        public string exePath => Settings.SqlLocalDB;
        public SettingClass.DatabaseClass Database => Settings.Database;

        /// <summary>
        /// With the defaults, a master command may run for 30 seconds and a catalog command for 5.
        /// </summary>
        public int Timeout => IsMaster ? Database.ConnectTimeout : Database.SqlTimeout;
        #endregion

        #region variant

        public bool IsMaster = true;
        public SettingClass Settings = new SettingClass();

        /// <summary>
        /// 日付の最小値
        /// </summary>
        public static DateTime MinDate = new DateTime(1753, 1, 1);
        /// <summary>
        /// 日付の最大値
        /// </summary>
        public static DateTime MaxDate = new DateTime(9999, 12, 31);

        /// <summary>
        /// Clamps a date into the range of SQL Server's datetime type. MaxDate is midnight, so any
        /// later time on that last day also clamps to midnight.
        /// </summary>
        public static DateTime GetDateTime(DateTime date)
        {
            if (date < MinDate) return MinDate;
            if (date > MaxDate) return MaxDate;
            return date;
        }

        #endregion

        #region Function

        /// <summary>
        /// The setting object is kept by reference, so later changes to it, such as a new utility
        /// path from CheckFile, reach the properties above.
        /// </summary>
        public SqlClass(SettingClass setting, bool isMaster)
        {
            Settings = setting;
            IsMaster = isMaster;
        }

        #region Scalar

        public string ExecuteScalarString(string sql, params SqlParameter[] parameters)
        {
            return ExecuteScalarString(connStr, sql, parameters);
        }

        public string ExecuteScalarString(string conn, string sql, params SqlParameter[] parameters)
        {
            var obj = ExecuteScalar(conn, sql, parameters);
            // A null from ExecuteScalar means no row or an error, and gives an empty string. A SQL
            // NULL comes back as DBNull, whose text is also empty.
            return obj is null ? string.Empty : obj.ToString();
        }

        public long ExecuteScalarNumber(string sql, params SqlParameter[] parameters)
        {
            return ExecuteScalarNumber(connStr, sql, parameters);
        }

        public long ExecuteScalarNumber(string conn, string sql, params SqlParameter[] parameters)
        {
            var obj = ExecuteScalar(conn, sql, parameters);
            // -1 marks no row or an error. A value that is not a whole number within long range,
            // such as 12.5 or DBNull, fails TryParse and returns 0.
            if (obj is null) return -1;
            long.TryParse(obj.ToString(), out var lng);
            return lng;
        }

        public object ExecuteScalar(string sql, params SqlParameter[] parameters)
        {
            return ExecuteScalar(connStr, sql, parameters);
        }

        public object ExecuteScalar(string conn, string sql, params SqlParameter[] parameters)
        {
            using var sqlConn = new SqlConnection(conn);
            using var sqlCmd = sqlConn.CreateCommand();
            try
            {
                sqlConn.Open();
                sqlCmd.CommandText = sql;
                // Timeout follows IsMaster and not the conn argument. So a catalog string passed
                // in while IsMaster is true still gets the master timeout.
                sqlCmd.CommandTimeout = Timeout;
                sqlCmd.Parameters.AddRange(parameters);
                return sqlCmd.ExecuteScalar();
            }
            catch (Exception)
            {
                // Any failure, including a failed Open, returns null, which cannot be told apart
                // from a query that returned no rows.
                return null;
            }
            finally
            {
                sqlConn.Close();
            }
        }

        #endregion

        #region NonQuery

        public int ExecuteNonQuery(string sql, params SqlParameter[] parameters)
        {
            return ExecuteNonQuery(connStr, sql, parameters);
        }

        public int ExecuteNonQuery(string conn, string sql, params SqlParameter[] parameters)
        {
            using var sqlConn = new SqlConnection(conn);
            using var sqlCmd = sqlConn.CreateCommand();
            try
            {
                sqlConn.Open();
                sqlCmd.CommandText = sql;
                sqlCmd.CommandTimeout = Timeout;
                sqlCmd.Parameters.AddRange(parameters);
                return sqlCmd.ExecuteNonQuery();
            }
            catch (Exception)
            {
                // -1 on error. SqlCommand also returns -1 for statements that report no row count,
                // such as CREATE DATABASE, so -1 alone does not prove a failure.
                return -1;
            }
            finally
            {
                sqlConn.Close();
            }
        }

        #endregion

        #region Fill

        public DataTable SqlDataAdapterFill(string sql, params SqlParameter[] parameters)
        {
            return SqlDataAdapterFill(connStr, sql, parameters);
        }

        public DataTable SqlDataAdapterFill(string conn, string sql, params SqlParameter[] parameters)
        {
            using var sqlConn = new SqlConnection(conn);
            using var sqlCmd = sqlConn.CreateCommand();
            try
            {
                sqlConn.Open();
                sqlCmd.CommandText = sql;
                sqlCmd.CommandTimeout = Timeout;
                sqlCmd.Parameters.AddRange(parameters);

                var da = new SqlDataAdapter(sqlCmd);
                var dt = new DataTable();
                da.Fill(dt);

                return dt;
            }
            catch (Exception)
            {
                // An error returns an empty table, which looks the same as a query that matched no
                // rows.
                return new DataTable();
            }
            finally
            {
                sqlConn.Close();
            }
        }

        #endregion

        #region Command

        public string ExecCommand(string arg)
        {
            // Runs the SqlLocalDB utility path held in the settings with the given arguments.
            return ExecCommand(exePath, arg);
        }

        public string ExecCommand(string cmd, string arg)
        {
            var psi = new ProcessStartInfo()
            {
                FileName = cmd,
                Arguments = arg,
                CreateNoWindow = true,
                UseShellExecute = false,
                RedirectStandardOutput = true
            };

            using var p = Process.Start(psi);
            // Standard output is read to the end before waiting, so a full output pipe cannot
            // block the child process while this side waits.
            var str = p.StandardOutput.ReadToEnd();

            // Waits at most ConnectTimeout seconds, 30000 ms with the default, after output has
            // ended. The exit code is not checked.
            p.WaitForExit(Database.ConnectTimeout * 1000);

            // Plain CR-LF pairs are left unchanged.
            str = str.Replace("\r\r\n", "\n"); // CR-CR-LF → LF
            return str;
        }

        #endregion

        #endregion
    }
}
