/*
 * Loads a family chosen from the catalogue into the active Revit document, passing module 8 and
 * the number 704 to checkandlogin. Without a logged-in row in the local SQLite BIM_LOGIN table the
 * command shows Login and stops. Otherwise check first runs the update prompt and then the
 * catalogue window; an OK result with a path starts a Revit transaction and calls LoadFamily. On
 * success it marks the content as downloaded in bim_plug_content before committing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using System.Data.SQLite;
using Maticsoft.DBUtility;
using System.Data;
using IxlaDex.Util;

namespace IxlaDex
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class ToShowliang : IExternalCommand//模态
    {

        public List<String> user;
        [STAThread]
        //定义个获取SQLITE数据库地址的方法：
        public String getyizukupath()
        {
           // A new ZUKUPath is built on every call; its connection string is used only for the
           // download flag update.
           ZUKUPath path = new ZUKUPath();
           return path.ConnectionSqlite;
        }

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            string sql3 = "select * from BIM_LOGIN where LOGIN_FLAG='1'";
            DataSet dt3 = DbHelperSqlite.Query(sql3);
            //判断sqlieta数据库有无数据-- 即登陆用户是否为空
            if (dt3.Tables[0].Rows.Count <= 0)
            {
                using (Login lo = new Login(8, 704))
                {
                    // After the login dialog closes, the method falls through to return Succeeded
                    // without opening the catalogue.
                    lo.ShowDialog();
                }
            }
            else
            {           
                //第一次是判断sqlite有无数据---有数据则取第一单的
                string sql2 = "select * FROM BIM_LOGIN WHERE LOGIN_FLAG='1' ";
                DataSet dt7 = DbHelperSqlite.Query(sql2);
                   string userName ="";
                    string userLevel = "";
                    // This query uses the same condition as the one above, so row 0 is expected to
                    // exist here.
                    userName = dt7.Tables[0].Rows[0]["BIM_USER_NAME"].ToString();
                    userLevel = dt7.Tables[0].Rows[0]["BIM_USER_LEVER"].ToString();
                        checkandlogin ca = new checkandlogin();
                        ca.check(8, 704);//根据模块取值 取以2结尾的和picturebox一一对应
                        // check returns only after its modal windows close; getpath and getform
                        // then reflect the last catalogue window it opened.
                        string path = ca.getpath;
                        //接收view界面传送的对象
                        View.ShowWindow form = ca.getform;

                        //判断--------------------
                        //如果窗口被点击载入就执行
                        if (form.DialogResult == DialogResult.OK)
                        {
                            Autodesk.Revit.DB.Document doc = commandData.Application.ActiveUIDocument.Document;
                            // A missing path ends the command with Succeeded before any
                            // transaction exists.
                            if (path == "" || path == null)
                            {
                                MessageBox.Show("未选择");
                                return Result.Succeeded;
                            }
                            //先执行事务--载入完毕，更新数据
                            using Autodesk.Revit.DB.Transaction transaction = new Autodesk.Revit.DB.Transaction(doc, "www");
                            transaction.Start();

                            try
                            {
                                // When LoadFamily returns false, nothing is written to SQLite, yet
                                // the transaction is still committed below.
                                if (!doc.LoadFamily(path))
                                {
                                    MessageBox.Show("请查看是否已载入！");
                                }
                                else
                                {
                                    //更新数据的方法
                                    String str = "update bim_plug_content set download='1' where content_id='" + ca.getcontentgotorevit + "'";
                                    // The content id comes from the catalogue window via
                                    // getcontentgotorevit; the update opens a fresh connection and
                                    // closes it at the end of the using block.
                                    using (SQLiteConnection conn = new SQLiteConnection(getyizukupath()))
                                    {
                                        conn.Open();
                                        try
                                        {
                                            using (SQLiteCommand cmd = new SQLiteCommand(str, conn))
                                            {
                                                cmd.ExecuteNonQuery();
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            conn.Close();
                                            MessageBox.Show("加入失败！");
                                            // An SQLite failure is rethrown after the message. The
                                            // outer catch handles only ApplicationException, so
                                            // the transaction is rolled back.
                                            throw ex;
                                        }
                                    }
                                    // Shown only after the update statement ran without throwing.
                                    MessageBox.Show("载入成功");
                                }
                                transaction.Commit();
                            }
                            catch (ApplicationException e)
                            {
                                // Other exception types skip this message entirely and still leave
                                // Execute.
                                MessageBox.Show("文件加载失败！请联系管理员");
                                throw e;
                            }
                        }
            }
            // Cancelling the catalogue, a missing login and a finished load all return Succeeded
            // here.
            return Result.Succeeded;
        }


    }
}
