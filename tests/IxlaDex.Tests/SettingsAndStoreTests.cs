/*
 * Checks that ZUKUPath returns the two connection strings from the app settings. It also checks
 * that ExecuteSqlTran on either store undoes a whole batch and returns 0 when one statement fails.
 */
using System.Collections.Generic;
using System.Configuration;
using IxlaDex.Util;
using Maticsoft.DBUtility;
using Xunit;

namespace IxlaDex.Tests
{
    /// <summary>Job 5, the settings, and the batch rule that every update stage rests on.</summary>
    public class SettingsAndStoreTests : Stores
    {
        [Fact]
        public void Both_stores_are_named_by_the_app_settings()
        {
            Assert.Equal(ConfigurationManager.AppSettings["ConnectionString"], new ZUKUPath().ConnectionMySQL);
            Assert.Equal(ConfigurationManager.AppSettings["ConnectionStringSqlite"], new ZUKUPath().ConnectionSqlite);
        }

        [Fact]
        public void A_batch_with_a_failing_statement_changes_nothing_and_returns_0()
        {
            // The first insert succeeds, but the missing table fails the second, so the insert is
            // rolled back. Once the failing statement is removed, the same batch inserts one row
            // and returns 1.
            var batch = new List<string> { "insert into BIM_LOGIN values('7','zhang','1','1')", "insert into no_such_table values(1)" };
            Assert.Equal(0, DbHelperSqlite.ExecuteSqlTran(batch));
            Assert.Equal("", Local("select * from BIM_LOGIN"));
            batch.RemoveAt(1);
            Assert.Equal(1, DbHelperSqlite.ExecuteSqlTran(batch));

            Catalogue();
            // The first update is undone, so UPDATE_ACCESS reads back "0".
            Assert.Equal(0, DbHelperMySQL.ExecuteSqlTran(new List<string> { "update bim_wu_collection set UPDATE_ACCESS=1", "update no_such_table set a=1" }));
            Assert.Equal("0", Online("select UPDATE_ACCESS from bim_wu_collection"));
        }
    }
}
