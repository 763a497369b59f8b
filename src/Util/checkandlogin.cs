/*
 * Shows the family catalogue for a module number and keeps the user's pick for the calling
 * command. check reads the logged-in user from the local SQLite BIM_LOGIN table and counts that
 * user's pending content updates in MySQL. When any exist, it offers them in a Progress_bar
 * dialog. It then turns ob into a comma-separated descriptor, opens View.ShowWindow modally and
 * copies the chosen path and content id into fields. getpath, getcontentgotorevit and getform hold
 * meaningful values only after check has returned, and isReload must be set before check to skip
 * the update query.
 */
using System;
using System.Linq;
using Maticsoft.DBUtility;
using MySql.Data.MySqlClient;
using System.Data;

namespace IxlaDex.Util
{
    class checkandlogin
    {

        /// <summary>
        /// Null until check runs a matching branch; afterwards it holds whatever ShowWindow.paths
        /// contained when the window closed, and the shown callers treat an empty or null value as
        /// no selection.
        /// </summary>
        private String path;//定义地址
        /// <summary>
        /// Zero on a fresh instance; both commands concatenate it into their download-flag update.
        /// </summary>
        private int contentgotorevit;//定义列表页面点击载入按钮的ID
        public String getpath
        {
            get { return path; }

        }

        public int getcontentgotorevit
        {
            get { return contentgotorevit; }
        }

        
        /// <summary>
        /// Public and also exposed through getform; it is assigned before the window is shown, so
        /// it refers to the same window whose DialogResult callers read after it closes.
        /// </summary>
        public View.ShowWindow form;
        public View.ShowWindow getform { get { return form; } }

        /// <summary>
        /// Nothing is set up here; all state comes from check.
        /// </summary>
        public checkandlogin()
        {

        }
        //定义变量用来判断是否为重新在更新页面点击的加载页面
        public  bool isReload = false;

