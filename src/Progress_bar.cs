/*
 * Copies one user's not-yet-synced collection records from a MySQL server into local SQLite
 * tables: plugin rows, content info, pictures, parameters and the full category table. It also
 * drives a progress bar and a status label as it goes. The Yes button checks the connection,
 * starts a file download, disables both buttons and calls updateData on the same thread. The No
 * button just closes the dialog. updateData runs six stages in a fixed order, and a shared flag
 * lets any failed stage skip all later ones. On success the server collections are marked
 * update_access=1; on failure six local tables are emptied and those server flags are reset to 0.
 */
namespace IxlaDex
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Linq;
    using System.Net;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using IxlaDex.Util;

    /// <summary>
    /// Dialog form whose work starts in yes_Click. The hidden public label3 must hold a numeric
    /// user id before Yes is clicked, because every user-scoped query reads it through getUserId.
    /// </summary>
    public class Progress_bar : Form
    {
        /// <summary>
        /// Static, so it is filled once, when the type is first initialised, from a fresh ZUKUPath
        /// instance's ConnectionMySQL.
        /// </summary>
        public static string connectionString = getConnectionMySQL();
        /// <summary>
        /// Designer container; Dispose releases it only when it is not null.
        /// </summary>
        private IContainer components = null;
        private Label label1;
        /// <summary>
        /// Public labels so the owning form can fill them after construction; InitializeComponent
        /// creates label3 to label5 hidden.
        /// </summary>
        public Label label2;
        public Label label3;
        public Label label4;
        public Label label5;
        /// <summary>
        /// Public so callers can read the bar; updateData sets its range to 0..100 and moves it.
        /// </summary>
        public ProgressBar progressBar1;
        private Button yes;
        private Button no;
        /// <summary>
        /// Windows wininet function that returns whether the machine has a network connection and
        /// writes connection-type flags to its out parameter.
        /// </summary>
        [DllImport("wininet.dll")]
        private static extern bool InternetGetConnectedState(out int connectionDescription, int reservedValue);
        /// <summary>
        /// Returns the user id that the owning form is expected to have written into label3.
        /// </summary>
        public int getUserId()
        {
            // int.Parse throws FormatException on the designer text or any non-numeric value;
            // inside updateData that exception reaches the outer catch.
            return int.Parse(this.label3.Text);
        }
        public static string getConnectionMySQL()
        {
            // A new ZUKUPath is created on each call; only its ConnectionMySQL value is returned.
            ZUKUPath path = new ZUKUPath();
            return path.ConnectionMySQL;
        }

        /// <summary>
        /// Prepares a value for a quoted SQL literal such as '...'.
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Every single quote is doubled, e.g. a'b becomes a''b; null is returned as null
            // rather than as an empty string.
            return value == null ? null : value.Replace("'", "''");
        }

        private bool IsConnected()
        {
            // The reserved argument must be 0 for this API; the connection-type flags are
            // discarded and only the bool result is returned.
            int Description = 0;
            return InternetGetConnectedState(out Description, 0);
        }


        /// <summary>
        /// All controls exist only after InitializeComponent, so the public labels can be filled
        /// only once the constructor has returned.
        /// </summary>
        public Progress_bar()
        {
            this.InitializeComponent();
        }

        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            // A null Owner casts to null, while an Owner of any other form type throws
            // InvalidCastException.
            ShowcontentForms owner = (ShowcontentForms)this.Owner;
        }

        /// <summary>
        /// Wired to Load in InitializeComponent; it has no body, so opening the dialog does nothing
        /// until Yes is clicked.
        /// </summary>
        private void Progress_bar_Load(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Each stage reads from MySQL through DbHelperMySQL and writes locally through
        /// DbHelperSqlite. A stage counts as done only when ExecuteSqlTran returns the expected
        /// count: the queued statement count, or the result row count for the first stage. Existing
        /// local rows are replaced by delete-then-insert: the delete runs at once, outside the
        /// batch, and the insert is queued only if the delete removed at least one row. Progress
        /// moves in small capped steps inside a stage and snaps to a fixed value at its end: 17,
        /// 35, 44, 65, 80, 95, then 100.
        /// </summary>
        public void updateData()
        {
            this.label2.Text = "正在更新数据，请稍候.....";
            // The range is set before any increment. Every step is guarded by a cap below 100, so
            // the largest reachable value before a snap is 94 + 4 = 98, inside Maximum.
            this.progressBar1.Minimum = 0;
            this.progressBar1.Maximum = 100;
            try
            {
                // Carries success from stage to stage; each later stage is entered only while it
                // is still true.
                bool flag = false;
                DataSet dataSet_collection = new DataSet();
                string sql_collection = "select ";
                sql_collection += "bw.WEB_USER_ID,bw.CONTENT_ID,bcv.CONTENT_NAME,bg.CATEGORIES_ID,";
                sql_collection += "bcv.UPDATE_DATE,bw.CONTENT_TYPE,bw.CONTENT_VERSION_ID,bg.CATEGORIES_NAME,";
                sql_collection +="bca.CONTENT_ATTACHMENT_LINK,bcv.CATEGORIES_ALL_LEVEL_ID,bw.WU_COLLECTION_ID,bg.CATEGORIES_DEPTH,bcv.CATEGORIES_ALL_LEVEL_NAME,bca.CONTENT_ATTACHMENT_TYPE ";  
                sql_collection += "from bim_wu_collection bw ";
                // The join drops the last four characters of CONTENT_VERSION_ID to get the content
                // id, e.g. version id 12340001 matches CONTENT_ID 1234. Several versions of one
                // content can therefore return several rows for the same collection.
                sql_collection += "LEFT JOIN bim_content_version bcv on SUBSTR(bcv.CONTENT_VERSION_ID,1, length(bcv.CONTENT_VERSION_ID)-4) =  bw.CONTENT_ID ";
                sql_collection += "LEFT JOIN bim_categories bg on bg.CATEGORIES_ID=bcv.CATEGORIES_ID ";
                sql_collection += "LEFT JOIN BIM_CONTENT_ATTACHMENT_VERSION bca on bca.CONTENT_VERSION_ID = bcv.CONTENT_VERSION_ID ";
                // Only rows for the current user with DEL_FLAG=0, PUBLISHING_FLAG=0,
                // UPDATE_ACCESS=0 and an rfa attachment are returned. Successful runs set
                // UPDATE_ACCESS to 1, so they leave this result on the next run.
                sql_collection = sql_collection + "where bw.DEL_FLAG = 0 and bcv.PUBLISHING_FLAG=0 and bw.UPDATE_ACCESS=0 and bca.CONTENT_ATTACHMENT_TYPE='rfa' and bw.WEB_USER_ID=" + this.getUserId();
                // Table 0 holds the rows, and the column indexes used below follow the select
                // list, e.g. 0 is WEB_USER_ID, 1 is CONTENT_ID and 10 is WU_COLLECTION_ID.
                dataSet_collection = Maticsoft.DBUtility.DbHelperMySQL.Query(sql_collection);
                if (this.progressBar1.Value < 20)
                {
                    // When updateData runs from yes_Click on a fresh dialog, the bar is still at
                    // 0, so this moves it to 3.
                    this.progressBar1.Value += 3;
                }
                string sql_plugInsert = "";
                // An empty result means nothing is waiting to sync; the else branch at the end
                // finishes the bar and closes without writing anywhere.
                if (dataSet_collection.Tables[0].Rows.Count > 0)
                {
                    flag = true;
                    List<string> contentIds = new List<string>();
                    List<string> collectionIds = new List<string>();
                    // contentIds and collectionIds stay parallel to the result rows: entry j of each
                    // belongs to row j. The first stage walks the rows; the later ones walk each
                    // content once.
                    for (int i = 0; i < dataSet_collection.Tables[0].Rows.Count; i++)
                    {
                        contentIds.Add(dataSet_collection.Tables[0].Rows[i][1].ToString());
                        collectionIds.Add(dataSet_collection.Tables[0].Rows[i][10].ToString());
                    }
                    if (flag)
                    {
                        // One insert per result row goes into bim_plug_content, matched locally by
                        // content_id plus web_user_id; the download and oftenuse columns are
                        // always written as '0'.
                        List<string> plugCommandTexts = new List<string>();
                        for (int j = 0; j < contentIds.Count; j++)
                        {
                            string webId = EscapeSql(dataSet_collection.Tables[0].Rows[j][0].ToString());
                            string content_id = EscapeSql(dataSet_collection.Tables[0].Rows[j][1].ToString());
                            string content_name = dataSet_collection.Tables[0].Rows[j][2].ToString();
                            string content_name_new = content_name.Replace("'", "''");
                            string categories_id = EscapeSql(dataSet_collection.Tables[0].Rows[j][3].ToString());
                            string update_date = EscapeSql(dataSet_collection.Tables[0].Rows[j][4].ToString());
                            // Parsed to int and concatenated without quotes; a non-numeric value
                            // throws FormatException into the outer catch.
                            var content_type = int.Parse(dataSet_collection.Tables[0].Rows[j][5].ToString());
                            string content_version_id = EscapeSql(dataSet_collection.Tables[0].Rows[j][6].ToString());
                            string categories_name = EscapeSql(dataSet_collection.Tables[0].Rows[j][7].ToString());
                            string content_attachment_link = EscapeSql(dataSet_collection.Tables[0].Rows[j][8].ToString());
                            string categories_all_level_id = EscapeSql(dataSet_collection.Tables[0].Rows[j][9].ToString());
                            string categories_depth = EscapeSql(dataSet_collection.Tables[0].Rows[j][11].ToString());
                            string categories_all_level_name = EscapeSql(dataSet_collection.Tables[0].Rows[j][12].ToString());
                            string content_attachment_type = EscapeSql(dataSet_collection.Tables[0].Rows[j][13].ToString());
                            string sql_plugSerch = "select count(*) from bim_plug_content where content_id='" + content_id + "' and web_user_id='" + webId + "'";
                            // Reads the local SQLite table, which still reflects its state before
                            // this run, because the queued inserts only execute in ExecuteSqlTran
                            // after the loop.
                            DataSet dataSet_plug = Maticsoft.DBUtility.DbHelperSqlite.Query(sql_plugSerch);
                            int logins = int.Parse(dataSet_plug.Tables[0].Rows[0][0].ToString());
                            // A count of 0 means the content is not stored locally yet for this
                            // user, so a plain insert is queued.
                            if (logins <= 0)
                            {
                                sql_plugInsert = "insert into bim_plug_content(web_user_id,content_id,content_name,categories_id,update_date,content_type,download,oftenuse,content_version_id,categories_name,content_attachment_link,categories_all_level_id,categories_depth,categories_all_level_name,content_attachment_type) " + string.Concat(new object[]
								{
									"values('",
									webId,
									"','",
									content_id,
									"','",
									content_name_new,
									"','",
									categories_id,
									"','",
									update_date,
									"','",
									content_type,
									"','0','0','",
									content_version_id,
									"','",
									categories_name,
									"','",
									content_attachment_link,
									"','",
									categories_all_level_id,
									"','",
									categories_depth,
									"','",
									categories_all_level_name,
									"','",
									content_attachment_type,
									"')"
								});
                                plugCommandTexts.Add(sql_plugInsert);
                                // Caps per-row steps below this stage's end value, e.g. from 15
                                // one step reaches 17 and later rows add nothing.
                                if (this.progressBar1.Value < 17)
                                {
                                    this.progressBar1.Value += 2;
                                }
                            }
                            else
                            {
                                // Runs immediately through ExecuteSql rather than in the later
                                // transaction. If it removes nothing, no insert is queued for this
                                // row.
                                string sql_plugDelete = "delete from bim_plug_content where content_id='" + content_id + "' and web_user_id='" + webId + "'";
                                int num = Maticsoft.DBUtility.DbHelperSqlite.ExecuteSql(sql_plugDelete);
                                if (num > 0)
                                {
                                    sql_plugInsert = "insert into bim_plug_content(web_user_id,content_id,content_name,categories_id,update_date,content_type,download,oftenuse,content_version_id,categories_name,content_attachment_link,categories_all_level_id,categories_depth,categories_all_level_name,content_attachment_type) " + string.Concat(new object[]
									{
										"values('",
										webId,
										"','",
										content_id,
										"','",
										content_name_new,
										"','",
										categories_id,
										"','",
										update_date,
										"','",
										content_type,
										"','0','0','",
										content_version_id,
										"','",
										categories_name,
										"','",
										content_attachment_link,
										"','",
										categories_all_level_id,
										"','",
										categories_depth,
										"','",
										categories_all_level_name,
										"','",
										content_attachment_type,
										"')"
									});
                                    plugCommandTexts.Add(sql_plugInsert);
                                    if (this.progressBar1.Value < 17)
                                    {
                                        this.progressBar1.Value += 2;
                                    }
                                }
                            }
                        }
                        // All queued inserts run as one SQLite batch through ExecuteSqlTran.
                        int i2 = Maticsoft.DBUtility.DbHelperSqlite.ExecuteSqlTran(plugCommandTexts);
                        // Compared with contentIds.Count, which here still has one entry per
                        // result row. A row whose delete removed nothing leaves the queued total
                        // short, so the stage fails. Example: 3 new rows queue 3 inserts; if
                        // ExecuteSqlTran returns 3 the bar snaps to 17.
                        if (i2 == contentIds.Count)
                        {
                            flag = true;
                            this.label2.Text = "族数据更新完成";
                            this.progressBar1.Value = 17;
                        }
                        else
                        {
                            flag = false;
                        }
                    }
                    // From here contentIds holds each content once, with first occurrences kept in
                    // order, so the info, picture and parameter stages query each content once.
                    // collectionIds is not reduced, and the final update and the reset use every
                    // row.
                    contentIds = contentIds.Distinct().ToList();
                    if (flag)
                    {
                        List<string> infoCommandTexts = new List<string>();
                        DataSet dataSet_info = new DataSet();
                        for (int j = 0; j < contentIds.Count; j++)
                        {
                            // int.Parse throws on a non-numeric id; the parsed number goes into
                            // the MySQL where clause unquoted.
                            int content_ID = int.Parse(contentIds[j]);
                            string sql_infoSerch = "select ";
                            sql_infoSerch += "bc.CONTENT_ID ,bc.CONTENT_NAME,bt.CATEGORIES_ID,bt.CATEGORIES_NAME,bm.MANUFACTURERS_NAME,br.BRAND_NAME,bc.GREEN_BUILDING_FLG,bc.CONTENT_DESCRIPTION ";
                            sql_infoSerch += "from bim_content bc  ";
                            sql_infoSerch += "LEFT JOIN bim_categories bt on bt.CATEGORIES_ID=bc.CATEGORIES_ID  ";
                            sql_infoSerch += "LEFT JOIN bim_brand br on br.BRAND_ID=bc.BRAND_ID  ";
                            sql_infoSerch += "LEFT JOIN bim_wu_collection bwc on bwc.CONTENT_ID=bc.CONTENT_ID  ";
                            sql_infoSerch += "LEFT JOIN bim_manufacturers bm on bm.WEB_USER_ID=bwc.WEB_USER_ID  ";
                            // Only contents with SHARE_FLG = 1 and PUBLISH_FLG = 3 return a row.
                            // For any other content nothing is queued, and the stage still counts
                            // as done when the batch result matches infoCommandTexts.
                            sql_infoSerch = sql_infoSerch + "where bwc.DEL_FLAG = 0 and bc.SHARE_FLG = 1 and bc.PUBLISH_FLG = 3 and bc.CONTENT_ID=" + content_ID + " and bwc.WEB_USER_ID=" + this.getUserId();
                            dataSet_info = Maticsoft.DBUtility.DbHelperMySQL.Query(sql_infoSerch);
                            // Each content adds 3 and each queued insert adds 2 while below 29,
                            // e.g. from 17: 20, 22, 25, 27, 30. The stage then snaps to 35.
                            if (this.progressBar1.Value < 29)
                            {
                                this.progressBar1.Value += 3;
                            }
                            string sql_infoInsert = "";
                            // Only row 0 is used even if the joins return more than one row for
                            // this content.
                            if (dataSet_info.Tables[0].Rows.Count > 0)
                            {
                                string content_ID2 = EscapeSql(dataSet_info.Tables[0].Rows[0][0].ToString());
                                string content_Name = dataSet_info.Tables[0].Rows[0][1].ToString();
                                string content_Name_New = content_Name.Replace("'", "''");
                                string categories_ID = EscapeSql(dataSet_info.Tables[0].Rows[0][2].ToString());
                                string categories_Name = EscapeSql(dataSet_info.Tables[0].Rows[0][3].ToString());
                                string manufacturers_Name = EscapeSql(dataSet_info.Tables[0].Rows[0][4].ToString());
                                string brand_Name = EscapeSql(dataSet_info.Tables[0].Rows[0][5].ToString());
                                // bool.Parse accepts only True or False text, ignoring case and
                                // surrounding spaces; other text, such as 1, throws
                                // FormatException. The parsed bool is written back into the SQL as
                                // True or False.
                                bool green_Building_Flg = bool.Parse(dataSet_info.Tables[0].Rows[0][6].ToString());
                                string content_Description = EscapeSql(dataSet_info.Tables[0].Rows[0][7].ToString());
                                // Local rows in bim_content_info are matched by content_id alone,
                                // not by user.
                                string content_info = "select count(*) from bim_content_info where content_id='" + content_ID2 + "'";
                                DataSet dataSet_infoCount = Maticsoft.DBUtility.DbHelperSqlite.Query(content_info);
                                int content_InfoCount = int.Parse(dataSet_infoCount.Tables[0].Rows[0][0].ToString());
                                if (content_InfoCount <= 0)
                                {
                                    sql_infoInsert = "insert into bim_content_info(content_id,content_name,categories_id,categories_name,manufacturers_name,brand_name,green_building_flg,content_description) " + string.Concat(new object[]
									{
										"values('",
										content_ID2,
										"','",
										content_Name_New,
										"','",
										categories_ID,
										"','",
										categories_Name,
										"','",
										manufacturers_Name,
										"','",
										brand_Name,
										"','",
										green_Building_Flg,
										"','",
										content_Description,
										"')"
									});
                                    infoCommandTexts.Add(sql_infoInsert);
                                    if (this.progressBar1.Value < 29)
                                    {
                                        this.progressBar1.Value += 2;
                                    }
                                }
                                else
                                {
                                    // Runs at once, outside the batch, just like the plugin
                                    // delete; an insert is queued only if rows were removed.
                                    string sql_infoDelete = "delete from bim_content_info where content_id='" + content_ID2 + "'";
                                    int i = Maticsoft.DBUtility.DbHelperSqlite.ExecuteSql(sql_infoDelete);
                                    if (i > 0)
                                    {
                                        sql_infoInsert = "insert into bim_content_info(content_id,content_name,categories_id,categories_name,manufacturers_name,brand_name,green_building_flg,content_description) " + string.Concat(new object[]
										{
											"values('",
											content_ID2,
											"','",
											content_Name_New,
											"','",
											categories_ID,
											"','",
											categories_Name,
											"','",
											manufacturers_Name,
											"','",
											brand_Name,
											"','",
											green_Building_Flg,
											"','",
											content_Description,
											"')"
										});
                                        infoCommandTexts.Add(sql_infoInsert);
                                        if (this.progressBar1.Value < 29)
                                        {
                                            this.progressBar1.Value += 2;
                                        }
                                    }
                                }
                            }
                        }

                        // When no content returned a server row, the list is empty and the stage
                        // passes if ExecuteSqlTran returns 0.
                        int i2 = Maticsoft.DBUtility.DbHelperSqlite.ExecuteSqlTran(infoCommandTexts);
                        if (i2 == infoCommandTexts.Count)
                        {
                            this.label2.Text = "族信息更新完成";
                            this.progressBar1.Value = 35;
                        }
                        else
                        {
                            flag = false;
                        }
                    }
                    if (flag)
                    {
                        // Copies every non-deleted picture of each content into
                        // bim_content_picture. For a content already stored, the first server row
                        // sees a non-zero count, deletes all local pictures and queues its insert;
                        // later rows see 0 and queue plain inserts. For a new content every row
                        // sees 0, so each picture row is queued in both cases.
                        List<string> pictureCommandTexts = new List<string>();
                        DataSet dataSet = new DataSet();
                        for (int j = 0; j < contentIds.Count; j++)
                        {
                            int content_ID3 = int.Parse(contentIds[j]);
                            string sql_picSerch = "select CONTENT_ID,CONTENT_PIC_LINK as contentpiclink,MAIN_DISPLAY_FLAG from bim_content_pic where DEL_FLAG=0 and CONTENT_ID=" + content_ID3;
                            dataSet = Maticsoft.DBUtility.DbHelperMySQL.Query(sql_picSerch);
                            // Each content adds 3 and each queued picture adds 2 while below 44,
                            // the same value the stage snaps to at the end.
                            if (this.progressBar1.Value < 44)
                            {
                                this.progressBar1.Value += 3;
                            }
                            string sql_picInsert = "";
                            if (dataSet.Tables[0].Rows.Count > 0)
                            {
                                for (int k = 0; k < dataSet.Tables[0].Rows.Count; k++)
                                {
                                    string content_ID = EscapeSql(dataSet.Tables[0].Rows[k][0].ToString());
                                    string content_pic_Link = EscapeSql(dataSet.Tables[0].Rows[k][1].ToString());
                                    string main_Display_Flag = EscapeSql(dataSet.Tables[0].Rows[k][2].ToString());
                                    // Matches local pictures by the CONTENT_ID read from the
                                    // server row.
                                    string sql_picAddSerch = "select count(*) from bim_content_picture where CONTENT_ID='" + content_ID + "'";
                                    DataSet dataSet_picCount = Maticsoft.DBUtility.DbHelperSqlite.Query(sql_picAddSerch);
                                    int count = int.Parse(dataSet_picCount.Tables[0].Rows[0][0].ToString());
                                    if (count <= 0)
                                    {
                                        sql_picInsert = string.Concat(new string[]
										{
											"insert into bim_content_picture(content_id,content_pic_link,MAIN_DISPLAY_FLAG) values('",
											content_ID,
											"','",
											content_pic_Link,
											"','",
											main_Display_Flag,
											"')"
										});
                                        pictureCommandTexts.Add(sql_picInsert);
                                        if (this.progressBar1.Value < 44)
                                        {
                                            this.progressBar1.Value += 2;
                                        }
                                    }
                                    else
                                    {
                                        // Deletes every local picture for the content id taken
                                        // from contentIds, immediately rather than in the batch.
                                        string sql_picDelete_ = "delete from bim_content_picture where CONTENT_ID='" + content_ID3 + "'";
                                        int num = Maticsoft.DBUtility.DbHelperSqlite.ExecuteSql(sql_picDelete_);
                                        if (num > 0)
                                        {
                                            sql_picInsert = string.Concat(new string[]
											{
												"insert into bim_content_picture(content_id,content_pic_link,MAIN_DISPLAY_FLAG) values('",
												content_ID,
												"','",
												content_pic_Link,
												"','",
												main_Display_Flag,
												"')"
											});
                                            pictureCommandTexts.Add(sql_picInsert);
                                            if (this.progressBar1.Value < 44)
                                            {
                                                this.progressBar1.Value += 2;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        int i2 = Maticsoft.DBUtility.DbHelperSqlite.ExecuteSqlTran(pictureCommandTexts);
                        // An empty list, for contents without pictures, passes if ExecuteSqlTran
                        // returns 0.
                        if (i2 == pictureCommandTexts.Count)
                        {
                            this.label2.Text = "缩略图更新完成";
                            this.progressBar1.Value = 44;
                        }
                        else
                        {
                            flag = false;
                        }
                    }
                    if (flag)
                    {
                        // Same pattern as pictures, against bim_content_parameter. Here both the
                        // count and the delete use content_ID4, so once the first row of a stored
                        // content clears the old parameters, the remaining rows see 0 and queue
                        // plain inserts.
                        List<string> parameterCommandTexts = new List<string>();
                        DataSet dataSet2 = new DataSet();
                        for (int j = 0; j < contentIds.Count; j++)
                        {
                            int content_ID4 = int.Parse(contentIds[j]);
                            string sql_parameterQuery = "select bcp.CONTENT_ID,bdcp.DICT_CON_PARAM_NAME,bcp.CONTENT_PARAM_DATA ";
                            sql_parameterQuery += "from BIM_CONTENT_PARAM bcp ";
                            sql_parameterQuery += "LEFT JOIN bim_dict_con_param bdcp on bcp.DICT_CON_PARAM_ID=bdcp.DICT_CON_PARAM_ID ";
                            sql_parameterQuery = sql_parameterQuery + "where bcp.DEL_FLAG=0 and CONTENT_ID=" + content_ID4;
                            dataSet2 = Maticsoft.DBUtility.DbHelperMySQL.Query(sql_parameterQuery);
                            // Each content adds 3 and each queued parameter adds 2 while below 65;
                            // the stage then snaps to 65.
                            if (this.progressBar1.Value < 65)
                            {
                                this.progressBar1.Value += 3;
                            }
                            string sql_parameterInsert = "";
                            if (dataSet2.Tables[0].Rows.Count > 0)
                            {
                                for (int k = 0; k < dataSet2.Tables[0].Rows.Count; k++)
                                {
                                    string content_ID5 = EscapeSql(dataSet2.Tables[0].Rows[k][0].ToString());
                                    string dict_Con_Param_Name = EscapeSql(dataSet2.Tables[0].Rows[k][1].ToString());
                                    string content_Param_Data = EscapeSql(dataSet2.Tables[0].Rows[k][2].ToString());
                                    string sql_parameterSerch = "select count(*) from bim_content_parameter where CONTENT_ID='" + content_ID4 + "'";
                                    DataSet dataSet_parameterCount = Maticsoft.DBUtility.DbHelperSqlite.Query(sql_parameterSerch);
                                    int parameterAddCount = int.Parse(dataSet_parameterCount.Tables[0].Rows[0][0].ToString());
                                    if (parameterAddCount <= 0)
                                    {
                                        sql_parameterInsert = string.Concat(new string[]
										{
											"insert into bim_content_parameter(content_id,dict_con_param_name,content_param_data) values('",
											content_ID5,
											"','",
											dict_Con_Param_Name,
											"','",
											content_Param_Data,
											"')"
										});
                                        parameterCommandTexts.Add(sql_parameterInsert);
                                        if (this.progressBar1.Value < 65)
                                        {
                                            this.progressBar1.Value += 2;
                                        }
                                    }
                                    else
                                    {
                                        string sql_parameterDelete = "delete from bim_content_parameter where CONTENT_ID='" + content_ID4 + "'";
                                        int num = Maticsoft.DBUtility.DbHelperSqlite.ExecuteSql(sql_parameterDelete);
                                        if (num > 0)
                                        {
                                            sql_parameterInsert = string.Concat(new string[]
											{
												"insert into bim_content_parameter(content_id,dict_con_param_name,content_param_data) values('",
												content_ID5,
												"','",
												dict_Con_Param_Name,
												"','",
												content_Param_Data,
												"')"
											});
                                            parameterCommandTexts.Add(sql_parameterInsert);
                                            if (this.progressBar1.Value < 65)
                                            {
                                                this.progressBar1.Value += 2;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // The parameter batch runs as one SQLite transaction; a count that differs
                        // from parameterCommandTexts.Count stops the remaining stages.
                        int i2 = Maticsoft.DBUtility.DbHelperSqlite.ExecuteSqlTran(parameterCommandTexts);
                        if (i2 == parameterCommandTexts.Count)
                        {
                            this.label2.Text = "缩略图更新完成";
                            this.progressBar1.Value = 65;
                        }
                        else
                        {
                            flag = false;
                        }
                    }
                    // Replaces the whole local bim_categories_info with the full server
                    // bim_categories table, once per run rather than once per content.
                    if (flag)
                    {
                        List<string> commandTexts = new List<string>();
                        string sql_categoriesInsert = "";
                        string sql_categoriesSerch = "select CATEGORIES_ID,CATEGORIES_NAME,CATEGORIES_ENG_NAME,FATHER_CATEGORIES_ID,CATEGORIES_DEPTH,ROOT_FATHER_CATE_ID from bim_categories";
                        // No where clause, so every category on the server is fetched regardless
                        // of user or content.
                        DataSet dataSet4 = Maticsoft.DBUtility.DbHelperMySQL.Query(sql_categoriesSerch);
                        if (this.progressBar1.Value < 80)
                        {
                            this.progressBar1.Value += 2;
                        }
                        string sql_categotiesCount = "select count(*) from bim_categories_info";
                        DataSet dataSet5 = Maticsoft.DBUtility.DbHelperSqlite.Query(sql_categotiesCount);
                        int int_categoriesCount = int.Parse(dataSet5.Tables[0].Rows[0][0].ToString());
                        // An empty local table gets plain inserts for every server row.
                        if (int_categoriesCount <= 0)
                        {

                            for (int j = 0; j < dataSet4.Tables[0].Rows.Count; j++)
                            {
                                string categories_ID = EscapeSql(dataSet4.Tables[0].Rows[j][0].ToString());
                                string categories_Name = EscapeSql(dataSet4.Tables[0].Rows[j][1].ToString());
                                string categories_ENG_Name = EscapeSql(dataSet4.Tables[0].Rows[j][2].ToString());
                                string father_Categories_ID = EscapeSql(dataSet4.Tables[0].Rows[j][3].ToString());
                                string categories_Depth = EscapeSql(dataSet4.Tables[0].Rows[j][4].ToString());
                                string root_Father_CateId = EscapeSql(dataSet4.Tables[0].Rows[j][5].ToString());
                                sql_categoriesInsert = "insert into bim_categories_info(CATEGORIES_ID,CATEGORIES_NAME,CATEGORIES_ENG_NAME,FATHER_CATEGORIES_ID,CATEGORIES_DEPTH,ROOT_FATHER_CATE_ID) " + string.Concat(new string[]
								{
									" values('",
									categories_ID,
									"','",
									categories_Name,
									"','",
									categories_ENG_Name,
									"','",
									father_Categories_ID,
									"','",
									categories_Depth,
									"','",
									root_Father_CateId,
									"')"
								});
                                commandTexts.Add(sql_categoriesInsert);
                                if (this.progressBar1.Value < 80)
                                {
                                    this.progressBar1.Value += 2;
                                }
                            }
                        }
                        else
                        {
                            // Otherwise every local category row is deleted immediately, and
                            // inserts are queued only if that delete removed rows.
                            string sql_categotiesDelete = "delete from bim_categories_info";
                            int num = Maticsoft.DBUtility.DbHelperSqlite.ExecuteSql(sql_categotiesDelete);
                            if (num > 0)
                            {


                                for (int j = 0; j < dataSet4.Tables[0].Rows.Count; j++)
                                {
                                    string categories_ID2 = EscapeSql(dataSet4.Tables[0].Rows[j][0].ToString());
                                    string categories_Name = EscapeSql(dataSet4.Tables[0].Rows[j][1].ToString());
                                    string categories_ENG_Name = EscapeSql(dataSet4.Tables[0].Rows[j][2].ToString());
                                    string father_Categories_ID = EscapeSql(dataSet4.Tables[0].Rows[j][3].ToString());
                                    string categories_Depth = EscapeSql(dataSet4.Tables[0].Rows[j][4].ToString());
                                    string root_Father_CateId = EscapeSql(dataSet4.Tables[0].Rows[j][5].ToString());
                                    sql_categoriesInsert = "insert into bim_categories_info(CATEGORIES_ID,CATEGORIES_NAME,CATEGORIES_ENG_NAME,FATHER_CATEGORIES_ID,CATEGORIES_DEPTH,ROOT_FATHER_CATE_ID) " + string.Concat(new string[]
									{
										" values('",
										categories_ID2,
										"','",
										categories_Name,
										"','",
										categories_ENG_Name,
										"','",
										father_Categories_ID,
										"','",
										categories_Depth,
										"','",
										root_Father_CateId,
										"')"
									});
                                    commandTexts.Add(sql_categoriesInsert);
                                    if (this.progressBar1.Value < 80)
                                    {
                                        this.progressBar1.Value += 2;
                                    }
                                }
                            }
                        }
                        // If the server table is empty, commandTexts stays empty and the stage
                        // passes if ExecuteSqlTran returns 0.
                        int i2 = Maticsoft.DBUtility.DbHelperSqlite.ExecuteSqlTran(commandTexts);
                        if (i2 == commandTexts.Count)
                        {
                            flag = true;
                            this.label2.Text = "缩略图更新完成";
                            this.progressBar1.Value = 80;
                        }
                        else
                        {
                            flag = false;
                        }
                    }
                    if (flag)
                    {
                        // Marks each collection row from this run with update_access=1 in one
                        // MySQL transaction, so the first query skips them next time. Duplicate
                        // collection ids queue repeated identical updates.
                        string sql_collectionUpdate = "";
                        List<string> collectionCommandTexts = new List<string>();
                        for (int j = 0; j < collectionIds.Count; j++)
                        {
                            int collection_id = int.Parse(collectionIds[j]);
                            sql_collectionUpdate = "update bim_wu_collection set update_access=1 where WU_COLLECTION_ID=" + collection_id;
                            collectionCommandTexts.Add(sql_collectionUpdate);
                            // From 80 the +4 steps go 84, 88, 92, 96 and then stop; the value then
                            // snaps to 95.
                            if (this.progressBar1.Value < 95)
                            {
                                this.progressBar1.Value += 4;
                            }
                        }
                        int i2 = Maticsoft.DBUtility.DbHelperMySQL.ExecuteSqlTran(collectionCommandTexts);
                        if (i2 == collectionCommandTexts.Count)
                        {
                            flag = true;
                            this.label2.Text = "更新完成";
                            this.progressBar1.Value = 95;
                        }
                        else
                        {
                            flag = false;
                        }
                    }
                    // On success the bar is completed and the dialog closes; the block below is
                    // skipped because flag is still true.
                    if (flag)
                    {
                        this.progressBar1.Value = 100;
                        this.label2.Text = "更新完成";
                        Close();
                    }
                    // Failure path: one SQLite transaction empties six local tables, bim_login
                    // included. Then every collection row from this run is set back to
                    // UPDATE_ACCESS=0 on the server, so the next run selects them again.
                    if (!flag)
                    {
                        List<string> content_commandTexts = new List<string>();
                        string sql_textInfo = "delete from bim_categories_info";
                        string sql_textPlug = "delete from bim_plug_content";
                        string sql_parameter = "delete from bim_content_parameter";
                        string sql_content_picture = "delete from bim_content_picture";
                        string sql_content_info = "delete from bim_content_info";
                        string sql_login_delete = "delete from bim_login";
                        content_commandTexts.Add(sql_textInfo);
                        content_commandTexts.Add(sql_textPlug);
                        content_commandTexts.Add(sql_parameter);
                        content_commandTexts.Add(sql_content_picture);
                        content_commandTexts.Add(sql_content_info);
                        content_commandTexts.Add(sql_login_delete);
                        Maticsoft.DBUtility.DbHelperSqlite.ExecuteSqlTran(content_commandTexts);

                        try
                        {
                            List<string> resetList = new List<string>();
                            string updateRe_sql = "";
                            for (int j = 0; j < collectionIds.Count; j++)
                            {
                                int collection_id = int.Parse(collectionIds[j]);
                                updateRe_sql = "update bim_wu_collection set UPDATE_ACCESS=0 where WU_COLLECTION_ID=" + collection_id;
                                resetList.Add(updateRe_sql);
                            }
                            // Whatever ExecuteSqlTran returns, the message box is shown and the
                            // dialog closes.
                            int i2 = Maticsoft.DBUtility.DbHelperMySQL.ExecuteSqlTran(resetList);
                            MessageBox.Show("更新失败，请重新登陆账户");
                            Close();
                        }
                        catch (System.Exception ex)
                        {
                            // Rethrown from inside the outer try, so it is caught again by the
                            // outer catch below.
                            throw ex;
                        }


                    }
                }
                else
                {
                    // Nothing to sync: the bar goes to 100 and the dialog closes without any local
                    // or server writes.
                    flag = false;
                    this.progressBar1.Value = 100;
                    this.label2.Text = "已完成更新";
                    MessageBox.Show("已完成更新");
                    Close();
                }

            }
            catch (Exception ex)
            {
                // Every exception from the stages lands here, including parse failures. If
                // intnet.Getconnected() returns false, a message is shown and the method returns;
                // when called from yes_Click, the dialog stays open with both buttons disabled.
                // Otherwise the exception is rethrown to the caller.
                if (!intnet.Getconnected())
                {
                    MessageBox.Show("网络链接异常！请注销后从新更新！");

                    return;
                }
                else
                {
                throw ex;
               }
            }





        }

        /// <summary>
        /// Wired to Shown in InitializeComponent; it has no body.
        /// </summary>
        private void Progress_bar_Shown(object sender, System.EventArgs e)
        {
        }

        private void yes_Click(object sender, System.EventArgs e)
        {
            // Connectivity is checked before anything changes, so a failed check leaves both
            // buttons enabled for another try.
            bool con = intnet.Getconnected();
            if (!con)
            {
                MessageBox.Show("网络链接异常！");
                return;
            }
            this.label2.Text = "";
            this.label2.Text = "数据正在更新，请稍等...";
            // Starts a tree.json download to a fixed local file without waiting for it. updateData
            // runs right away on the UI thread whether or not the file has arrived, and no
            // completion or error handler is attached.
            WebClient wc = new WebClient();
            wc.DownloadFileAsync(new System.Uri("http://library.example/BIMWeb/page/manage/categories/tree.json"), "C:\\IxlaDex\\tree.json");
            // Disabling both buttons before the long synchronous update stops a second click from
            // starting another run; this class never enables them again.
            this.no.Enabled = false;
            this.yes.Enabled = false;
            // Holds because label2 was just given this same text.
            if (this.label2.Text.Equals("数据正在更新，请稍等..."))
            {
                this.updateData();
            }

        }

        private void no_Click(object sender, System.EventArgs e)
        {
            // Closes without touching either database.
            this.Close();
        }
        protected override void Dispose(bool disposing)
        {
            // Standard designer disposal: components is released only when disposing is true,
            // meaning a call through Dispose() rather than the finaliser.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and places the controls and wires yes, no, Load and Shown to their handlers.
        /// label3, label4 and label5 start hidden with placeholder text; of these, only label3 is
        /// read in this class, through getUserId. label2 is the status line that every stage writes
        /// to.
        /// </summary>
        private void InitializeComponent()
        {
            this.progressBar1 = new ProgressBar();
            this.label1 = new Label();
            this.label2 = new Label();
            this.yes = new Button();
            this.no = new Button();
            this.label3 = new Label();
            this.label4 = new Label();
            this.label5 = new Label();
            base.SuspendLayout();
            this.progressBar1.Location = new Point(20, 57);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new Size(327, 20);
            this.progressBar1.Style = ProgressBarStyle.Blocks;
            this.progressBar1.TabIndex = 0;
            this.label1.AutoSize = true;
            this.label1.BackColor = SystemColors.Control;
            this.label1.Location = new Point(12, 26);
            this.label1.Name = "label1";
            this.label1.Size = new Size(0, 12);
            this.label1.TabIndex = 1;
            this.label2.AutoSize = true;
            this.label2.BackColor = SystemColors.ButtonFace;
            this.label2.Location = new Point(18, 26);
            this.label2.Name = "label2";
            this.label2.Size = new Size(53, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "更新进度";
            this.yes.Location = new Point(116, 95);
            this.yes.Name = "yes";
            this.yes.Size = new Size(75, 23);
            this.yes.TabIndex = 3;
            this.yes.Text = "是";
            this.yes.UseVisualStyleBackColor = true;
            this.yes.Click += new System.EventHandler(this.yes_Click);
            this.no.Location = new Point(227, 95);
            this.no.Name = "no";
            this.no.Size = new Size(75, 23);
            this.no.TabIndex = 4;
            this.no.Text = "否";
            this.no.UseVisualStyleBackColor = true;
            this.no.Click += new System.EventHandler(this.no_Click);
            this.label3.AutoSize = true;
            this.label3.Location = new Point(270, 26);
            this.label3.Name = "label3";
            this.label3.Size = new Size(65, 12);
            this.label3.TabIndex = 5;
            this.label3.Text = "userid隐藏";
            this.label3.Visible = false;
            this.label4.AutoSize = true;
            this.label4.Location = new Point(120, 9);
            this.label4.Name = "label4";
            this.label4.Size = new Size(53, 12);
            this.label4.TabIndex = 6;
            this.label4.Text = "用户名称";
            this.label4.Visible = false;
            this.label5.AutoSize = true;
            this.label5.Location = new Point(208, 9);
            this.label5.Name = "label5";
            this.label5.Size = new Size(53, 12);
            this.label5.TabIndex = 7;
            this.label5.Text = "用户级别";
            this.label5.Visible = false;
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(359, 134);
            base.Controls.Add(this.label5);
            base.Controls.Add(this.label4);
            base.Controls.Add(this.label3);
            base.Controls.Add(this.no);
            base.Controls.Add(this.yes);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.progressBar1);
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "Progress_bar";
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "更新数据";
            base.Load += new System.EventHandler(this.Progress_bar_Load);
            base.Shown += new System.EventHandler(this.Progress_bar_Shown);
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
