using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace SchoolContact.Tests
{
    //年度更新（Form7）。起動処理と同じくProgram.Makeformでフォームを作る
    public class RolloverTests
    {
        private static string Dir()
        {
            // A fresh temporary folder per call, so no two tests or cases share files.
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        }

        //年度更新を実行する。setで設定を変えてから実行ボタンを押し、確認に「はい」と答える
        private static List<string> Rollover(string meibo, string password = "", Action<Form> set = null)
        {
            Form7 form = (Form7)Program.Makeform("nendo", meibo, password);
            return Fixture.Run(form, f =>
            {
                set?.Invoke(f);
                // button3 runs the rollover; the single Yes answers the confirmation, and later
                // boxes default to OK.
                Fixture.Click(f, "button3");
            }, DialogResult.Yes);
        }

        //レコードをキーごとに（末尾の「,」の後の空欄を除いて）
        private static Dictionary<string, string[]> Records(string meibo, out string header, out string links)
        {
            string[] f = Fixture.Open(meibo, 3, "", 0);
            // Take(66) drops the empty part left after each record's trailing comma.
            return Fixture.List(meibo, f, out header, out links).Split('!').Select(r => r.Split(',')).ToDictionary(r => r[0], r => r.Take(66).ToArray());
        }

        [Fact]
        public void RolloverOfTheSampleMovesThisYearUpAndKeepsNextYearWhole()
        {
            string dir = Dir();
            Directory.CreateDirectory(dir);
            // Walks five levels up from the test output folder to the sample folder; the files are
            // copied so that the rollover never alters the sample itself.
            string sample = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "sample");
            foreach (string file in Directory.GetFiles(sample))
            {
                File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
            }
            string meibo = Path.Combine(dir, "school.meibo");
            string list = Path.Combine(dir, "school.mib_list");
            // A prior .back1 shows the rotation: afterwards it has become .back2, and the
            // pre-rollover list is the new .back1.
            File.WriteAllText(list + ".back1", "前回のバックアップ");
            byte[] before = File.ReadAllBytes(list);
            // Record 1004 is captured before the rollover so it can be compared field for field
            // afterwards.
            string next = Fixture.List(meibo, Fixture.Open(meibo, 3, "", 0), out _, out _).Split('!').Single(r => r.StartsWith("1004,"));
            Form7 form = (Form7)Program.Makeform("nendo", meibo, "");
            string years = "";
            var seen = Fixture.Run(form, f =>
            {
                years = Fixture.Control(f, "year1").Text + "→" + Fixture.Control(f, "year2").Text;
                Fixture.Click(f, "button3");
            }, DialogResult.Yes);
            Assert.Equal("2026→2027", years);
            Assert.Equal(new[] { "実行確認|年度更新を実行します。" + Environment.NewLine + "更新後のデータは元に戻せません。" + Environment.NewLine + "よろしいですか？", "SchoolContact|更新を完了しました。" }, seen);
            Assert.Equal("2027", form.Box12);
            string[] settings = Fixture.Open(meibo, 3, "", 0);
            Assert.Equal("2027", settings[3]);
            Assert.Equal(File.ReadAllBytes(meibo), File.ReadAllBytes(Path.Combine(dir, "school.mib_backup")));
            Assert.Equal(before, File.ReadAllBytes(list + ".back1"));
            Assert.Equal("前回のバックアップ", File.ReadAllText(list + ".back2"));
            // The lock taken during the rollover is removed on success.
            Assert.False(File.Exists(Path.Combine(dir, "school.mib_lock")));
            var records = Records(meibo, out string header, out string links);
            Assert.Equal(settings[38], header);
            Assert.Equal(new[] { "1001", "1002", "1003", "1004" }, records.Keys.OrderBy(k => k));
            // Fields 2 to 5 of 1001 after the rollover: year 2027, grade 1, class 未設定 and field 5
            // at 0.
            Assert.Equal(new[] { "2027", "1", "未設定", "0" }, records["1001"].Skip(2).Take(4));
            Assert.Equal("6", records["1002"][3]);//小６ → 小学卒業生
            Assert.Equal("10", records["1003"][3]);//中３ → 中学卒業生
            Assert.Equal(next, string.Join(",", records["1004"]) + ",");//次年度のレコードはそのまま
        }

        [Fact]
        public void GraduatesMoveOrGoAsTheRadioButtonsSay()
        {
            // Each case ticks one radio button of each pair. Six and Nine are the expected grades
            // of records b (grade 5) and c (grade 9), with null meaning the record is dropped. For
            // example, radioButton2 with radioButton5 turns b into grade 6 and drops c.
            var cases = new[]
            {
                new { Radio = new[] { "radioButton1", "radioButton4" }, Six = "7", Nine = "10" },
                new { Radio = new[] { "radioButton2", "radioButton5" }, Six = "6", Nine = (string)null },
                new { Radio = new[] { "radioButton3", "radioButton4" }, Six = (string)null, Nine = "10" },
            };
            foreach (var c in cases)
            {
                string meibo = Fixture.Write(Dir(), Fixture.Settings(2026), new[] {
                    Fixture.Record("a", 2026, 0), Fixture.Record("b", 2026, 5), Fixture.Record("c", 2026, 9),
                    Fixture.Record("d", 2026, 6), Fixture.Record("e", 2026, 10), Fixture.Record("f", 2024, 3) });
                Rollover(meibo, "", f => { foreach (string r in c.Radio) Fixture.Check(f, r, true); });
                var records = Records(meibo, out _, out _);
                Assert.Equal("1", records["a"][3]);
                Assert.Equal(c.Six, records.ContainsKey("b") ? records["b"][3] : null);
                Assert.Equal(c.Nine, records.ContainsKey("c") ? records["c"][3] : null);
                Assert.False(records.ContainsKey("d") || records.ContainsKey("e") || records.ContainsKey("f"));//昨年度の卒業生と過年度は破棄
            }
        }

        [Fact]
        public void ClassResetAndMovedOutFollowTheirCheckBoxes()
        {
            string meibo = Fixture.Write(Dir(), Fixture.Settings(2026), new[] {
                Fixture.Record("a", 2026, 0, "2組"), Fixture.Record("b", 2026, 1, "3組"), Fixture.Record("t", 2026, 1, "転出") });
            Rollover(meibo, "", f =>
            {
                // With class_ch01 unticked, record a keeps its class and field 5 on moving from
                // grade 0 to 1, while b is reset. With tensyutu unticked, the 転出 record is kept.
                Fixture.Check(f, "class_ch01", false);
                Fixture.Check(f, "tensyutu", false);
            });
            var records = Records(meibo, out _, out _);
            Assert.Equal(new[] { "1", "2組", "7" }, records["a"].Skip(3).Take(3));//小１はクラス替えなし
            Assert.Equal(new[] { "2", "未設定", "0" }, records["b"].Skip(3).Take(3));
            Assert.Equal(new[] { "2", "転出", "7" }, records["t"].Skip(3).Take(3));//転出者は残り、進級する
        }

        [Fact]
        public void PhotosOfCheckedGradesAreRenamedAndTheOthersDeleted()
        {
            string dir = Dir();
            string photo = Path.Combine(dir, "school_photo");
            // ex_pics files are named by the record key zero-padded to twelve digits, with the
            // extension .001.
            string ex = Path.Combine(photo, "ex_pics", "001");
            Directory.CreateDirectory(ex);
            string meibo = Fixture.Write(dir, Fixture.Settings(2026), new[] {
                Fixture.Record("11", 2026, 0, photo: "11_2026.jpg"), Fixture.Record("12", 2026, 1, photo: "12_2026.png"),
                Fixture.Record("13", 2026, 2, photo: "13_2026.jpg") });
            // 13_2027.jpg already exists, so the rename of 13_2026.jpg collides. The record still
            // ends up pointing at 13_2027.jpg, and the failure is reported.
            foreach (string name in new[] { "11_2026.jpg", "12_2026.png", "13_2026.jpg", "13_2027.jpg" })
            {
                File.WriteAllText(Path.Combine(photo, name), name);
            }
            File.WriteAllText(Path.Combine(ex, "000000000011.001"), "");
            File.WriteAllText(Path.Combine(ex, "000000000012.001"), "");
            // Ticked grades rename the year suffix, 2026 to 2027, keeping the contents; unticking
            // photo_ch02 drops record 12's photo and its ex_pics file.
            var seen = Rollover(meibo, "", f => Fixture.Check(f, "photo_ch02", false));
            Assert.Equal("11_2026.jpg", File.ReadAllText(Path.Combine(photo, "11_2027.jpg")));
            Assert.False(File.Exists(Path.Combine(photo, "11_2026.jpg")));
            Assert.True(File.Exists(Path.Combine(ex, "000000000011.001")));
            Assert.False(File.Exists(Path.Combine(photo, "12_2026.png")) || File.Exists(Path.Combine(ex, "000000000012.001")));//小２は写真を破棄
            var records = Records(meibo, out _, out _);
            Assert.Equal(new[] { "11_2027.jpg", "", "13_2027.jpg" }, new[] { records["11"][18], records["12"][18], records["13"][18] });
            //名前を変えられなかった写真はエラーログへ
            Assert.Contains(seen, s => s.StartsWith("更新エラー通知|"));
            Assert.Contains("写真更新エラー:13_2026.jpg", File.ReadAllText(Path.Combine(dir, "schoolerrorlog.text")));
        }

        [Fact]
        public void RolloverLinkageLosesTheDroppedStudentsOnly()
        {
            // Record b is from 2025, so the rollover drops it. Links are separated by !, and their
            // third and fourth fields are record keys.
            string[] records = { Fixture.Record("a", 2026, 0), Fixture.Record("b", 2025, 0), Fixture.Record("c", 2026, 1) };
            string meibo = Fixture.Write(Dir(), Fixture.Settings(2026), records, "1,1,a,b!2,1,a,c!3,2,c,b");
            Rollover(meibo);
            Records(meibo, out _, out string links);
            // Only the link that does not mention b survives.
            Assert.Equal("2,1,a,c", links);
            // When every link is removed, the linkage falls back to 1,1,X,X, the same value
            // Fixture.Write uses by default.
            meibo = Fixture.Write(Dir(), Fixture.Settings(2026), records, "1,1,a,b");
            Rollover(meibo);
            Records(meibo, out _, out links);
            Assert.Equal("1,1,X,X", links);
        }

        [Fact]
        public void SettingsThatCannotBeReadCloseTheFormWithOneMessage()
        {
            string meibo = Fixture.Write(Dir(), Fixture.Settings(2026), new[] { Fixture.Record("a", 2026, 0) });
            Form7 form = (Form7)Program.Makeform("nendo", meibo, "");
            // Deleting the file after Makeform makes the form's own read fail when it loads. The
            // test expects one message, a closed form and no exception reaching
            // Application.ThreadException.
            File.Delete(meibo);
            Exception error = null;
            ThreadExceptionEventHandler caught = (s, e) => error = e.Exception;
            Application.ThreadException += caught;
            var seen = Fixture.Run(form, f => { });
            Application.ThreadException -= caught;
            Assert.Null(error);
            Assert.True(form.IsDisposed);
            Assert.Equal(new[] { "名簿設定ファイル読込エラー|名簿設定ファイルを読み込めませんでした。" + Environment.NewLine + "処理を中断します。" }, seen);
        }

        [Fact]
        public void CancelledListWriteRestoresTheSettingsAndTheirBackup()
        {
            string meibo = Fixture.Write(Dir(), Fixture.Settings(2026), new[] { Fixture.Record("a", 2026, 0) });
            string list = Path.ChangeExtension(meibo, ".mib_list");
            byte[] setting = File.ReadAllBytes(meibo);
            byte[] before = File.ReadAllBytes(list);
            File.WriteAllText(list + ".back1", "");
            Form7 form = (Form7)Program.Makeform("nendo", meibo, "");
            List<string> seen;
            using (new FileStream(list + ".back1", FileMode.Open, FileAccess.Read, FileShare.Read))//バックアップが開かれていて、リストの書き込みに進めない
            {
                // Yes answers the confirmation and Cancel answers the box raised by the blocked
                // backup, after which the run ends with the failure message.
                seen = Fixture.Run(form, f => Fixture.Click(f, "button3"), DialogResult.Yes, DialogResult.Cancel);
            }
            Assert.Equal("SchoolContact|処理に失敗しました。", seen.Last());
            // Box12 stays null on failure, whereas a successful rollover sets it to the new year.
            Assert.Null(form.Box12);
            Assert.Equal(setting, File.ReadAllBytes(meibo));
            Assert.Equal(setting, File.ReadAllBytes(Path.ChangeExtension(meibo, ".mib_backup")));
            Assert.Equal(before, File.ReadAllBytes(list));
            Assert.False(File.Exists(Path.ChangeExtension(meibo, ".mib_lock")) || File.Exists(list + ".tmp"));
        }

        [Fact]
        public void RefusalsLeaveListAndSettingsUntouched()
        {
            // Item1 is the expected message prefix, or キャンセル for pressing the cancel button. Item2
            // is the password, and Item3 is an optional change made to the files before the form
            // is built.
            var cases = new List<Tuple<string, string, Action<string>>>
            {
                Tuple.Create("キャンセル", "", (Action<string>)null),
                Tuple.Create("年度更新レベルチェック|現在のレベルは年度更新権限がありません。", "edt", (Action<string>)null),
                Tuple.Create("エラーメッセージ|編集のロックが30秒以内に行われています。", "", (Action<string>)(m => File.WriteAllText(Path.ChangeExtension(m, ".mib_lock"), ""))),
                Tuple.Create("メッセージ|編集ロックがされて長時間が経過しています。", "", (Action<string>)Fixture.StaleLock),//強制に「いいえ」と答えると中断する
                Tuple.Create("リスト確認エラー|リストが一致しません。", "", (Action<string>)(m =>
                {
                    string[] f = Fixture.Open(m, 3, "", 0);
                    // The rewritten settings keep othrlist in field 38, while the new list's part
                    // 0 is still ListHeader, so the two no longer match.
                    f[38] = "othrlist";
                    Fixture.Write(Path.GetDirectoryName(m), f, new[] { Fixture.Record("a", 2026, 0) });
                })),
                Tuple.Create("ハッシュ値確認エラー|リストが一致しません。", "", (Action<string>)(m =>
                {
                    string list = Path.ChangeExtension(m, ".mib_list");
                    string[] a = Fixture.Parts(list);
                    // Part 3 becomes the hash of other text, so it no longer matches the encrypted
                    // linkage in part 4.
                    a[3] = new EcoDco().sha256("1,1,X,X");
                    Fixture.WriteParts(list, a);
                })),
            };
            foreach (var c in cases)
            {
                string dir = Dir();
                string meibo = c.Item2 == ""
                    ? Fixture.Write(dir, Fixture.Settings(2026), new[] { Fixture.Record("a", 2026, 0) })
                    : Fixture.Write(dir, Fixture.Settings(2026), new[] { Fixture.Record("a", 2026, 0) }, admin: "adm", editor: "edt", viewer: "vw");
                c.Item3?.Invoke(meibo);
                byte[] setting = File.ReadAllBytes(meibo);
                byte[] list = File.ReadAllBytes(Path.ChangeExtension(meibo, ".mib_list"));
                Form7 form = (Form7)Program.Makeform("nendo", meibo, c.Item2);
                // The same three answers serve every case; the No is what declines forcing the
                // stale lock, and unused answers are never consumed.
                var seen = Fixture.Run(form, f => Fixture.Click(f, c.Item1 == "キャンセル" ? "button1" : "button3"), DialogResult.Yes, DialogResult.No, DialogResult.Yes);
                Assert.True(form.IsDisposed, c.Item1);
                if (c.Item1 != "キャンセル")
                {
                    Assert.Contains(seen, s => s.StartsWith(c.Item1));
                }
                Assert.Equal(setting, File.ReadAllBytes(meibo));
                Assert.Equal(list, File.ReadAllBytes(Path.ChangeExtension(meibo, ".mib_list")));
                // No backup, temporary or log file may remain; the lock file is left out because
                // some cases create it themselves.
                Assert.Equal(new[] { "school.meibo", "school.mib_list" }, Directory.GetFiles(dir).Select(Path.GetFileName).Where(n => n != "school.mib_lock").OrderBy(n => n));
            }
        }
    }
}
