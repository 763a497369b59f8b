/*
 * Revit external command that loads one family file into the active document after a login check
 * against a local SQLite table. Execute first looks for a BIM_LOGIN row whose LOGIN_FLAG is '1'.
 * Without such a row it only shows the Login dialog. Otherwise checkandlogin.check shows a window
 * that supplies a path and a content id. On an OK result with a path, the family is loaded inside
 * a manual Revit transaction. The bim_plug_content row for that id is then marked as downloaded in
 * the SQLite database from ZUKUPath, and the transaction is committed.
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

using System.Windows.Ink;
using Newtonsoft.Json;

namespace IxlaDex
{
     [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]//指定手动执行事务，才可以修改模型数据
        [Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]//指定手动刷新，才会刷新到界面表现上
        public class ToShowDoor : IExternalCommand
        {
          

                public List<String> user;

                //获取的登录版本路径
                [STAThread]
                public String getyizukupath()
                {
                    // A new ZUKUPath is built on every call, and its ConnectionSqlite value is
                    // used unchanged as the SQLite connection string below.
                    ZUKUPath path = new ZUKUPath();
                    return path.ConnectionSqlite;
                }
           
            public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
            {
                 //判断软件是否登陆
                String loginsql = "select * from BIM_LOGIN where LOGIN_FLAG='1'";
                var loginSet = DbHelperSqlite.Query(loginsql);

                // With no flagged row the command only shows the login dialog and still returns
                // Succeeded, so the user has to run it again after logging in.
                if (loginSet.Tables[0].Rows.Count <= 0)
                {
                    using (Login child = new Login(1, 63))
                    {
                        child.ShowDialog();
                    }
                }
                else {
                    //通过网络传来的参数判断是否登陆以及来进行登陆管理。
                    String sql = "select * FROM BIM_LOGIN WHERE LOGIN_FLAG='1' ";
                    var ds = DbHelperSqlite.Query(sql);
                    String datauser = "";
                    String datalevel = "";
                    // Only row 0 is read; the earlier non-empty count is what makes this index
                    // valid, although that count came from a separate query.
                    datauser = ds.Tables[0].Rows[0]["BIM_USER_NAME"].ToString();
                    datalevel = ds.Tables[0].Rows[0]["BIM_USER_LEVER"].ToString();
                    IxlaDex.Util.checkandlogin checkLogin = new IxlaDex.Util.checkandlogin();
                    checkLogin.check(1,63);
                    String path = checkLogin.getpath;
                    IxlaDex.View.ShowWindow showform = checkLogin.getform;
                    // getpath and getform are read only after check has run. Any DialogResult
                    // other than OK skips the load, and the command still returns Succeeded.
                    if (showform.DialogResult == DialogResult.OK) //符合条件执行
                    {
                        Document doc = commandData.Application.ActiveUIDocument.Document;
                        if (path == "" || path == null)     //无法切图获取网址
                        {
                            MessageBox.Show("未选择");
                        }
                        else {
                            using Transaction transAction1 = new Transaction(doc, "www");
                            // The using declaration disposes the transaction when this else block
                            // ends. If an exception leaves before Commit, Revit rolls back the
                            // still-started transaction, which undoes the LoadFamily call.
                            transAction1.Start();
                            Boolean res = doc.LoadFamily(path);
                            // A false result only shows a hint to check whether the family is
                            // already loaded; the transaction is still committed, with no database
                            // update.
                            if (res == false)
                            {
                                MessageBox.Show("请查看是否已载入！");
                            }
                            else {
                                String sqlupdate = "update bim_plug_content set download='1' where content_id=@contentId";

                                //localbeng数据表    用于下载使用的
                                using (SQLiteConnection conn = new SQLiteConnection(this.getyizukupath()))
                                {
                                    try
                                    {
                                        conn.Open();
                                        using (var updatecom = new SQLiteCommand(sqlupdate, conn))
                                        {
                                            // The value bound to @contentId comes from the same
                                            // checkandlogin instance that supplied the path.
                                            updatecom.Parameters.AddWithValue("@contentId", checkLogin.getcontentgotorevit);
                                            var rowsAffected = updatecom.ExecuteNonQuery();
                                            if (rowsAffected > 0) //表示执行成功
                                            {
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // Any failure while opening or updating is shown and then
                                        // rethrown. Execute therefore exits without the success
                                        // message and without Commit, so the loaded family is
                                        // rolled back.
                                        conn.Close();
                                        MessageBox.Show("加入失败！");
                                        throw ex;
                                        
                                    }
                                }
                                MessageBox.Show("载入成功");
                            }
                            transAction1.Commit();
                        }

                    }
                }

                return Autodesk.Revit.UI.Result.Succeeded;
            }
        }
    }
