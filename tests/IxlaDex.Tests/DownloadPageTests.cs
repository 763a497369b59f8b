/*
 * Starts fastcgi-mono-server4, serving the source tree at / and a copied web root without the
 * attachment file at /empty, with nginx in front. It then fetches to.aspx from both roots. The
 * first response must carry aaa.txt as an attachment, and the second must carry no
 * Content-Disposition. Both servers are killed in finally, even when an assertion fails.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using Xunit;

namespace IxlaDex.Tests
{
    /// <summary>Job 4: the download page behind nginx and mono-fastcgi-server4, as the README starts it.</summary>
    public class DownloadPageTests
    {
        private static Process Start(string file, string arguments)
        {
            // Starts the program directly, without the shell, with its output redirected.
            return Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
        }

        /// <summary>GETs the URL, retrying while the host starts (at most 60 s).</summary>
        private static byte[] Get(WebClient client, string url)
        {
            // Attempts 0 to 119 sleep 500 ms after a WebException. The filter no longer matches on
            // attempt 120, so that failure propagates after about 60 s.
            for (int i = 0; ; i++)
            {
                try { return client.DownloadData(url); }
                catch (WebException) when (i < 120) { Thread.Sleep(500); }
            }
        }

        [Fact]
        public void The_page_sends_aaa_txt_as_an_attachment_and_nothing_when_it_is_absent()
        {
            // The source tree is five directory levels above the test's working directory.
            string src = Path.GetFullPath("../../../../../src");
            // A second web root holding the page and its assemblies but no DownLoad/aaa.txt.
            string empty = Path.Combine(Path.GetTempPath(), "ixladex-web");
            Directory.CreateDirectory(Path.Combine(empty, "Util"));
            Directory.CreateDirectory(Path.Combine(empty, "bin"));
            File.Copy(Path.Combine(src, "Util/to.aspx"), Path.Combine(empty, "Util/to.aspx"), true);
            foreach (string dll in Directory.GetFiles(Path.Combine(src, "bin"), "*.dll"))
                File.Copy(dll, Path.Combine(empty, "bin", Path.GetFileName(dll)), true);

            Process fastcgi = Start("fastcgi-mono-server4", "/applications=/:" + src + ",/empty:" + empty + " /socket=tcp:127.0.0.1:9000");
            // -p makes src the prefix for nginx.conf. "daemon off" and "master_process off" keep
            // nginx as this single foreground process, so Kill stops it.
            Process nginx = Start("nginx", "-p " + src + " -c nginx.conf -g \"daemon off; master_process off;\"");
            try
            {
                var client = new WebClient();
                Assert.Equal(File.ReadAllBytes(Path.Combine(src, "Util/DownLoad/aaa.txt")), Get(client, "http://127.0.0.1:8080/Util/to.aspx"));
                Assert.Equal("attachment; filename=aaa.txt", client.ResponseHeaders["Content-Disposition"]);

                // The second request replaces ResponseHeaders, so the null check applies to the
                // /empty response only.
                Get(client, "http://127.0.0.1:8080/empty/Util/to.aspx");
                Assert.Null(client.ResponseHeaders["Content-Disposition"]);
            }
            finally
            {
                nginx.Kill();
                fastcgi.Kill();
            }
        }
    }
}
