/*
 * Revit external command that, once a row in BIM_LOGIN carries LOGIN_FLAG '1', asks checkandlogin
 * for a family file and a dialog result, then loads that family into the active document inside a
 * transaction. After a successful load it marks the matching content row as downloaded in the
 * SQLite database reached through getyizukupath. With no flagged row it only shows the Login
 * dialog. Every path that doesn't throw returns Succeeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using IxlaDex.View;
using IxlaDex.Util;
using System.Windows.Forms;
using System.Data;
using System.Data.SQLite;

namespace IxlaDex
{
    /// <summary>
    /// Manual transaction mode means Execute has to open its own Transaction before the document
    /// can change, which is why LoadFamily runs inside t.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]

    public class ToShowzhuzi2 : IExternalCommand
    {
        public List<string> user;
        [STAThread]
        public string getyizukupath()
        {

            // The connection string comes from a new ZUKUPath and is used only for the download
            // update, not for the DbHelperSqlite queries.
            ZUKUPath path = new ZUKUPath();
            return path.ConnectionSqlite;
        }
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            string sql = "select * from BIM_LOGIN where LOGIN_FLAG='1'";
            DataSet ds = Maticsoft.DBUtility.DbHelperSqlite.Query(sql);
            // With no flagged login row, only the Login dialog is shown and nothing is loaded.
            if (ds.Tables[0].Rows.Count == 0)
            {
                using (Login login = new Login(9, 705))
                {
                    login.ShowDialog();
                }
            }
            else
            {
                    string sqlUser = "select * FROM BIM_LOGIN WHERE LOGIN_FLAG='1' ";
                    DataSet dsUser = Maticsoft.DBUtility.DbHelperSqlite.Query(sqlUser);
                    string userName = "";
                    string userLevel = "";
                    // Only the first flagged row is read, so if several rows carry LOGIN_FLAG '1'
                    // the first one returned wins.
                    userName = dsUser.Tables[0].Rows[0]["BIM_USER_NAME"].ToString();
                    userLevel = dsUser.Tables[0].Rows[0]["BIM_USER_LEVER"].ToString();
                    checkandlogin checkLogin = new checkandlogin();
                    // getpath, getform and getcontentgotorevit are read only after check has run.
                    checkLogin.check(9, 705);
                    string path = checkLogin.getpath;
                    ShowWindow show = checkLogin.getform;
                    // Any dialog result other than OK skips loading and still returns Succeeded.
                    if (show.DialogResult == DialogResult.OK)
                    {
                        UIDocument uidoc = commandData.Application.ActiveUIDocument;
                        Document doc = uidoc.Document;
                        // An empty or null path shows a message and no transaction is started.
                        if (path == "" || path == null)
                        {
                            MessageBox.Show("未选择");
                        }
                        else
                        {

                            using Transaction t = new Transaction(doc, "www");
                            t.Start();
                            try
                            {
                                // LoadFamily returns false when no family was loaded, for example
                                // when one with the same name is already in the document; the
                                // transaction is still committed in that case.
                                if (doc.LoadFamily(path) == false)
                                {
                                    MessageBox.Show("请查看是否已载入！");
                                }
                                else
                                {
                                    string sqlupdate = "update bim_plug_content set download='1' where content_id=@contentId";
                                    using (SQLiteConnection conn = new SQLiteConnection(getyizukupath()))
                                        {
                                            conn.Open();
                                            try
                                            {
                                                using (SQLiteCommand cmd = new SQLiteCommand(sqlupdate, conn))
                                                {
                                                    // The content id goes in as a parameter, so only the
                                                    // row whose content_id matches is set to download
                                                    // '1'.
                                                    cmd.Parameters.AddWithValue("@contentId", Convert.ToString(checkLogin.getcontentgotorevit));
                                                    cmd.ExecuteNonQuery();
                                                }

                                            }
                                            catch (Exception e)
                                            {
                                                conn.Close();
                                                MessageBox.Show("加入失败！");
                                                // The exception is rethrown, so the transaction is
                                                // not committed and disposing t rolls it back.
                                                throw e;
                                            }
                                        }
                                    MessageBox.Show("载入成功");

                                }
                                
                                t.Commit();
                            }
                            catch (ApplicationException e)
                            {
                                // Only ApplicationException is caught here; other exceptions leave
                                // Execute unhandled.
                                MessageBox.Show("文件加载失败！请联系管理员");
                                throw e;
                            }

                        }
                    }
                }
              
            
            return Autodesk.Revit.UI.Result.Succeeded;
        }
    }
}
