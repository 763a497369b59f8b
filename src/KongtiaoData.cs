/*
 * Once a LOGIN_FLAG '1' row exists in the local SQLite store, this command lets the user choose
 * content, loads its family file into the active Revit document and marks the content downloaded
 * in bim_plug_content. Execute holds the flow: DbHelperSqlite does the login check, checkandlogin
 * supplies the window, path and id, and LoadFamily runs inside a manual transaction. The database
 * update is made before Commit.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using IxlaDex.Util;  //开发时添加
using IxlaDex.View;  //开发时添加
using System.Data.SQLite; //开发时添加
using Maticsoft.DBUtility;  //开发时添加
using System.Data;  //开发时添加

namespace IxlaDex
{
    [Transaction(TransactionMode.Manual)]
    [Regeneration(RegenerationOption.Manual)]
    public class KongtiaoData : IExternalCommand
    {
        public List<string> user;

        [STAThread]
        public string getyizukupath()
        {
            // Wraps ZUKUPath.ConnectionSqlite; Execute opens its SQLiteConnection with this
            // string.
            IxlaDex.Util.ZUKUPath path = new IxlaDex.Util.ZUKUPath();

            return path.ConnectionSqlite;
        }

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            //login_flag数据库读取登陆状态
            string logCmd = "select * from BIM_LOGIN where LOGIN_FLAG='1'";
          // If there is no logged-in row, the login window is shown, after which the command ends
          // without loading a family.
          DataSet ds = DbHelperSqlite.Query(logCmd);
            //没有登录展示登陆页面
            if (ds.Tables[0].Rows.Count <= 0)
            {
                // 18, 481 is the same pair that check receives below.
                using (Login log = new Login(18, 481))
                {
                    log.ShowDialog();
                }

            }
            else
            {
                String userLoginMsgCmd = "select * FROM BIM_LOGIN WHERE LOGIN_FLAG='1' ";
                DataSet loginUserMsgSet = DbHelperSqlite.Query(userLoginMsgCmd);
                string userName = "";
                string userLevel = "";
                userName = loginUserMsgSet.Tables[0].Rows[0]["BIM_USER_NAME"].ToString();
                userLevel = loginUserMsgSet.Tables[0].Rows[0]["BIM_USER_LEVER"].ToString();
               checkandlogin yanzheng = new checkandlogin();
                // The path, window and content id read next all come from this instance after
                // check returns.
                yanzheng.check(18, 481);
                string GoToRevitPath = yanzheng.getpath;//返回安装路径
                ShowWindow form2 = yanzheng.getform;//返回载入窗体
               
                if (form2.DialogResult == DialogResult.OK)
                {

                    Document doc = commandData.Application.ActiveUIDocument.Document;

                    // An empty or null path only shows a message; no transaction is started.
                    if (GoToRevitPath == "" || GoToRevitPath == null)
                    {
                        System.Windows.Forms.MessageBox.Show("未选择");
                    }
                    else
                    {
                        using Transaction transaction = new Transaction(doc, "www");
                        // LoadFamily changes the document, so the transaction has to be started
                        // first; the using declaration disposes it at the end of this block.
                        transaction.Start();
                        try
                        {
                            // When nothing is loaded, for example because a family of that name is
                            // already in the document, a message is shown and the transaction
                            // still commits unchanged.
                            if (!doc.LoadFamily(GoToRevitPath))
                            {
                                System.Windows.Forms.MessageBox.Show("请查看是否已载入！");
                            }
                            else
                            {
                                
                               
                                   string sqlupdate = "update bim_plug_content set download='1' where content_id=@content_id";
                                   using (SQLiteConnection mConnection = new SQLiteConnection(getyizukupath()))
                                   {
                                       
                                       
                                       mConnection.Open();
                                       try
                                       {
                                           using (SQLiteCommand myCommand = new SQLiteCommand(sqlupdate, mConnection))
                                           {
                                               // The "" prefix converts the id to a string: 3 binds
                                               // as "3", and a null binds as an empty string.
                                               myCommand.Parameters.AddWithValue("@content_id", "" + yanzheng.getcontentgotorevit);
                                               myCommand.ExecuteNonQuery();
                                           }
                                       }
                                       catch(Exception ex)
                                       {
                                           // Rethrowing after the message skips Commit, leaving
                                           // the family load uncommitted.
                                           mConnection.Close();
                                           System.Windows.Forms.MessageBox.Show("加入失败！");
                                           throw;
                                       }

                                   }
                                   System.Windows.Forms.MessageBox.Show("载入成功");
  
                            }
                            transaction.Commit();
                        }
                        catch (System.ApplicationException ex)
                        {
                            // Exceptions of other types bypass this handler; this one rethrows
                            // after the message.
                            System.Windows.Forms.MessageBox.Show("文件加载失败！请联系管理员");
                            throw;
                        }
                    }
                }

            }
            // Every non-throwing path ends here, including an unconfirmed window or an empty path.
            return Result.Succeeded;
        }



    }
}
