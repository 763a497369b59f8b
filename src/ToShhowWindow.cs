/*
 * Checks the local SQLite store for a logged-in row in BIM_LOGIN. If none exists, it shows the
 * login dialog and stops. Otherwise it runs the library browser and loads the chosen family file
 * into the active document inside a Revit transaction. After a successful load it sets the
 * matching bim_plug_content row's download flag to '1'.
 */
using System;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Windows.Controls;
using System.Web;
using System.Windows;
using Newtonsoft.Json;//引用JSON
using IxlaDex.View;
using System.Data.SQLite;
using System.Data;
using Maticsoft.DBUtility;
using IxlaDex.Util;
namespace IxlaDex
{
    /// <summary>
    /// With manual transaction mode, the command has to start and commit its own Transaction around
    /// LoadFamily.
    /// </summary>
    [Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    [Journaling(Autodesk.Revit.Attributes.JournalingMode.UsingCommandData)]
    [Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]



    public class ToShhowWindow : IExternalCommand
    {   //获取我的易族库信息表的地址
        /// <summary>
        /// Supplies the connection string for the download-flag update, which opens its own
        /// SQLiteConnection instead of going through DbHelperSqlite.
        /// </summary>
        public string getyizukupath()
        {
            ZUKUPath path = new ZUKUPath();
            return path.ConnectionSqlite;
        }


        public Autodesk.Revit.UI.Result Execute(ExternalCommandData commandData, ref string message, Autodesk.Revit.DB.ElementSet elements)
        {

            string sql = "select * from BIM_LOGIN where LOGIN_FLAG='1'";
            DataSet ds = DbHelperSqlite.Query(sql);

            // Zero matching rows means nobody is logged in, so only the login dialog runs and no
            // family is loaded.
            if (ds.Tables[0].Rows.Count <= 0)//未登陆
            {
                using (Login lg = new Login(2, 69))
                {
                    lg.ShowDialog();
                }

            }
            else//已经登陆
            {               //获取我的易族库信息库中存储的账号信息
                // Only the first matching row's name and level are read, even if several rows
                // carry LOGIN_FLAG '1'.
                string sql2 = "select * FROM BIM_LOGIN WHERE LOGIN_FLAG='1' ";
                DataSet ds2 = DbHelperSqlite.Query(sql2);
                string userName = "";
                string userLevel = "";
                userName = ds2.Tables[0].Rows[0]["BIM_USER_NAME"].ToString();//用户名称
                userLevel = ds2.Tables[0].Rows[0]["BIM_USER_LEVER"].ToString();//用户等级

                checkandlogin checkLogin = new checkandlogin();
                // check shows the library browser; the chosen file path, the form and the content
                // id are read back from checkLogin afterwards.
                checkLogin.check(2, 69);//调用检查模块
                string path = checkLogin.getpath;//获取族文件地址
                ShowWindow form = checkLogin.getform;//获取form对象
                // Any result other than OK, such as closing the browser, skips loading entirely.
                if (form.DialogResult == System.Windows.Forms.DialogResult.OK)
                {

                    Document doc = commandData.Application.ActiveUIDocument.Document;
                    // A null or empty path is rejected before a transaction is started, so the
                    // document is never touched.
                    if (path == "" || path == null)
                    {
                        System.Windows.Forms.MessageBox.Show("未选择");
                    }
                    else
                    {
                        using Transaction ta = new Transaction(doc, "www");
                        ta.Start();

                        try
                        {
                            // A false return shows a message but still falls through to Commit, so
                            // the transaction ends with no change.
                            if (doc.LoadFamily(path) == false)
                                System.Windows.Forms.MessageBox.Show("请查看是否已载入！");

                            else
                            {//更新已下载表

                                string sqlup = "update bim_plug_content set download='1' where content_id=@contentId";
                                using (SQLiteConnection sq = new SQLiteConnection(getyizukupath()))
                                {
                                    try
                                    {
                                        sq.Open();
                                        using (SQLiteCommand cmd = new SQLiteCommand(sqlup, sq))
                                        {
                                            // The content id comes from the browser's selection
                                            // and is bound as a parameter, converted to a string.
                                            cmd.Parameters.AddWithValue("@contentId", Convert.ToString(checkLogin.getcontentgotorevit));
                                            cmd.ExecuteNonQuery();

                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        sq.Close();
                                        System.Windows.Forms.MessageBox.Show("加入失败！");
                                        // The rethrown exception is not an ApplicationException
                                        // unless the database throws one, so it leaves Execute and
                                        // the uncommitted transaction is disposed without Commit.
                                        throw;
                                    }
                                }

                                System.Windows.Forms.MessageBox.Show("载入成功");
                            }
                            // This is reached both after a successful load and update and after a
                            // refused load.
                            ta.Commit();

                        }
                        catch (System.ApplicationException xe)
                        {
                            // Only ApplicationException is caught here, and it is rethrown after
                            // the message.
                            System.Windows.Forms.MessageBox.Show("文件加载失败！请联系管理员");
                            throw;
                        }
                    }

                }

            }




            // Every path that does not throw reports Succeeded, including cancel, an empty
            // selection and the not-logged-in case.
            return Result.Succeeded;
        }



    }


}
