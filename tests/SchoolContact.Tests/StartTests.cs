/*
 * Tests startup in two ways. Makeform is called in-process to check how the password picks the
 * access level, and the built program is run under mono to check argument handling. The levels
 * tested are 3, 2 and 1 for the three passwords, no form for a wrong one, and 0 for a roster with
 * no passwords.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace SchoolContact.Tests
{
    //起動処理（Program）
    public class StartTests
    {
        [Fact]
        public void PasswordDecidesTheLevel()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string meibo = Fixture.Write(dir, Fixture.Settings(2026), new[] { Fixture.Record("1001", 2026, 0) }, admin: "adm", editor: "edt", viewer: "vw");
            // The admin, editor and viewer passwords set in the roster file map to levels 3, 2 and
            // 1.
            Assert.Equal(3, ((Form7)Program.Makeform("nendo", meibo, "adm")).Box1);
            Assert.Equal(2, ((Form7)Program.Makeform("nendo", meibo, "edt")).Box1);
            Assert.Equal(1, ((Form3)Program.Makeform("v4", meibo, "vw")).Box3);
            Form form = null;
            // A wrong password must produce no form and show a message with the program name as
            // caption.
            var seen = Fixture.Answer(() => form = Program.Makeform("nendo", meibo, "wrong"), null);
            Assert.Null(form);
            Assert.Contains("SchoolContact|パスワードが違います。", seen);
            //パスワードなしの名簿は、与えられたパスワードによらずレベル0
            Form7 f7 = (Form7)Program.Makeform("nendo", Fixture.Write(dir + "b", Fixture.Settings(2026), new string[0]), "adm");
            Assert.Equal(0, f7.Box1);
            Assert.Equal("", f7.Box6);
        }

        [Fact]
        public void WrongArgumentsPrintTheUsageLine()
        {
            foreach (string args in new[] { "", "nendo", "copy x.meibo", "nendo none.meibo" })
            {
                // Runs the program in a separate process so that its exit code and console output
                // can be checked. Each of the four argument sets must fail with exit code 1.
                ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + typeof(Program).Assembly.Location + "\" " + args)
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                };
                using (Process p = Process.Start(psi))
                {
                    // Standard output is read to the end before WaitForExit, so a full pipe cannot
                    // leave both processes waiting on each other.
                    string output = p.StandardOutput.ReadToEnd();
                    p.WaitForExit();
                    Assert.Equal(1, p.ExitCode);
                    Assert.Contains("使い方: SchoolContact.exe <nendo|v4> <X.meibo>", output);
                }
            }
        }
    }
}
