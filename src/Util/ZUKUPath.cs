using Maticsoft.DBUtility;

namespace IxlaDex.Util
{
    /// <summary>
    /// The two stores the add-in works with: the local SQLite store and the online MySQL
    /// catalogue. Both connection strings come from the app settings through PubConstant.
    /// </summary>
    public class ZUKUPath
    {
        public string ConnectionSqlite
        {
            get { return PubConstant.GetConnectionString("ConnectionStringSqlite"); }
        }

        public string ConnectionMySQL
        {
            get { return PubConstant.ConnectionString; }
        }
    }
}
