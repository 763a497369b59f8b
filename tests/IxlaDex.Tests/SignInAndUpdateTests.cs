/*
 * Drives sign-in through the Login dialog, and the catalogue update through the Progress_bar
 * window's yes and no buttons. It then checks BIM_LOGIN, the local content tables, the online
 * UPDATE_ACCESS flag, and what the library window shows or loads. Steps are matched to windows in
 * the order the command opens them.
 */
using System.Windows.Forms;
using Autodesk.Revit.DB;
using IxlaDex.View;
using Xunit;

namespace IxlaDex.Tests
{
    /// <summary>Job 2, signing in, and job 3, updating the local store from the catalogue.</summary>
    public class SignInAndUpdateTests : Stores
    {
        /// <summary>
        /// Joins six counts into one string in a fixed order. For example, "211111" means two
        /// bim_plug_content rows and one row in each other table. The string reads unambiguously
        /// only while every count is below 10.
        /// </summary>
        private const string LocalTables = "select (select count(*) from bim_plug_content)||(select count(*) from bim_content_info)||"
            + "(select count(*) from bim_content_picture)||(select count(*) from bim_content_parameter)||(select count(*) from bim_categories_info)||(select count(*) from BIM_LOGIN)";

        private static Answers.Func SignIn(string user, string password)
        {
            // An empty password here reaches the empty-field check in Login.
            return Answers.On<Login>(l => { l.username.Text = user; l.password.Text = password; l.login.PerformClick(); });
        }

        private static Answers.Func Click(string button)
        {
            // The button is found by its control Name among the window's direct children.
            return Answers.On<Progress_bar>(p => ((Button)p.Controls[button]).PerformClick());
        }

        [Fact]
        public void Signing_in_stores_the_user_and_opens_the_commands_library()
        {
            Catalogue();
            // With no pending bim_wu_collection rows, no update window is expected between sign-in
            // and the library.
            Online("delete from bim_wu_collection");
            // An older user with LOGIN_FLAG '0' must be replaced, leaving a single row flagged
            // '1'.
            Local("insert into BIM_LOGIN values('3','li','1','0')");
            string path = null;
            using (new Answers(SignIn("zhang", "123456"), Answers.On<ShowWindow>(w => { path = w.Controls[0].Text; w.Close(); })))
            {
                CommandTests.Run("ToShowDoor", new Document());
            }
            Assert.Equal("7|zhang|1|1", Local("select BIM_USER_ID||'|'||BIM_USER_NAME||'|'||BIM_USER_LEVER||'|'||LOGIN_FLAG from BIM_LOGIN"));
            Assert.Equal("建筑专业族 > 门", path);
        }

        [Fact]
        public void An_empty_field_or_a_wrong_password_keeps_the_dialog_open_and_stores_nothing()
        {
            Catalogue();
            // The steps run in order: empty password, its message, wrong password, its message,
            // then closing the dialog. Nothing may be stored.
            using (var answers = new Answers(SignIn("zhang", ""), Answers.Message, SignIn("zhang", "654321"), Answers.Message, Answers.On<Login>(l => l.Close())))
            {
                CommandTests.Run("ToShowDoor", new Document());
                Assert.Equal("请输入用户名和密码;用户名或密码错误;", answers.Messages);
            }
            Assert.Equal("", Local("select * from BIM_LOGIN"));
        }

        [Fact]
        public void Yes_copies_the_pending_item_which_the_library_then_loads()
        {
            Catalogue();
            SignedIn();
            var doc = new Document();
            using (var answers = new Answers(Click("yes"), Answers.On<ShowWindow>(w => CommandTests.Pick(w)), Answers.Message))
            {
                CommandTests.Run("ToShowDoor", doc);
                Assert.Equal("载入成功;", answers.Messages);
            }
            // Yes copies one row into each local content table, and the catalogue row's
            // UPDATE_ACCESS becomes 1.
            Assert.Equal("111111", Local(LocalTables));
            Assert.Equal("1", Online("select UPDATE_ACCESS from bim_wu_collection"));
            Assert.Equal(new[] { Family }, doc.LoadedFamilies);
        }

        [Fact]
        public void A_content_with_two_versions_gets_its_info_pictures_and_parameters_once()
        {
            Catalogue();
            SignedIn();
            // A second version of the same content id adds a second bim_plug_content row. Info,
            // pictures and parameters must still be copied only once.
            Online("INSERT INTO bim_content_version VALUES ('10010002', '门-单扇', 63, NOW(), '1,2,63', '建筑专业族,门', 0);"
                + "INSERT INTO BIM_CONTENT_ATTACHMENT_VERSION VALUES ('10010002', '" + FamilyUrl() + "', 'rfa')");
            using (new Answers(Click("yes"), Answers.On<ShowWindow>(w => w.Close())))
            {
                CommandTests.Run("ToShowDoor", new Document());
            }
            Assert.Equal("211111", Local(LocalTables));
        }

        [Fact]
        public void No_leaves_both_stores_unchanged()
        {
            Catalogue();
            SignedIn();
            using (var answers = new Answers(Click("no"), Answers.On<ShowWindow>(w => w.Close())))
            {
                CommandTests.Run("ToShowDoor", new Document());
                // Done is 2 because both the update window and the library window were answered.
                // No message box appeared.
                Assert.Equal(2, answers.Done);
            }
            Assert.Equal("000001", Local(LocalTables));
            Assert.Equal("0", Online("select UPDATE_ACCESS from bim_wu_collection"));
        }

        [Fact]
        public void A_failed_stage_resets_the_online_rows_and_empties_the_local_store()
        {
            Catalogue();
            SignedIn();
            // The trigger rejects any update that sets UPDATE_ACCESS to 1, so that stage fails.
            // The expected result is the failure message, empty local tables including BIM_LOGIN,
            // and the online flag still 0.
            Online("CREATE TRIGGER fail_mark BEFORE UPDATE ON bim_wu_collection FOR EACH ROW IF NEW.UPDATE_ACCESS = 1 THEN SIGNAL SQLSTATE '45000'; END IF");
            using (var answers = new Answers(Click("yes"), Answers.Message, Answers.On<ShowWindow>(w => w.Close())))
            {
                CommandTests.Run("ToShowDoor", new Document());
                Assert.Equal("更新失败，请重新登陆账户;", answers.Messages);
            }
            Assert.Equal("000000", Local(LocalTables));
            Assert.Equal("0", Online("select UPDATE_ACCESS from bim_wu_collection"));
        }
    }
}
