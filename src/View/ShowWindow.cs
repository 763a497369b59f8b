/*
 * Lists the local library items of one category for the signed-in user. It also shows a category
 * path and a column title taken from the string s. Clicking the load button downloads the selected
 * item's attachment into the temp folder, records its file path and content id, and closes the
 * window with OK.
 */
namespace IxlaDex.View
{
    using System;
    using System.Data;
    using System.Data.SQLite;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Windows.Forms;
    using Maticsoft.DBUtility;

    /// <summary>
    /// 族库窗口：列出已登录用户在本地 bim_plug_content 中属于类别 num 的族，显示 s 给出的类别路径。
    /// 点击载入后，选中的族文件下载到临时文件夹，paths 与 getcontentgotorevit 指向它，窗口以 OK 关闭。
    /// </summary>
    public class ShowWindow : Form
    {
        public string paths = "";
        private int contentgotorevit;
        private Label label1;
        public ListView listView1;
        public Button load;

        public int getcontentgotorevit
        {
            get { return contentgotorevit; }
        }

        public ShowWindow(int num, string s)
        {
            this.InitializeComponent();
            // s 的各部分依次为子类或大类、专业族组，最后一项为默认类型名
            string[] parts = s.Split(',');
            // For example, s "a,,b,c" gives the label "b > a" and the column title "c". With no
            // comma, the label is empty and all of s becomes the title.
            this.label1.Text = string.Join(" > ", parts.Take(parts.Length - 1).Where(p => p != "").Reverse());
            this.listView1.Columns.Add(parts[parts.Length - 1], 300);
            // Items belonging to any user other than the one whose BIM_LOGIN row has LOGIN_FLAG
            // '1' are excluded.
            string sql = "select content_id,content_name,content_attachment_link from bim_plug_content where categories_id=@num and web_user_id in (select BIM_USER_ID from BIM_LOGIN where LOGIN_FLAG='1')";
            DataSet ds = DbHelperSqlite.Query(sql, new SQLiteParameter("@num", num.ToString()));
            foreach (DataRow row in ds.Tables[0].Rows)
            {
                // Keeping the row as the Tag lets load_Click read the link and id without querying
                // again.
                this.listView1.Items.Add(new ListViewItem(row["content_name"].ToString()) { Tag = row });
            }
        }

        private void load_Click(object sender, EventArgs e)
        {
            // With nothing selected, the window still closes with OK, but paths and
            // getcontentgotorevit keep their earlier values ("" and 0 at first).
            if (this.listView1.SelectedItems.Count > 0)
            {
                DataRow row = (DataRow)this.listView1.SelectedItems[0].Tag;
                Uri link = new Uri(row["content_attachment_link"].ToString());
                string file = Path.Combine(Path.GetTempPath(), Path.GetFileName(link.LocalPath));
                using (WebClient wc = new WebClient())
                {
                    wc.DownloadFile(link, file);
                }
                this.paths = file;
                // int.Parse throws if content_id is not a whole number.
                this.contentgotorevit = int.Parse(row["content_id"].ToString());
            }
            this.DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.listView1 = new ListView();
            this.load = new Button();
            base.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 9);
            this.listView1.Location = new Point(12, 30);
            this.listView1.Name = "listView1";
            this.listView1.Size = new Size(320, 220);
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.FullRowSelect = true;
            this.listView1.MultiSelect = false;
            this.load.Location = new Point(257, 260);
            this.load.Name = "load";
            this.load.Size = new Size(75, 23);
            this.load.Text = "载入";
            this.load.Click += new EventHandler(this.load_Click);
            base.ClientSize = new Size(344, 295);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.listView1);
            base.Controls.Add(this.load);
            base.Name = "ShowWindow";
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "族库";
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
