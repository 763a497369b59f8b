using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IxlaDex.Util;
using MySql.Data.MySqlClient;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IxlaDex.Tests
{
    /// <summary>
    /// Test helpers: a fresh local store and an empty catalogue for each test, SQL on either, a
    /// family file to load, and a timer that answers the windows a command opens.
    /// </summary>
    public abstract class Stores
    {
        public const string Family = "门-单扇";

        protected Stores()
        {
            SQLiteConnection.ClearAllPools();
            File.Delete("IxlaDex.db");
            Local(File.ReadAllText("IxlaDex.sql"));
            Online("DROP TRIGGER IF EXISTS fail_mark;" + string.Concat(Online("show tables").Split('\n').Select(t => "TRUNCATE TABLE `" + t + "`;")));
        }

        /// <summary>Runs the statements on the local store; returns the first column of the first result with columns, rows joined by newlines.</summary>
        public static string Local(string sql)
        {
            using (var c = new SQLiteConnection(new ZUKUPath().ConnectionSqlite))
            {
                c.Open();
                return Read(new SQLiteCommand(sql, c));
            }
        }

        public static string Online(string sql)
        {
            using (var c = new MySqlConnection(new ZUKUPath().ConnectionMySQL))
            {
                c.Open();
                return Read(new MySqlCommand(sql, c));
            }
        }

        private static string Read(System.Data.Common.DbCommand cmd)
        {
            using (var r = cmd.ExecuteReader())
            {
                while (r.FieldCount == 0 && r.NextResult()) { }
                string rows = "";
                while (r.Read()) rows += (rows == "" ? "" : "\n") + r[0];
                return rows;
            }
        }

        /// <summary>The family file of examples/catalogue.sql, made on disk; returns its URL.</summary>
        public static string FamilyUrl()
        {
            Directory.CreateDirectory("/tmp/families");
            File.WriteAllText("/tmp/families/" + Family + ".rfa", "rfa");
            return "file:///tmp/families/" + Family + ".rfa";
        }

        /// <summary>The catalogue of examples/catalogue.sql: user zhang with one pending item.</summary>
        public static void Catalogue()
        {
            FamilyUrl();
            Online(File.ReadAllText("catalogue.sql"));
        }

        public static void SignedIn()
        {
            Local("insert into BIM_LOGIN values('7','zhang','1','1')");
        }

        public static void LocalItem(int category)
        {
            Local("insert into bim_plug_content(web_user_id,content_id,content_name,categories_id,download,content_attachment_link) values('7','1001','" + Family + "','" + category + "','0','" + FamilyUrl() + "')");
        }

        /// <summary>The text of a message box, which Mono's WinForms keeps in a private field.</summary>
        public static string MessageText(Form box)
        {
            FieldInfo f = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            return f == null ? null : (string)f.GetValue(box);
        }
    }

    /// <summary>
    /// Answers the modal windows in turn: each step is offered every open window until it takes
    /// one (returns true). Steps and the message boxes seen are kept for the test to read.
    /// </summary>
    public sealed class Answers : IDisposable
    {
        public delegate bool Func(Form form);
        private readonly Func[] steps;
        private int next;
        private int ticks;
        private readonly Timer timer = new Timer { Interval = 100 };
        public string Messages = "";

        public Answers(params Func[] steps)
        {
            this.steps = steps;
            timer.Tick += delegate
            {
                // A window that no step takes within 30 s is closed, so a failing test ends.
                if (++ticks > 300)
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToList()) form.Close();
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToList())
                {
                    string text = Stores.MessageText(form);
                    if (next < steps.Length && steps[next](form))
                    {
                        next++;
                        if (text != null) Messages += text + ";";
                        break;
                    }
                }
            };
            timer.Start();
        }

        public int Done { get { return next; } }

        public void Dispose() { timer.Dispose(); }

        public static bool Message(Form form)
        {
            if (Stores.MessageText(form) == null) return false;
            form.Close();
            return true;
        }

        public static Func On<T>(Action<T> act) where T : Form
        {
            return form =>
            {
                if (!(form is T)) return false;
                // Posted, so that a window the action opens meets the next step.
                form.BeginInvoke(act, form);
                return true;
            };
        }
    }
}
