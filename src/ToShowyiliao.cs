/*
 * Loads a family file picked via checkandlogin into the open Revit document for a user with a
 * flagged BIM_LOGIN row, then records the download in SQLite. Execute passes 50 and 676 to check,
 * or to Login when nobody is signed in. It reads path, form and content id back from the helper
 * afterwards. The family load and the database update run in that order inside one manual
 * transaction.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Data;
using Maticsoft.DBUtility;
using System.Windows.Forms;
using System.Web.UI.WebControls;
using Newtonsoft.Json.Linq;
using System.Web;
using System.Security.Cryptography;
using Newtonsoft.Json;
using IxlaDex.View;
using IxlaDex.Util;
using System.Data.SQLite;
namespace IxlaDex
{
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
    public class ToShowyiliao : IExternalCommand
    {
        public List<string> user = new List<string>();
        [STAThread]
        public string getyizukupath()
        {
            // Built fresh on each call; the returned ConnectionSqlite string feeds the
            // SQLiteConnection opened after a successful load.
            ZUKUPath zUKUPath = new ZUKUPath();
            return zUKUPath.ConnectionSqlite; 
        }
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            string logQuery = "select * from BIM_LOGIN where LOGIN_FLAG='1'";
            System.Data.DataSet logSet =
                        DbHelperSqlite.Query(logQuery);
            // A table with no flagged row falls to the Login branch, and the command loads nothing
            // in that case.
            if (logSet.Tables[0].Rows.Count > 0)
            {
                // 用户 true
                string selectSql = "select * FROM BIM_LOGIN WHERE LOGIN_FLAG='1' ";
                System.Data.DataSet dsSelect = DbHelperSqlite.Query(selectSql);
                string selname = "";
                string sellevel = "";
                //获取登录者信息
                selname = dsSelect.Tables[0].Rows[0]["BIM_USER_NAME"].ToString();
                sellevel = dsSelect.Tables[0].Rows[0]["BIM_USER_LEVER"].ToString();

                checkandlogin check = new checkandlogin();
                // The path, form and content id read next all come from this same helper instance,
                // so they belong to this one call.
                check.check(50, 676);
                string path = check.getpath;
                IxlaDex.View.ShowWindow fm = check.getform;
                // Cancel or any other non-OK result skips the load and falls through to
                // Result.Succeeded.
                if ((fm.DialogResult == System.Windows.Forms.DialogResult.OK))
                {
                    Autodesk.Revit.DB.Document doc = commandData.Application.ActiveUIDocument.Document;
                    if (path == "" || path == null)
                    {
                        MessageBox.Show("未选择");
                    }
                    else
                    {
                        using Transaction tx = new Transaction(doc, "www");
                        // The name passed to the Transaction constructor is what Revit lists for
                        // this step in its undo history.
                        tx.Start();
                        try
                        {
                            if (doc.LoadFamily(path))
                            {
                                // Runs only after LoadFamily returned true; a false result shows
                                // the already-loaded hint instead and leaves bim_plug_content
                                // unchanged.
                                string sql = "update bim_plug_content set download='1' where content_id=@content_id";
                                using (SQLiteConnection conn = new SQLiteConnection(getyizukupath()))
                                {
                                    conn.Open();
                                    try
                                    {
                                        //执行sql语句
                                        using (SQLiteCommand cmd = new SQLiteCommand(sql, conn))
                                        {
                                            cmd.Parameters.AddWithValue("@content_id", Convert.ToString(check.getcontentgotorevit));
                                            cmd.ExecuteNonQuery();
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        // The message appears before the rethrow; with Commit
                                        // skipped, disposing tx through its using declaration
                                        // rolls the loaded family back out of the document.
                                        conn.Close();
                                        MessageBox.Show("加入失败！");
                                        throw e;
                                    }
                                }
                                MessageBox.Show("载入成功");
                            }
                            else
                            {
                                MessageBox.Show("请查看是否已载入！");
                            }
                            // Commits for both the loaded and the not-loaded outcome; only a
                            // thrown exception prevents it.
                            tx.Commit();
                        }
                        catch (System.ApplicationException ex)
                        {
                            MessageBox.Show("文件加载失败！请联系管理员");
                            throw ex;
                        }
                    }
                }
            }
            else
            {
                //未登陆
                using (Login login = new Login(50, 676))
                {
                    login.ShowDialog();
                }
            }
            return Result.Succeeded;
        }

    }
}
