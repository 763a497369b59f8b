/*
 * Revit external command that runs the same BIM_LOGIN check, then loads a family chosen through
 * checkandlogin into the active document. It also marks that family's bim_plug_content row as
 * downloaded in the SQLite database from ZUKUPath. It passes 3 and 70 to both Login and check. The
 * load, the update and the commit are wrapped in a handler for ApplicationException that shows a
 * message and rethrows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using IxlaDex.View;
using IxlaDex.Util;
using Maticsoft.DBUtility;
using System.Windows.Forms;
using System.Data.SQLite;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Windows.Ink;

namespace IxlaDex
{
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]//指定手动执行事务，才可以修改模型数据
    [Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]//指定手动刷新，才会刷新到界面表现上
    public class ToShowzhuzi : IExternalCommand
    {

        
        public List<String> user;
        //获取的登录版本路径
        [STAThread]
        public String getyizukupath()
        {
            // Returns the ConnectionSqlite of a new ZUKUPath; the value is used unchanged as the
            // connection string.
            ZUKUPath path = new ZUKUPath();
            return path.ConnectionSqlite;
        }
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            //判断软件是否登陆
            String loginsql = "select * from BIM_LOGIN where LOGIN_FLAG='1'";
            var loginSet = DbHelperSqlite.Query(loginsql);

            // With no flagged row only the login dialog is shown, and the command still returns
            // Succeeded.
            if (loginSet.Tables[0].Rows.Count <= 0)
            {
                using (Login child = new Login(3, 70))
                {
                    child.ShowDialog();
                }
            }
            else
            {
                //通过网络传来的参数判断是否登陆以及来进行登陆管理。
                String sql = "select * FROM BIM_LOGIN WHERE LOGIN_FLAG='1' ";
                var ds = DbHelperSqlite.Query(sql);
                String datauser = "";
                String datalevel = "";
                // Row 0 is safe to read only because the earlier query returned at least one row.
                datauser = ds.Tables[0].Rows[0]["BIM_USER_NAME"].ToString();
                datalevel = ds.Tables[0].Rows[0]["BIM_USER_LEVER"].ToString();
                IxlaDex.Util.checkandlogin checkLogin = new IxlaDex.Util.checkandlogin();
                checkLogin.check(3,70);
                String path = checkLogin.getpath;
                IxlaDex.View.ShowWindow showform = checkLogin.getform;
                // Any result other than OK from the window returned by getform ends the command
                // with the document unchanged.
                if (showform.DialogResult == DialogResult.OK) //符合条件执行
                {
                    Document doc = commandData.Application.ActiveUIDocument.Document;
                    if (path == "" || path == null)     //无法切图获取网址
                    {
                        MessageBox.Show("未选择");
                    }
                    else
                    {
                        using Transaction transAction1 = new Transaction(doc, "www");
                        // If an exception escapes before Commit, disposal at the end of the using
                        // declaration's block rolls this transaction back.
                        transAction1.Start();
                        try
                        {
                            Boolean res = doc.LoadFamily(path);
                            // A false result only shows a hint that the family may already be
                            // loaded; the code then goes on to Commit without touching SQLite.
                            if (res == false)
                            {
                                MessageBox.Show("请查看是否已载入！");
                            }
                            else
                            {
                                String sqlupdate = "update bim_plug_content set download='1' where content_id=@contentId";
                                //localbeng数据表    用于下载使用的
                                using (SQLiteConnection conn = new SQLiteConnection(this.getyizukupath()))
                                {
                                    try
                                    {
                                        // Opening happens inside the try, so an unusable
                                        // connection string lands in the catch below.
                                        conn.Open();
                                        using (var updatecom = new SQLiteCommand(sqlupdate, conn))
                                        {
                                            updatecom.Parameters.AddWithValue("@contentId", checkLogin.getcontentgotorevit);
                                            var rowsAffected = updatecom.ExecuteNonQuery();
                                            if (rowsAffected > 0) //表示执行成功
                                            {
                                            }
                                        }
                              
                                    }
                                    catch (Exception ex)
                                    {
                                        // The exception is rethrown, so Commit and the success
                                        // message are skipped. If it is an ApplicationException,
                                        // the outer handler adds its own message.
                                        conn.Close();
                                        MessageBox.Show("加入失败！");
                                        throw ex;

                                    }
                                }
                                MessageBox.Show("载入成功");
                            }
                            transAction1.Commit();
                        }
                        catch (ApplicationException err)
                        {
                            MessageBox.Show("文件加载失败！请联系管理员");

                            throw err;
                        }
                    }

                }
                
            }

            // Reached on every path that did not throw, including a cancelled dialog or a failed
            // load.
            return Autodesk.Revit.UI.Result.Succeeded;
        }
    }
}
