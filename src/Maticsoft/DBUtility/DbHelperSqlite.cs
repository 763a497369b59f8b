/*
 * Sends local-store queries, single statements and transactional batches to DbHelper using the
 * SQLite factory. The connection string is read from ZUKUPath on every call.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using IxlaDex.Util;

namespace Maticsoft.DBUtility
{
    /// <summary>
    /// 本地SQLite数据库访问类
    /// </summary>
    public abstract class DbHelperSqlite
    {
        public static DataSet Query(string SQLString, params SQLiteParameter[] cmdParms)
        {
            return DbHelper.Query(SQLiteFactory.Instance, new ZUKUPath().ConnectionSqlite, SQLString, cmdParms);
        }

        /// <summary>
        /// Failures propagate from here, unlike ExecuteSqlTran, which returns 0.
        /// </summary>
        public static int ExecuteSql(string SQLString, params SQLiteParameter[] cmdParms)
        {
            return DbHelper.ExecuteSql(SQLiteFactory.Instance, new ZUKUPath().ConnectionSqlite, SQLString, cmdParms);
        }

        public static int ExecuteSqlTran(List<string> SQLStringList)
        {
            return DbHelper.ExecuteSqlTran(SQLiteFactory.Instance, new ZUKUPath().ConnectionSqlite, SQLStringList);
        }
    }
}
