/*
 * Tests the version-4 update form (Form3) and the extension-items dialog (Form13), built through
 * Program.Makeform with the v4 command. Write gives every test the same two records and linkage,
 * optionally with passwords. Each test either clicks save (button2) and reopens the rewritten
 * files, or collects the validation messages. In the latter case it checks that both files keep
 * their exact bytes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace SchoolContact.Tests
{
    //名簿更新（Form3）と拡張設定（Form13）。起動処理と同じくProgram.Makeformでフォームを作る
    public class UpdateTests
    {
        private static string Write(string[] f, string admin = null)
        {
            return Fixture.Write(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")), f,
                new[] { Fixture.Record("1001", 2026, 0, "１組"), Fixture.Record("1002", 2026, 9, "転出") }, "1,1,1001,1002", admin, "edt", "vw");
        }

        private static void Text(Form f, string name, string text)
        {
            Fixture.Control(f, name).Text = text;
        }

        [Fact]
        public void UpdateWritesVersion4FilesOpeningUnderEachPasswordAndTheNewListKey()
        {
            string[] old = Fixture.Settings(2026);
            old[23] = "True";//中１へ移行する
            old[24] = "False";
            string meibo = Write(old, "adm");
            string records = Fixture.List(meibo, old, out _, out _);
            // Yes answers the save confirmation and OK the completion notice.
            var seen = Fixture.Run((Form)Program.Makeform("v4", meibo, "adm"), f => Fixture.Click(f, "button2"), DialogResult.Yes, DialogResult.OK);
            Assert.Equal("SchoolContact|設定を保存しました。", seen.Last());
            string[] lines = Fixture.Lines(meibo);
            Assert.Equal("StudentsCommunicationManagementbook_settingfile_v4:PASS", lines[1]);
            Assert.Equal(lines[0], new EcoDco().sha256(string.Join(Environment.NewLine, lines.Skip(1))));
            string[] admin = Fixture.Open(meibo, 3, "adm", 3);
            Assert.Equal(new[] { "2026", "テスト小学校" }, admin.Skip(3).Take(2));
            Assert.Equal(new[] { "True", "False", "", "edt", "vw" }, new[] { admin[23], admin[24], admin[30], admin[31], admin[32] });//管理者パスワードは書かない
            Assert.Equal(admin[1], Fixture.Open(meibo, 4, "edt", 2)[1]);
            Assert.Equal(admin[1], Fixture.Open(meibo, 5, "vw", 1)[1]);
            Assert.NotEqual(old[1], admin[1]);//新しいリストの鍵
            string list = Fixture.List(meibo, admin, out string header, out string links);
            Assert.Equal(admin[38], header);
            // The plaintext equals the old one with each ! separator replaced, so no record
            // content changes.
            Assert.Equal(records.Replace("!", "‡"), list);//「‡」で区切られたレコード
            Assert.Equal("1,1,1001,1002", links);
            Assert.Equal(File.ReadAllBytes(meibo), File.ReadAllBytes(Path.ChangeExtension(meibo, ".mib_backup")));
        }

        [Fact]
        public void ExtensionItemsSavedInForm13EndUpInFields43To46()
        {
            string meibo = Write(Fixture.Settings(2026));
            int stage = 0;
            // Stage 0 enters a,b, which contains a comma, and saves. Once that error has been seen
            // (seen.Count is 1), stage 1 enters 項目0 to 項目3 and saves again. BeginInvoke defers
            // each click until after the current timer tick returns.
            Action<Form, List<string>> form13 = (d, seen) =>
            {
                if (d is Form13 && (stage == 0 || (stage == 1 && seen.Count == 1)))
                {
                    for (int i = 0; i < 4; i++)
                    {
                        Text(d, "ex_list" + i, stage == 0 ? "a,b" : "項目" + i);
                    }
                    stage++;
                    d.BeginInvoke((Action)(() => Fixture.Click(d, "button2")));
                }
            };
            var result = Fixture.Run((Form)Program.Makeform("v4", meibo, ""), f =>
            {
                Fixture.Check(f, "checkBox6", true);
                Fixture.Click(f, "ex_btn");
                Fixture.Click(f, "button2");
            }, form13, DialogResult.OK, DialogResult.Yes);
            Assert.Equal("SchoolContact|拡張項目に「,」が含まれています。" + Environment.NewLine + "これは使用できない文字です。", result[0]);
            string[] data = Fixture.Open(meibo, 3, "", 0);
            Assert.Equal("StudentsCommunicationManagementbook_settingfile_v4", Fixture.Lines(meibo)[1]);
            // Field 42 is True from checkBox6, and fields 43 to 46 hold ex_list1, ex_list2,
            // ex_list3 and then ex_list0.
            Assert.Equal(new[] { "True", "項目1", "項目2", "項目3", "項目0" }, data.Skip(42).Take(5));
        }

        [Fact]
        public void ChecksStopTheSaveAndLeaveTheFilesUntouched()
        {
            string meibo = Write(Fixture.Settings(2026));
            byte[] setting = File.ReadAllBytes(meibo);
            byte[] list = File.ReadAllBytes(Path.ChangeExtension(meibo, ".mib_list"));
            var seen = Fixture.Run((Form)Program.Makeform("v4", meibo, ""), f =>
            {
                // Each attempt sets one field, tries to save and then restores the value, so each
                // check fails on its own.
                Action<string, string> attempt = (name, text) =>
                {
                    string keep = Fixture.Control(f, name).Text;
                    Text(f, name, text);
                    Fixture.Click(f, "button2");
                    Text(f, name, keep);
                };
                attempt("year", "");
                attempt("schoolname", "");
                attempt("schoolname", "東,西小学校");
                Fixture.Check(f, "checkBox11", true);
                attempt("textBox3", "");
                Text(f, "textBox3", "same");
                attempt("textBox4", "same");
                Fixture.StaleLock(meibo);//古いロックの強制に「いいえ」と答えると中断する
                Fixture.Click(f, "button2");
            }, Enumerable.Repeat(new[] { DialogResult.Yes, DialogResult.OK }, 5).SelectMany(a => a).Concat(new[] { DialogResult.Yes, DialogResult.No, DialogResult.Yes }).ToArray());
            Assert.Equal(new[] { "年度設定が正しくありません。", "学校名が設定されていません。", "学校名に「,」が含まれています。" + Environment.NewLine + "これは使用できない文字です。",
                "管理者用パスワードが設定されていません。", "管理者と編集用に同じパスワードが設定されています。" + Environment.NewLine + "異なるパスワードを設定してください。",
                "編集ロックがされて長時間が経過しています。" + Environment.NewLine + "ロックがなんらかの理由で解除されなかった可能性があります。" + Environment.NewLine + "強制的に処理を行いますか？（「はい」を推奨）" },
                seen.Where((s, i) => i % 2 == 1).Select(s => s.Substring(s.IndexOf('|') + 1)));
            Assert.Equal(setting, File.ReadAllBytes(meibo));
            Assert.Equal(list, File.ReadAllBytes(Path.ChangeExtension(meibo, ".mib_list")));
            // No .mib_backup means no save got as far as making a backup.
            Assert.False(File.Exists(Path.ChangeExtension(meibo, ".mib_backup")));
        }

        [Fact]
        public void FormControlsFollowTheirCheckBoxes()
        {
            string meibo = Write(Fixture.Settings(2026));
            var seen = new List<string>();
            Fixture.Run((Form)Program.Makeform("v4", meibo, ""), f =>
            {
                TextBox year = (TextBox)Fixture.Control(f, "year");
                TextBox admin = (TextBox)Fixture.Control(f, "textBox3");
                // 20a6 is not a valid year, so the box turns pink; a valid year turns it white
                // again.
                year.Text = "20a6";
                seen.Add(year.Text + year.BackColor.Name);
                year.Text = "2027";
                seen.Add(year.Text + year.BackColor.Name);
                Fixture.Check(f, "checkBox11", true);
                seen.Add(admin.Enabled + "," + Fixture.Control(f, "textBox4").Enabled);
                admin.Text = "adm";
                // textBox4 stays disabled until an admin password is typed, and the admin box
                // masks input with *.
                seen.Add(Fixture.Control(f, "textBox4").Enabled + "," + admin.PasswordChar);
                Fixture.Check(f, "checkBox12", true);
                seen.Add(admin.PasswordChar == '\0' ? "表示" : "非表示");
                Fixture.Check(f, "checkBox11", false);
                seen.Add(admin.Enabled.ToString());
                Fixture.Check(f, "checkBox4", true);
                // Ticking checkBox4 changes the text of class_ch01 to 0歳児 and disables
                // radioButton1; separately, ex_btn is enabled only while checkBox6 is ticked.
                seen.Add(Fixture.Control(f, "class_ch01").Text + Fixture.Control(f, "radioButton1").Enabled);
                seen.Add(Fixture.Control(f, "ex_btn").Enabled.ToString());
                Fixture.Check(f, "checkBox6", true);
                seen.Add(Fixture.Control(f, "ex_btn").Enabled.ToString());
            });
            Assert.Equal(new[] { "Pink", "2027White", "True,False", "True,*", "表示", "False", "0歳児False", "False", "True" }, seen);
        }
    }
}
