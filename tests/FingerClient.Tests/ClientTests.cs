/*
 * Runs the client's settings, speech and web calls against the attendance service, which one
 * shared fixture starts as a separate process for the whole class. xUnit builds a new ClientTests
 * for each test, so the constructor and Dispose run around every test. Tests share Config.ini and
 * the static SystemPublic fields, which is why each test starts from a saved copy and a reset
 * UserID.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace FingerClient.Tests
{
    /// <summary>
    /// Starts the attendance service stand-in (built beside the tests) for the whole class.
    /// </summary>
    public sealed class Service : IDisposable
    {
        /// <summary>
        /// Output is redirected so the constructor can read the service's first line.
        /// </summary>
        private readonly Process process = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(Application.StartupPath, "AttendanceService.exe") + "\"")
        {
            UseShellExecute = false,
            RedirectStandardOutput = true
        });

        public Service()
        {
            // Blocks until the service prints that it is listening, so no test calls it before it
            // accepts requests.
            process.StandardOutput.ReadLine(); // "listening on ..."
        }

        public void Dispose()
        {
            process.Kill();
        }
    }

    public sealed class ClientTests : IClassFixture<Service>, IDisposable
    {
        private readonly string ini = Path.Combine(Application.StartupPath, "Config.ini");
        private readonly string saved;

        public ClientTests()
        {
            // The file is read here and written back in Dispose, so tests that rewrite or delete
            // Config.ini leave it as they found it. UserID is static, so it is reset to 0 here;
            // otherwise one test's SetUserID would carry over into the next.
            saved = File.ReadAllText(ini);
            SystemPublic.UserID = 0;
        }

        public void Dispose()
        {
            File.WriteAllText(ini, saved);
        }

        [Fact]
        public void EncodeThenDecodeGivesTheInputBack()
        {
            // The test expects a 19-character input to encode to 75 characters. It also expects a
            // 21-character input to give "" and a shortened code to decode to "". An all-'A' code
            // of the right length decodes to "-1".
            string encoded = CEnCode.StrEncode("2026-12-13 08:30:00");
            Assert.Equal(75, encoded.Length);
            Assert.Equal("2026-12-13 08:30:00", CEnCode.StrDecode(encoded));
            Assert.Equal("", CEnCode.StrEncode("123456789012345678901"));
            Assert.Equal("", CEnCode.StrDecode(encoded.Substring(3)));
            Assert.Equal("-1", CEnCode.StrDecode(new string('A', 75)));
        }

        [Fact]
        public void CompanyAndAutoRunAreKeptInConfigIni()
        {
            File.WriteAllText(ini, "[Other]\nIsAutoRun=1\n\n[Base]\nGetIDUrl=http://127.0.0.1:8018/getid\n");
            // The test expects GetAutoRun to return "" even though [Other] holds IsAutoRun=1.
            Assert.Equal("", CInterface.GetAutoRun());
            CInterface.SetUserID("1001,示例科技有限公司");
            CInterface.SetAutoRun("1");
            Assert.Equal(new[] { "1001", "示例科技有限公司", "1", "http://127.0.0.1:8018/getid" },
                new[] { CInterface.GetUserID(), CInterface.GetUserName(), CInterface.GetAutoRun(), CInterface.GetIDUrl() });
            Assert.Equal(1001, SystemPublic.UserID);
            Assert.Equal("示例科技有限公司", SystemPublic.CorpName);
            // Line breaks written by IniWriteValue may include "\r", so they are stripped before
            // checking that the earlier lines kept their order.
            Assert.StartsWith("[Other]\nIsAutoRun=1\n\n[Base]\n", File.ReadAllText(ini).Replace("\r", ""));
            File.Delete(ini);
            Assert.Equal("", CInterface.GetUserID());
        }

        [Fact]
        public void DoSpeakHandsItsTextToTheVoice()
        {
            TextWriter console = Console.Out;
            StringWriter spoken = new StringWriter();
            Console.SetOut(spoken);
            try
            {
                CInterface.DoSpeak("打卡成功");
            }
            finally
            {
                // Restored in finally so a throwing DoSpeak can't leave console output captured
                // for later tests.
                Console.SetOut(console);
            }
            Assert.Contains("打卡成功", spoken.ToString());
        }

        [Fact]
        public void DoGetIDUrlGivesTheCompanyOfAnAdminAndTheAccountErrors()
        {
            // These replies depend on the service's accounts file listing "admin" as an attendance
            // admin and "staff" as a non-admin.
            Assert.Equal("1001,示例科技有限公司", CInterface.DoGetIDUrl("admin", "123456"));
            Assert.Equal("0", CInterface.DoGetIDUrl("staff", "123456"));
            Assert.Equal("-1", CInterface.DoGetIDUrl("admin", "wrong"));
            Assert.Equal("-2", CInterface.DoGetIDUrl("nobody", "123456"));
        }

        [Fact]
        public void DoPostUrlRecordArrivesWithTheCallersValues()
        {
            Assert.Equal("1", CInterface.DoPostUrl("1234", "2", "2026-12-13 08:30:00"));
            string[] records = File.ReadAllLines(Path.Combine(Application.StartupPath, "records.txt"));
            Assert.Equal("1234,2,2026-12-13 08:30:00", records[records.Length - 1]);
        }

        [Fact]
        public void DoUpLoadUrlDataComesBackFromDoDownLoadUrlOfAKnownCompany()
        {
            // The data holds quotes, angle brackets and an ampersand, so the round trip checks
            // that these come back unchanged. Before SetUserID the download gives "0".
            Assert.Equal("1", CInterface.DoUpLoadUrl("<finger id=\"7\">A&B</finger>"));
            Assert.Equal("0", CInterface.DoDownLoadUrl());
            CInterface.SetUserID("1001,示例科技有限公司");
            Assert.Equal("<finger id=\"7\">A&B</finger>", CInterface.DoDownLoadUrl());
        }

        [Fact]
        public void ACallWhileNothingListensGivesEmpty()
        {
            // Nothing listens on port 1, so the call fails. The test expects "" rather than an
            // exception, and Dispose restores the URL.
            new IniFile(ini).IniWriteValue("Base", "GetIDUrl", "http://127.0.0.1:1/getid");
            Assert.Equal("", CInterface.DoGetIDUrl("admin", "123456"));
        }

        [Fact]
        public void SetInDialogModeSavesTheCompanyAndClosesTheWindow()
        {
            FrmInitData frm = new FrmInitData();
            frm.IsDialog = true;
            // The form is shown so its controls are visible and PerformClick acts on the button.
            frm.Show();
            frm.Controls.Find("txtLogin", true)[0].Text = "admin";
            frm.Controls.Find("txtPwd", true)[0].Text = "123456";
            ((Button)frm.Controls.Find("btnSet", true)[0]).PerformClick();
            Assert.True(frm.IsDisposed);
            Assert.Equal("1001", CInterface.GetUserID());
            Assert.Equal("示例科技有限公司", CInterface.GetUserName());
            Assert.Equal(1001, SystemPublic.UserID);
        }
    }
}
