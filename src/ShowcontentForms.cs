using System.Windows.Forms;

namespace IxlaDex
{
    /// <summary>
    /// 族内容窗体，Progress_bar 的 backgroundWorker1_DoWork 以三个空参数创建它
    /// </summary>
    public class ShowcontentForms : Form
    {
        public ShowcontentForms(object arg1, object arg2, object arg3)
        {
        }
    }
}
