using System.Windows.Forms;

namespace IxlaDex
{
    /// <summary>
    /// 族内容窗体，Progress_bar 的 backgroundWorker1_DoWork 把自己的 Owner 当作它读取
    /// </summary>
    public class ShowcontentForms : Form
    {
    }
}
