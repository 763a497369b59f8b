/*
 * Sends online-catalogue queries and transactional batches to DbHelper using the MySQL client
 * factory. The connection string is read from ZUKUPath on each call.
 */
using System.Collections.Generic;
using System.Data;
using MySql.Data.MySqlClient;
using IxlaDex.Util;

namespace Maticsoft.DBUtility
{
    /// <summary>
    /// 在线MySQL数据库访问类
    /// </summary>
    public abstract class DbHelperMySQL
    {
        /// <summary>
        /// The parameters must be MySqlParameter, matching the provider factory used.
        /// </summary>
        public static DataSet Query(string SQLString, params MySqlParameter[] cmdParms)
        {
            return DbHelper.Query(MySqlClientFactory.Instance, new ZUKUPath().ConnectionMySQL, SQLString, cmdParms);
        }

        public static int ExecuteSqlTran(List<string> SQLStringList)
        {
            return DbHelper.ExecuteSqlTran(MySqlClientFactory.Instance, new ZUKUPath().ConnectionMySQL, SQLStringList);
        }
    }
}
