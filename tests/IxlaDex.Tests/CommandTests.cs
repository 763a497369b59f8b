/*
 * Runs add-in commands by class name against a fresh Document. An Answers timer clicks through the
 * windows each command opens. Each test seeds the signed-in user and, when needed, one local item.
 * It then checks the result, the message boxes shown, the families loaded, and the local download
 * flag.
 */
using System;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using IxlaDex.View;
using Xunit;

namespace IxlaDex.Tests
{
    /// <summary>Job 1: a command loads the family picked in its category's library window.</summary>
    public class CommandTests : Stores
    {
        public static Result Run(string command, Document doc)
        {
            // Assembly.CreateInstance returns null for an unknown class name, and the call on the
            // next line then fails with NullReferenceException.
            var cmd = (IExternalCommand)typeof(Login).Assembly.CreateInstance("IxlaDex." + command);
            string message = "";
            return cmd.Execute(new ExternalCommandData(new UIApplication(new UIDocument(doc))), ref message, new ElementSet());
        }

        public static bool Pick(ShowWindow w)
        {
            // Always takes the first item, so the library must list at least one. Returning true
            // marks the Answers step as taken.
            w.listView1.Items[0].Selected = true;
            w.load.PerformClick();
            return true;
        }

        /// <summary>
        /// Each command is paired with the category its library lists. The item is stored under
        /// that category only, so a command with the wrong category would list nothing to pick.
        /// </summary>
        [Theory]
        [InlineData("ToShowDoor", 63), InlineData("ToShhowWindow", 69), InlineData("ToShowzhuzi", 70), InlineData("Fushou", 72)]
        [InlineData("ToShowliang", 704), InlineData("ToShowzhuzi2", 705), InlineData("ToShowban", 707), InlineData("ToShowjichu", 706)]
        [InlineData("ToShowbeng", 345), InlineData("Guanlufujian", 411), InlineData("ZhilengjiData", 478), InlineData("KongtiaoData", 481)]
        [InlineData("LunkuoData", 654), InlineData("ToShowfamen", 359), InlineData("XiaohuoshuanData2", 410), InlineData("ToShowkaiguan", 225)]
        [InlineData("ToShowzhaoming", 254), InlineData("GuangboData", 261), InlineData("ToShowdianti", 46), InlineData("ToShowyiliao", 676)]
        public void Command_loads_the_picked_family_of_its_category(string command, int category)
        {
            SignedIn();
            LocalItem(category);
            var doc = new Document();
            using (var answers = new Answers(Answers.On<ShowWindow>(w => Pick(w)), Answers.Message))
            {
                Assert.Equal(Result.Succeeded, Run(command, doc));
                Assert.Equal("载入成功;", answers.Messages);
            }
            Assert.Equal(new[] { Family }, doc.LoadedFamilies);
            // After a successful load, the local item's download flag goes from "0" to "1".
            Assert.Equal("1", Local("select download from bim_plug_content"));
        }

        [Fact]
        public void The_foundation_library_shows_the_structural_path()
        {
            SignedIn();
            string path = null;
            // Controls[0] is label1, because InitializeComponent adds it first. The window is
            // closed without loading.
            using (new Answers(Answers.On<ShowWindow>(w => { path = w.Controls[0].Text; w.Close(); })))
            {
                Run("ToShowjichu", new Document());
            }
            Assert.Equal("结构专业族 > 基础", path);
        }

        [Fact]
        public void Nothing_picked_or_already_loaded_or_cancelled_loads_nothing()
        {
            SignedIn();
            LocalItem(63);
            var doc = new Document();
            // Clicking load with nothing selected must produce exactly one message. Closing the
            // window instead must take one step and show no message.
            using (var answers = new Answers(Answers.On<ShowWindow>(w => w.load.PerformClick()), Answers.Message))
            {
                Run("ToShowDoor", doc);
                Assert.Equal("未选择;", answers.Messages);
            }
            using (var answers = new Answers(Answers.On<ShowWindow>(w => w.Close())))
            {
                Run("ToShowDoor", doc);
                Assert.Equal(1, answers.Done);
            }
            Assert.Empty(doc.LoadedFamilies);

            // The same family is preloaded and committed, so the command's LoadFamily returns
            // false. The flag stays "0".
            var t = new Transaction(doc, "preload");
            t.Start();
            doc.LoadFamily(new Uri(FamilyUrl()).LocalPath);
            t.Commit();
            using (var answers = new Answers(Answers.On<ShowWindow>(w => Pick(w)), Answers.Message))
            {
                Run("ToShowDoor", doc);
                Assert.Equal("请查看是否已载入！;", answers.Messages);
            }
            Assert.Equal("0", Local("select download from bim_plug_content"));
        }
    }
}
