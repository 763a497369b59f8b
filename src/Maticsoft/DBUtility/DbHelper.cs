/*
 * Shared ADO.NET code behind DbHelperSqlite and DbHelperMySQL. Each call opens its own connection
 * from the given provider factory and connection string, runs its SQL, and disposes the connection
 * before returning. Nothing is kept between calls. ExecuteSqlTran turns a DbException into a
 * rollback and a 0 result. Errors from Query and ExecuteSql reach the caller.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

namespace Maticsoft.DBUtility
{
    /// <summary>
    /// 数据库访问的公共实现，DbHelperSqlite 与 DbHelperMySQL 各传入自己的驱动与连接字符串
    /// </summary>
    internal static class DbHelper
    {
        /// <summary>
        /// The parameters are attached as given, so their names must match the placeholders in
        /// SQLString.
        /// </summary>
        private static DbCommand CreateCommand(DbConnection connection, string SQLString, params DbParameter[] cmdParms)
        {
            DbCommand cmd = connection.CreateCommand();
            cmd.CommandText = SQLString;
            cmd.Parameters.AddRange(cmdParms);
            return cmd;
        }

        /// <summary>
        /// The caller owns the opened connection and must dispose it.
        /// </summary>
        private static DbConnection Open(DbProviderFactory factory, string connectionString)
        {
            DbConnection connection = factory.CreateConnection();
            connection.ConnectionString = connectionString;
            connection.Open();
            return connection;
        }

        /// <summary>
        /// 执行查询语句，返回DataSet
        /// </summary>
        public static DataSet Query(DbProviderFactory factory, string connectionString, string SQLString, params DbParameter[] cmdParms)
        {
            // The connection is closed before the DataSet is returned, so callers read a
            // disconnected copy, normally through Tables[0].
            using (DbConnection connection = Open(factory, connectionString))
            using (DbDataAdapter da = factory.CreateDataAdapter())
            {
                DataSet ds = new DataSet();
                da.SelectCommand = CreateCommand(connection, SQLString, cmdParms);
                da.Fill(ds, "ds");
                return ds;
            }
        }

        /// <summary>
        /// 执行SQL语句，返回影响的记录数
        /// </summary>
        public static int ExecuteSql(DbProviderFactory factory, string connectionString, string SQLString, params DbParameter[] cmdParms)
        {
            using (DbConnection connection = Open(factory, connectionString))
            {
                // Returns the affected-row count, and any failure propagates to the caller.
                return CreateCommand(connection, SQLString, cmdParms).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 执行多条SQL语句，实现数据库事务。返回影响的记录数，出错时回滚并返回0
        /// </summary>
        public static int ExecuteSqlTran(DbProviderFactory factory, string connectionString, List<string> SQLStringList)
        {
            // All statements run on one connection inside one transaction, and count sums their
            // affected rows; for example, updates touching 3 and 2 rows return 5.
            using (DbConnection connection = Open(factory, connectionString))
            using (DbTransaction tx = connection.BeginTransaction())
            {
                try
                {
                    int count = 0;
                    foreach (string strsql in SQLStringList)
                    {
                        DbCommand cmd = CreateCommand(connection, strsql);
                        // Enlisting each command makes its changes commit or roll back together
                        // with the rest of the batch.
                        cmd.Transaction = tx;
                        count += cmd.ExecuteNonQuery();
                    }
                    tx.Commit();
                    return count;
                }
                catch (DbException)
                {
                    // Only DbException is caught. The whole batch is undone and 0 is returned,
                    // which callers cannot tell apart from a batch that changed no rows.
                    tx.Rollback();
                    return 0;
                }
            }
        }
    }
}
