/*
 * Checks a user name and password against the online bim_web_user table. On a match, it replaces
 * everything in the local BIM_LOGIN table with that user, flagged as signed in. It then passes the
 * (ob, num) pair given at construction to checkandlogin().check. The dialog is hidden while check
 * runs and is closed once check returns. A failed attempt shows a message and leaves both stores
 * and the dialog as they were.
 */
namespace IxlaDex
{
    using System;
    using System.Data;
    using System.Data.SQLite;
    using System.Drawing;
    using System.Windows.Forms;
    using Maticsoft.DBUtility;
    using MySql.Data.MySqlClient;
    using IxlaDex.Util;

    /// <summary>
    /// 登录窗口。用户在在线数据库中验证通过后，本地 BIM_LOGIN 只保存该用户，再以同一对
    /// (ob, num) 打开命令对应的族库窗口。
    /// </summary>
    public class Login : Form
    {
        /// <summary>
        /// ob and num are only stored here and forwarded unchanged to check after a successful
        /// sign-in.
        /// </summary>
        private int ob;
        private int num;
        private Label label1;
        private Label label2;
        public TextBox username;
        public TextBox password;
        public Button login;

        public Login(int ob, int num)
        {
            this.ob = ob;
            this.num = num;
            this.InitializeComponent();
        }

        private void login_Click(object sender, EventArgs e)
        {
            // If either field is empty, no query runs, and the dialog stays open for another try.
            if (this.username.Text == "" || this.password.Text == "")
            {
                MessageBox.Show("请输入用户名和密码");
                return;
            }
            string sql = "select WEB_USER_ID,WEB_USER_NAME,WEB_USER_LEVEL from bim_web_user where WEB_USER_NAME=@name and WEB_USER_PASSWORD=@password";
            // Both values are sent as parameters, and a row comes back only when name and password
            // match the same row.
            DataSet ds = DbHelperMySQL.Query(sql, new MySqlParameter("@name", this.username.Text), new MySqlParameter("@password", this.password.Text));
            if (ds.Tables[0].Rows.Count <= 0)
            {
                MessageBox.Show("用户名或密码错误");
                return;
            }
            // If several rows match, only the first is used.
            DataRow user = ds.Tables[0].Rows[0];
            // Deleting every row first keeps BIM_LOGIN to the one signed-in user, which the
            // library query in ShowWindow relies on through LOGIN_FLAG='1'.
            DbHelperSqlite.ExecuteSql("delete from BIM_LOGIN");
            DbHelperSqlite.ExecuteSql("insert into BIM_LOGIN(BIM_USER_ID,BIM_USER_NAME,BIM_USER_LEVER,LOGIN_FLAG) values(@id,@name,@level,'1')",
                new SQLiteParameter("@id", user["WEB_USER_ID"].ToString()),
                new SQLiteParameter("@name", user["WEB_USER_NAME"].ToString()),
                new SQLiteParameter("@level", user["WEB_USER_LEVEL"].ToString()));
            this.Hide();
            new checkandlogin().check(this.ob, this.num);
            this.Close();
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.label2 = new Label();
            this.username = new TextBox();
            this.password = new TextBox();
            this.login = new Button();
            base.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new Point(20, 23);
            this.label1.Text = "用户名";
            this.label2.AutoSize = true;
            this.label2.Location = new Point(20, 56);
            this.label2.Text = "密码";
            this.username.Location = new Point(80, 20);
            this.username.Name = "username";
            this.username.Size = new Size(180, 21);
            this.password.Location = new Point(80, 53);
            this.password.Name = "password";
            this.password.Size = new Size(180, 21);
            this.password.PasswordChar = '*';
            this.login.Location = new Point(120, 90);
            this.login.Name = "login";
            this.login.Size = new Size(75, 23);
            this.login.Text = "登录";
            this.login.Click += new EventHandler(this.login_Click);
            base.AcceptButton = this.login;
            base.ClientSize = new Size(290, 130);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.label2);
            base.Controls.Add(this.username);
            base.Controls.Add(this.password);
            base.Controls.Add(this.login);
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "Login";
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "登录";
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
