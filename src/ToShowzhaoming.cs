/*
 * Three Revit external commands, one per class, that each load a family file into the active
 * document after a login check. They differ only in the number pair passed to both Login and
 * checkandlogin.check. Each Execute looks up a BIM_LOGIN row flagged '1' and shows the Login
 * dialog when there is none. Otherwise checkandlogin supplies a path, a dialog result and a
 * content id. On OK with a path, the family is loaded in a manual transaction, the
 * bim_plug_content row for that id is marked as downloaded in the SQLite database named by
 * ZUKUPath, and the transaction is committed. The load, the update and the commit sit inside a
 * catch for ApplicationException that shows a message and rethrows.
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
    /// <summary>
    /// This command uses the pair 46 and 254 for both Login and check. Execute does all its work on
    /// the calling thread and returns Succeeded whenever no exception leaves it.
    /// </summary>
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]//指定手动执行事务，才可以修改模型数据
    [Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]//指定手动刷新，才会刷新到界面表现上
    public class ToShowzhaoming : IExternalCommand
    {
        public List<String> user;
    
        //获取的登录版本路径
        [STAThread]
        public String getyizukupath() { 
             // Each call constructs a new ZUKUPath and returns its ConnectionSqlite, which is
             // handed unchanged to SQLiteConnection below.
             ZUKUPath path = new ZUKUPath();
                 return path.ConnectionSqlite; 
        }
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            //判断软件是否登陆
            String loginsql = "select * from BIM_LOGIN where LOGIN_FLAG='1'";
            var loginSet = DbHelperSqlite.Query(loginsql);
         
            // With no flagged row only the login dialog runs, the model is left untouched and the
            // command still reports Succeeded.
            if (loginSet.Tables[0].Rows.Count <= 0)
            {
                using (Login child = new Login(46, 254))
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
                // Indexing row 0 relies on the non-empty count checked above, which came from an
                // earlier, separate query.
                datauser = ds.Tables[0].Rows[0]["BIM_USER_NAME"].ToString();
                datalevel = ds.Tables[0].Rows[0]["BIM_USER_LEVER"].ToString();
                IxlaDex.Util.checkandlogin checkLogin = new IxlaDex.Util.checkandlogin();
                checkLogin.check(46,254);
                String path = checkLogin.getpath;
                IxlaDex.View.ShowWindow showform = checkLogin.getform;
                // getpath and getform are read after check returns. Any DialogResult other than OK
                // ends the command before a transaction is opened.
                if (showform.DialogResult == DialogResult.OK) //符合条件执行
                {
                    Document doc = commandData.Application.ActiveUIDocument.Document;
                    // Both null and the empty string count as no selection; a path made only of
                    // whitespace passes this test and reaches LoadFamily.
                    if (path == "" || path == null)     //无法切图获取网址
                    {
                        MessageBox.Show("未选择");
                    }
                    else
                    {
                        using Transaction transAction1 = new Transaction(doc, "www");
                        // The transaction from the using declaration is disposed when this else
                        // block exits. If it is still started at that point, because an exception
                        // came before Commit, Revit rolls it back.
                        transAction1.Start();
                        // Only ApplicationException and its subclasses are caught here; any other
                        // exception type leaves Execute without the extra message.
                        try
                        {
                            Boolean res = doc.LoadFamily(path);
                            // A false return shows a hint that the family may already be loaded,
                            // then falls through to Commit with no database update.
                            if (res == false)
                            {
                                MessageBox.Show("请查看是否已载入！");
                            }
                            else
                            {
                                String sqlupdate = "update bim_plug_content set download='1' where content_id=@contentId";//localbeng数据表    用于下载使用的
                                using (SQLiteConnection conn = new SQLiteConnection(this.getyizukupath()))
                                {
                                    try
                                    {
                                        conn.Open();
                                        using (var updatecom = new SQLiteCommand(sqlupdate, conn))
                                        {
                                            // A content id that matches no row is not treated as
                                            // an error and still reaches the success message.
                                            updatecom.Parameters.AddWithValue("@contentId", checkLogin.getcontentgotorevit);
                                            var rowsAffected = updatecom.ExecuteNonQuery();
                                            if (rowsAffected > 0) //表示执行成功
                                            {
                                            }
                                        }
                          
                                    }
                                    catch (Exception ex)
                                    {
                                        // The failure is shown and rethrown. If it is an
                                        // ApplicationException, the outer catch shows its own
                                        // message as well, so the user sees two messages, and
                                        // Commit is skipped.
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

            return Autodesk.Revit.UI.Result.Succeeded;
        }



        
    }
    /// <summary>
    /// Same flow as ToShowzhaoming, with 13 and 345 as the pair given to both Login and check.
    /// </summary>
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]//指定手动执行事务，才可以修改模型数据
    [Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]//指定手动刷新，才会刷新到界面表现上
    public class ToShowbeng : IExternalCommand
    {
        public List<String> user;


        //获取的登录版本路径
        [STAThread]
        public String getyizukupath()
        {
            ZUKUPath path = new ZUKUPath();
            return path.ConnectionSqlite;
        }
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {

            //判断软件是否登陆
            String loginsql = "select * from BIM_LOGIN where LOGIN_FLAG='1'";
            var loginSet = DbHelperSqlite.Query(loginsql);

            // A zero count routes to the login dialog only, and nothing is loaded on this run.
            if (loginSet.Tables[0].Rows.Count <= 0)
            {
                using (Login child = new Login(13, 345))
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
                datauser = ds.Tables[0].Rows[0]["BIM_USER_NAME"].ToString();
                datalevel = ds.Tables[0].Rows[0]["BIM_USER_LEVER"].ToString();
                IxlaDex.Util.checkandlogin checkLogin = new IxlaDex.Util.checkandlogin();
                // check drives the selection window; the getpath, getform and getcontentgotorevit
                // values read afterwards are what the rest of Execute consumes.
                checkLogin.check(13, 345);
                String path = checkLogin.getpath;
                IxlaDex.View.ShowWindow showform = checkLogin.getform;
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
                        // Start is called before the try, so an exception thrown by Start itself
                        // is not caught by the ApplicationException handler.
                        transAction1.Start();
                        try
                        {
                            // LoadFamily runs inside the open transaction because it modifies the
                            // document, and Revit refuses document changes made outside a started
                            // transaction.
                            Boolean res = doc.LoadFamily(path);
                            if (res == false)
                            {
                                MessageBox.Show("请查看是否已载入！");
                            }
                            else
                            {
                                String sqlupdate = "update bim_plug_content set download='1' where content_id=@contentId";//localbeng数据表    用于下载使用的
                                using (SQLiteConnection conn = new SQLiteConnection(this.getyizukupath()))
                                {
                                    try
                                    {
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
                                        // Close is called in addition to the using block's own
                                        // disposal. The rethrown exception skips both the success
                                        // message and the Commit below.
                                        conn.Close();
                                        MessageBox.Show("加入失败！");
                                        throw ex;
                                       
                                    }
                                }
                                MessageBox.Show("载入成功");
                            }
                            // Commit is reached after either branch of the LoadFamily check, so a
                            // load that returned false still commits a transaction that holds no
                            // changes.
                            transAction1.Commit();
                        }
                        catch (ApplicationException err)
                        {
                            // This message is shown only for an ApplicationException, which is
                            // then rethrown so that Revit receives it; the transaction is rolled
                            // back on disposal.
                            MessageBox.Show("文件加载失败！请联系管理员");
                            throw err;
                        }
                    }

                }
                
            }

            return Autodesk.Revit.UI.Result.Succeeded;
        }
    }
    /// <summary>
    /// Same flow with the pair 10 and 707. Here Regeneration is listed before Transaction, and
    /// attribute order has no effect on behaviour.
    /// </summary>
    [Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]//指定手动刷新，才会刷新到界面表现上
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]//指定手动执行事务，才可以修改模型数据
    public class ToShowban : IExternalCommand
    {
      
        public List<String> user;
        //获取的登录版本路径
        [STAThread]
        public String getyizukupath()
        {
            ZUKUPath path = new ZUKUPath();
            return path.ConnectionSqlite;
        }
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            //判断软件是否登陆
            String loginsql = "select * from BIM_LOGIN where LOGIN_FLAG='1'";
            var loginSet = DbHelperSqlite.Query(loginsql);

            if (loginSet.Tables[0].Rows.Count <= 0)
            {
                using (Login child = new Login(10, 707))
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
                datauser = ds.Tables[0].Rows[0]["BIM_USER_NAME"].ToString();
                datalevel = ds.Tables[0].Rows[0]["BIM_USER_LEVER"].ToString();
                IxlaDex.Util.checkandlogin checkLogin = new IxlaDex.Util.checkandlogin();
                // The check call with 10 and 707 must come before getpath and getform are read.
                checkLogin.check(10, 707);
                String path = checkLogin.getpath;
                IxlaDex.View.ShowWindow showform = checkLogin.getform;
                if (showform.DialogResult == DialogResult.OK) //符合条件执行
                {
                    Document doc = commandData.Application.ActiveUIDocument.Document;
                    // A null or empty path only shows a message, and no transaction is opened.
                    if (path == "" || path == null)     //无法切图获取网址
                    {
                        MessageBox.Show("未选择");
                    }
                    else
                    {
                        using Transaction transAction1 = new Transaction(doc, "www");
                        transAction1.Start();
                        try
                        {
                            Boolean res = doc.LoadFamily(path);
                            if (res == false)
                            {
                                MessageBox.Show("请查看是否已载入！");
                            }
                            else
                            {
                                String sqlupdate = "update bim_plug_content set download='1' where content_id=@contentId";//localbeng数据表    用于下载使用的
                                // A new connection is opened on each run from getyizukupath and is
                                // disposed by the using block, even when the catch rethrows.
                                using (SQLiteConnection conn = new SQLiteConnection(this.getyizukupath()))
                                {
                                    try
                                    {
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
                                        conn.Close();
                                        MessageBox.Show("加入失败！");
                                        throw ex;
                                       
                                    }
                                }
                                MessageBox.Show("载入成功");
                            }
                            // Commit runs whether LoadFamily returned true or false, as long as
                            // nothing was thrown.
                            transAction1.Commit();
                        }
                        catch (ApplicationException err)
                        {
                            MessageBox.Show("文件加载失败！请联系管理员");
                           
                            // Rethrowing lets the exception leave Execute, so the return of
                            // Succeeded below is not reached.
                            throw err;
                        }
                    }

                }
              
            }

            // Reached on every path that did not throw, including a missing login, a dialog closed
            // without OK, an empty path and a failed load.
            return Autodesk.Revit.UI.Result.Succeeded;
        }
        
    }
}
