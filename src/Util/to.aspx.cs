/*
 * ASP.NET page that sends one fixed file from the DownLoad folder next to the page to the browser
 * as an attachment. It writes the file in chunks of 102400 bytes and does nothing when the file is
 * absent.
 */
using System;
using System.Web;

using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;

namespace IxlaDex.Util
{
    public class to:Page
    {
        public void todown() {
            string remoteFile = "aaa.txt";
            string filePath = Server.MapPath("DownLoad/aaa.txt");

            var file = new FileInfo(filePath);
            if (file.Exists)
            {
                // For example, a 250000-byte file goes out as 102400, 102400 and 45200 bytes, each
                // flushed at once.
                var buffer = new Byte[1024 * 100];

                Response.Clear();

                //打开要下载的文件，准备读取内容
                using var stream = File.OpenRead(filePath);
                Response.ContentType = "application/octet-stream";

                //通知浏览器下载文件而不是打开
                Response.AddHeader("Content-Disposition",
                    "attachment; filename=" + HttpUtility.UrlEncode(remoteFile));

                //存储所需字节数量
                var dataToRead = stream.Length;

                //像客户端回送数据流
                while (dataToRead > 0 && Response.IsClientConnected)
                {
                    var bytesRead = stream.Read(buffer, 0, buffer.Length);
                    Response.OutputStream.Write(buffer, 0, bytesRead);
                    // Flushing each chunk, together with the IsClientConnected test, stops sending
                    // once the browser disconnects.
                    Response.Flush();

                    dataToRead = dataToRead - bytesRead;

                }
                Response.Close();
            }
        }
    }
}