        //传参：对应具体类型的id   编号
        public void check(int ob ,Int32 num)
        {        
           string sql3 = "select * from BIM_LOGIN where LOGIN_FLAG='1'";
           DataSet dt3 = DbHelperSqlite.Query(sql3);
           string sql2 = "select * FROM BIM_LOGIN WHERE LOGIN_FLAG='1' ";
           DataSet dt7 = DbHelperSqlite.Query(sql2);
           string userName ="";
           string userId = "";
           string userLevel = "";
           // Rows[0] needs at least one BIM_LOGIN row with LOGIN_FLAG '1' and throws when there is
           // none, which is why both commands call check only in the branch where that query
           // returned rows. When several rows match, the first one returned is used.
           userName = dt7.Tables[0].Rows[0]["BIM_USER_NAME"].ToString();
           userLevel = dt7.Tables[0].Rows[0]["BIM_USER_LEVER"].ToString();
           // The user id is the only value the update query needs; name and level go only to the
           // Progress_bar labels.
           userId = dt7.Tables[0].Rows[0]["BIM_USER_ID"].ToString();
           // When isReload is true the update check is skipped, which keeps the update prompt from
           // reopening while the catalogue is reopened from the update page.
           if (!isReload)
           {
               string sqlUP;
               sqlUP = "select count(*)";
               sqlUP += "from bim_wu_collection bw ";
               // A version row is linked to a collection entry by dropping the last four
               // characters of CONTENT_VERSION_ID: a version id of 11 characters keeps its first
               // 7, and those must equal bw.CONTENT_ID.
               sqlUP += "LEFT JOIN bim_content_version bcv on SUBSTR(bcv.CONTENT_VERSION_ID,1, length(bcv.CONTENT_VERSION_ID)-4) =  bw.CONTENT_ID ";
               sqlUP += "LEFT JOIN bim_categories bg on bg.CATEGORIES_ID=bcv.CATEGORIES_ID ";
               sqlUP += "LEFT JOIN BIM_CONTENT_ATTACHMENT_VERSION bca on bca.CONTENT_VERSION_ID = bcv.CONTENT_VERSION_ID ";
               // These WHERE conditions test columns of bcv and bca, so rows where a LEFT JOIN
               // found no match carry NULLs there and drop out; the count therefore covers only
               // entries with an rfa attachment version that meets every flag.
               sqlUP += "where bw.DEL_FLAG = 0 and bcv.PUBLISHING_FLAG=0 and bw.UPDATE_ACCESS=0 and bca.CONTENT_ATTACHMENT_TYPE='rfa' and bw.WEB_USER_ID=@userId";
               // The user id is bound as the @userId parameter rather than placed in the SQL text.
               DataSet dtUP = DbHelperMySQL.Query(sqlUP, new MySqlParameter("@userId", userId));
               // count(*) yields exactly one row and one column, so Rows[0][0] exists; a user with
               // no pending updates gives 0.
               int upcount = int.Parse(dtUP.Tables[0].Rows[0][0].ToString());
               if (upcount > 0)
               {
                    // The dialog receives the user's id, name and level through its labels; check
                    // does not read its result, and the catalogue opens next whether or not the
                    // user chose to update.
                    Progress_bar bar = new Progress_bar();
                    bar.label3.Text = userId;
                    bar.label4.Text = userName;
                    bar.label5.Text = userLevel;
                    bar.label2.Text = "检测到后台有更新的数据，是否更新？";
                    bar.ShowDialog();
                    // Disposed here because a form closed after ShowDialog is not disposed
                    // automatically.
                    bar.Dispose();
               }   
           }
           
             // Each branch below does the same steps and differs only in the descriptor string,
             // while num is passed through unchanged. An ob with no branch, such as 25, opens no
             // window and leaves path, contentgotorevit and form as they were, which is null, 0
             // and null on a fresh instance.
             if (ob == 1)
             {
                 // 第一个：模块大类的   第二个：模块子类的    最后一个单词 ：对应后台rvt模块的默认类型名字
                 string s = "门,建筑专业族,类型";
                 // The local form shadows the field of the same name, so this.form is needed to
                 // publish the window to getform.
                 View.ShowWindow form = new View.ShowWindow(num,s);
                 this.form = form;
                 form.ShowDialog();
                 // paths is read only after ShowDialog returns, once the user has closed the
                 // window.
                 this.path = form.paths;
                 contentgotorevit = form.getcontentgotorevit;
                 
             }
             else if (ob == 2)
             {
                 string s = "窗,建筑专业族,类型";
                 View.ShowWindow form = new View.ShowWindow(num, s);
                 this.form = form;
                 form.ShowDialog();
                 this.path = form.paths;
                 contentgotorevit = form.getcontentgotorevit;
             }
             else if (ob == 3)
             {
                 //打开界面窗口
                 string s = "家具,建筑专业族,类型";
                 View.ShowWindow form = new View.ShowWindow(num, s);
                 this.form = form;
                 form.ShowDialog();
                 //获取载入路径
                 this.path = form.paths;
                 //获取列表参数
                 contentgotorevit = form.getcontentgotorevit;
             }
             else if (ob == 4)
             {
                 string s = "栏杆,建筑专业族,类型";
                 View.ShowWindow form = new View.ShowWindow(num, s);
                 this.form = form;
                 form.ShowDialog();
                 this.path = form.paths;
                 contentgotorevit = form.getcontentgotorevit;
             }
             else if (ob == 5)
             {
                 string s = "扶手,建筑专业族,类型";
                 View.ShowWindow form = new View.ShowWindow(num, s);
                 this.form = form;
                 form.ShowDialog();
                 this.path = form.paths;
                 contentgotorevit = form.getcontentgotorevit;
             }
             else if (ob == 22)
             {
                 // ob 22 sits out of numeric order, which changes nothing because each test
                 // compares against a distinct value.
                 string s = "二维标记族,建筑专业族,类型";
                 View.ShowWindow form = new View.ShowWindow(num, s);
                 this.form = form;
                 form.ShowDialog();
                 this.path = form.paths;
                 contentgotorevit = form.getcontentgotorevit;
             }
             else if (ob == 6)
             {
                 string s = "幕墙,建筑专业族,类型";
                 View.ShowWindow form = new View.ShowWindow(num, s);
                 this.form = form;
                 form.ShowDialog();
                 this.path = form.paths;
                 contentgotorevit = form.getcontentgotorevit;
             }
             else if (ob == 23)
             {
                 // ob 23 and ob 7 build the same descriptor text, so both pass identical input to
                 // ShowWindow.
                 string s = "轮廓,建筑专业族,类型";
                 View.ShowWindow form = new View.ShowWindow(num, s);
                 this.form = form;
                 form.ShowDialog();
                 this.path = form.paths;
                 contentgotorevit = form.getcontentgotorevit;
             }
             else if (ob == 7)
             {
                 string s = "轮廓,建筑专业族,类型";
                 View.ShowWindow form = new View.ShowWindow(num, s);
                 this.form = form;
                 form.ShowDialog();
                 this.path = form.paths;
                 contentgotorevit = form.getcontentgotorevit;
             }
             else if (ob == 8)
             {
                 // ob 8 is the value ToShowliang passes, together with num 704.
                 string s = "梁,结构专业族,类型";
                 View.ShowWindow form = new View.ShowWindow(num, s);
                 this.form = form;
                 form.ShowDialog();
                 this.path = form.paths;
                 contentgotorevit = form.getcontentgotorevit;
             }
             else if (ob == 9)
             {
                 string s = "柱,结构专业族,类型";
                 View.ShowWindow form = new View.ShowWindow(num, s);
                 this.form = form;
                 form.ShowDialog();
                 this.path = form.paths;
                 contentgotorevit = form.getcontentgotorevit;
             }

             else if (ob == 10)
             {
                 string s = "桩,结构专业族,类型";
                 View.ShowWindow form = new View.ShowWindow(num, s);
                 this.form = form;
                 form.ShowDialog();
                 this.path = form.paths;
                 contentgotorevit = form.getcontentgotorevit;
             }
             else if (ob == 11)
             {
                 // ob 11 and ob 12 also share one descriptor.
                 string s = "基础,结构专业族,类型";
                 View.ShowWindow form = new View.ShowWindow(num, s);
                 this.form = form;
                 form.ShowDialog();
                 this.path = form.paths;
                 contentgotorevit = form.getcontentgotorevit;
             }
             else if (ob == 12)
             {
                 string s = "基础,结构专业族,类型";
                 View.ShowWindow form = new View.ShowWindow(num, s);
                 this.form = form;
                 form.ShowDialog();
                 this.path = form.paths;
                 contentgotorevit = form.getcontentgotorevit;
             }
             else if (ob == 13)
             {
                 // This descriptor and the one for ob 24 start with a comma, so the text before
                 // their first comma is empty and four more fields follow, as in ob 14.
                 string s = ",换热器,采暖系统,暖通专业族,类型";
                 View.ShowWindow form = new View.ShowWindow(num, s);
                 this.form = form;
                 form.ShowDialog();
                 this.path = form.paths;
                 contentgotorevit = form.getcontentgotorevit;
             }
             else if (ob == 24)
             {
                 string s = ",暖通水阀门,采暖系统,暖通专业族,类型";
                 View.ShowWindow form = new View.ShowWindow(num, s);
                 this.form = form;
                 form.ShowDialog();
                 this.path = form.paths;
                 contentgotorevit = form.getcontentgotorevit;
             }

             else if (ob == 14)
             {
                 // The heating, ventilation and plumbing descriptors carry four fields, adding a
                 // system name between the family name and the discipline.
                 string s = "暖通管路附件,采暖系统,暖通专业族,类型";
                 View.ShowWindow form = new View.ShowWindow(num, s);
                 this.form = form;
                 form.ShowDialog();
                 this.path = form.paths;
                 contentgotorevit = form.getcontentgotorevit;
             }
             else if (ob == 15)
             {
                 string s = "风机,通风系统,暖通专业族,类型";
                 View.ShowWindow form = new View.ShowWindow(num, s);
                 this.form = form;
                 form.ShowDialog();
                 this.path = form.paths;
                 contentgotorevit = form.getcontentgotorevit;
             }
             else if (ob == 16)
             {
                 string s = "风口,通风系统,暖通专业族,类型";
                 View.ShowWindow form = new View.ShowWindow(num, s);
                 this.form = form;
                 form.ShowDialog();
                 this.path = form.paths;
                 contentgotorevit = form.getcontentgotorevit;
             }
             else if (ob == 17)
             {
                 string s = "制冷机,空气调节系统,暖通专业族,类型";
                 View.ShowWindow form = new View.ShowWindow(num, s);
                 this.form = form;
                 form.ShowDialog();
                 this.path = form.paths;
                 contentgotorevit = form.getcontentgotorevit;
             }
             else if (ob == 18)
             {
                 string s = "组合式空调机组,空气调节系统,暖通专业族,类型";
                 View.ShowWindow form = new View.ShowWindow(num, s);
                 this.form = form;
                 form.ShowDialog();
                 this.path = form.paths;
                 contentgotorevit = form.getcontentgotorevit;
             }
             else if (ob == 19)
             {
                 string s = "风机盘管,空气调节系统,暖通专业族,类型";
                 View.ShowWindow form = new View.ShowWindow(num, s);
                 this.form = form;
                 form.ShowDialog();
                 this.path = form.paths;
                 contentgotorevit = form.getcontentgotorevit;
             }
             else if (ob == 20)
             {
                 string s = "给水阀门,给水系统,给排水专业族,类型";
                 View.ShowWindow form = new View.ShowWindow(num, s);
                 this.form = form;
                 form.ShowDialog();
                 this.path = form.paths;
                 contentgotorevit = form.getcontentgotorevit;
             }
             else if (ob == 21)
             {
                 string s = "排水阀门,排水系统,给排水专业族,类型";
                 View.ShowWindow form = new View.ShowWindow(num, s);
                 this.form = form;
                 form.ShowDialog();
                 this.path = form.paths;
                 contentgotorevit = form.getcontentgotorevit;
             }
             else if (ob == 40)
             {
                 string s = "给水水泵,给水系统,暖通专业族,类型";
                 View.ShowWindow form = new View.ShowWindow(num, s);
                 this.form = form;
                 form.ShowDialog();
                 this.path = form.paths;
                 contentgotorevit = form.getcontentgotorevit;
             }
             else if (ob == 41)
             {
                 string s = "排水水泵,给水系统,暖通专业族,类型";
                 View.ShowWindow form = new View.ShowWindow(num, s);
                 this.form = form;
                 form.ShowDialog();
                 this.path = form.paths;
                 contentgotorevit = form.getcontentgotorevit;
             }
             else if (ob == 42)
             {
                 string s = "地漏,给水系统,暖通专业族,类型";
                 View.ShowWindow form = new View.ShowWindow(num, s);
                 this.form = form;
                 form.ShowDialog();
                 this.path = form.paths;
                 contentgotorevit = form.getcontentgotorevit;
             }
             else if (ob == 43)
             {
                 string s = "消火栓设备,给水系统,暖通专业族,类型";
                 View.ShowWindow form = new View.ShowWindow(num, s);
                 this.form = form;
                 form.ShowDialog();
                 this.path = form.paths;
                 contentgotorevit = form.getcontentgotorevit;
             }
             else if (ob == 44)
             {
                 // ob 44 is the value ToShowkaiguan passes, together with num 225.
                 string s = "配电柜,电气专业族,类型";
                 View.ShowWindow form = new View.ShowWindow(num, s);
                 this.form = form;
                 form.ShowDialog();
                 this.path = form.paths;
                 contentgotorevit = form.getcontentgotorevit;
             }
             else if (ob == 45)
             {
                 string s = "配电箱,电气专业族,类型";
                 View.ShowWindow form = new View.ShowWindow(num,s);
                 this.form = form;
                 form.ShowDialog();
                 this.path = form.paths;
                 contentgotorevit = form.getcontentgotorevit;
             }
             else if (ob == 46)
             {
                 string s = "照明灯具,电气专业族,类型";
                 View.ShowWindow form = new View.ShowWindow(num, s);
                 this.form = form;
                 form.ShowDialog();
                 this.path = form.paths;
                 contentgotorevit = form.getcontentgotorevit;
             }
             else if (ob == 47)
             {
                 string s = "广播系统,电气专业族,类型";
                 View.ShowWindow form = new View.ShowWindow(num, s);
                 this.form = form;
                 form.ShowDialog();
                 this.path = form.paths;
                 contentgotorevit = form.getcontentgotorevit;
             }
             else if (ob == 48)
             {
                 // The descriptor for ob 48 has four fields, while ob 49 below, under the same
                 // discipline, has three.
                 string s = "消防控制系统,自动报警系统,楼宇自动化族,类型";
                 View.ShowWindow form = new View.ShowWindow(num, s);
                 this.form = form;
                 form.ShowDialog();
                 this.path = form.paths;
                 contentgotorevit = form.getcontentgotorevit;
             }
             else if (ob == 49)
             {
                 string s = "电梯系统,楼宇自动化族,类型";
                 View.ShowWindow form = new View.ShowWindow(num, s);
                 this.form = form;
                 form.ShowDialog();
                 this.path = form.paths;
                 contentgotorevit = form.getcontentgotorevit;
             }
             else if (ob == 50)
             {
                 // The last branch has only two fields and no discipline part.
                 string s = "专业设备,类型";
                 View.ShowWindow form = new View.ShowWindow(num, s);
                 this.form = form;
                 form.ShowDialog();
                 this.path = form.paths;
                 contentgotorevit = form.getcontentgotorevit;
             }

        }



    }
}
