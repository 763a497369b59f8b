/*
 * Reads database connection strings from the appSettings section of the application configuration.
 * When the ConStringEncrypt setting is exactly "true", it passes the value through the
 * one-argument DESEncrypt.Decrypt, which uses its built-in key, before returning it.
 */
using System.Configuration;

namespace Maticsoft.DBUtility
{
    /// <summary>
    /// 数据库链接字符串
    /// </summary>
    public class PubConstant
    {
        /// <summary>
        /// 连接字符串值
        /// </summary>
        public static string ConnectionString
        {
            //设置连接数据库的连接字符串
            get {
                string _connectionString = System.Configuration.ConfigurationSettings.AppSettings["ConnectionString"];
                string ConStringEncrypt = System.Configuration.ConfigurationSettings.AppSettings["ConStringEncrypt"];
                // The comparison is ordinal and case-sensitive, so "True", "TRUE" or a missing key
                // (null) leaves the stored value unchanged.
                if (ConStringEncrypt == "true")
                {
                    _connectionString = DESEncrypt.Decrypt(_connectionString);
                }
                return _connectionString;
            }
        }

        /// <summary>
        /// 得到web.config里配置项的数据库连接字符串。
        /// </summary>
        /// <param name="configName"></param>
        /// <returns></returns>
        public static string GetConnectionString(string configName)
        {
            // A configName that is absent from appSettings yields null, which is returned as is
            // unless decryption is switched on.
            string connectionString = System.Configuration.ConfigurationSettings.AppSettings[configName];
            string ConStringEncrypt = System.Configuration.ConfigurationSettings.AppSettings["ConStringEncrypt"];
            if (ConStringEncrypt == "true")
            {
                connectionString = DESEncrypt.Decrypt(connectionString);
            }
            return connectionString;
        }

    }
}
