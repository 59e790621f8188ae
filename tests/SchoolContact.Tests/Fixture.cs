/*
 * Builds roster settings files and list files in the layout Program.Makeform reads, reads them
 * back for assertions, and drives Windows Forms under test. Write encrypts a settings array with
 * keys from Program.Makekey and encrypts records and linkage with the fixed LKey/LIv. Settings
 * stores LKey/LIv encoded in fields 1 and 2, so List can reopen the list. Run shows a form and
 * performs an action on a timer once the form is visible, then closes it. Meanwhile Answer's own
 * timer answers message boxes in order and records their title and text. These helpers share the
 * one message loop and Application.OpenForms, hence the serial test runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SchoolContact.Tests
{
    //名簿設定ファイルとリストファイルを書く（テスト及びsample/用）と、フォームを動かす
    internal static class Fixture
    {
        /// <summary>
        /// Header of a settings file without passwords; Write appends :PASS when an admin password
        /// is given, and Makeform checks for that suffix.
        /// </summary>
        public const string Head = "StudentsCommunicationManagementbook_settingfile";
        /// <summary>
        /// Written both as part 0 of the list file and as settings field 38, so the two match
        /// unless a test changes one of them.
        /// </summary>
        public const string ListHeader = "1a2b3c4d";
        /// <summary>
        /// Fixed list key and IV. Settings stores them through Mrock.encode_key, while the list
        /// itself is encrypted with these raw values.
        /// </summary>
        public const string LKey = "00112233445566778899AABBCCDDEEFF0011223344556677";
        public const string LIv = "0F1E2D3C4B5A69788796A5B4C3D2E1F0";

        //56項目の設定データ（パスワードなし、各学年のクラス替え・写真は引き継ぐ）
        public static string[] Settings(int year)
        {
            Mrock mr = new Mrock();
            // Every field starts as False; Makeform later parses field 40 as an int and fields 39,
            // 41 and 42 as bools, so those must stay parseable.
            string[] f = Enumerable.Repeat("False", 56).ToArray();
            f[0] = "id000001";
            f[1] = mr.encode_key(LKey);
            f[2] = mr.encode_key(LIv);
            f[3] = year.ToString();
            f[4] = "テスト小学校";
            for (int i = 5; i <= 22; i++) f[i] = "True";
            f[24] = "True";//卒業生へ移行する
            f[26] = "True";
            f[28] = "True";//転出者を破棄
            f[30] = f[31] = f[32] = "";
            f[36] = "pk"; f[37] = "pi";
            f[38] = ListHeader;
            f[40] = "0";
            for (int i = 43; i <= 46; i++) f[i] = "0";
            f[47] = "ck"; f[48] = "ci";
            for (int i = 51; i <= 55; i++) f[i] = "0";
            return f;
        }

        //66項目のレコード
        public static string Record(string key, int year, int grade, string cls = "1組", string photo = "")
        {
            // Fields default to v0..v65 so a test can see which fields were left alone. The comma
            // added on return makes the record split into 67 parts, the last one empty.
            string[] r = Enumerable.Range(0, 66).Select(i => "v" + i).ToArray();
            r[0] = key; r[1] = "メモ" + key; r[2] = year.ToString(); r[3] = grade.ToString();
            // grade % 10 keeps the day a single digit: grade 10 gives 2015/04/00.
            r[4] = cls; r[5] = "7"; r[10] = "2015/04/0" + grade % 10; r[11] = "男";
            r[18] = photo; r[19] = "";
            return string.Join(",", r) + ",";
        }

        //X.meibo と X.mib_list を書き、X.meiboのパスを返す。adminがnullならパスワードなし
        public static string Write(string dir, string[] f, IEnumerable<string> records, string links = "1,1,X,X",
            string admin = null, string editor = "", string viewer = "")
        {
            Directory.CreateDirectory(dir);
            string meibo = Path.Combine(dir, "school.meibo");
            EcoDco ed = new EcoDco();
            string iv = "A0B1C2D3E4F5061728394A5B6C7D8E9F";
            string head = admin == null ? Head : Head + ":PASS";
            // These assignments write into the caller's array, so an array reused for a later
            // Write carries the passwords with it.
            if (admin != null)
            {
                f[29] = "True"; f[30] = admin; f[31] = editor; f[32] = viewer;
            }
            string plane = string.Join(",", f);
            string[] lines = admin == null
                ? Enumerable.Repeat(ed.Encrypt(plane, Program.Makekey("", 0), iv), 3).ToArray()
                : new[] { ed.Encrypt(plane, Program.Makekey(admin, 3), iv), ed.Encrypt(plane, Program.Makekey(editor, 2), iv), ed.Encrypt(plane, Program.Makekey(viewer, 1), iv) };
            string body = string.Join(Environment.NewLine, new[] { head, iv }.Concat(lines));
            File.WriteAllText(meibo, new Mrock().encode(ed.sha256(body) + Environment.NewLine + body));
            // Records are joined with ! before encryption; each list part is stored next to the
            // sha256 of its ciphertext.
            string data = ed.Encrypt(string.Join("!", records), LKey, LIv);
            string link = ed.Encrypt(links, LKey, LIv);
            WriteParts(Path.ChangeExtension(meibo, ".mib_list"), new[] { ListHeader, ed.sha256(data), data, ed.sha256(link), link });
            return meibo;
        }

        //30秒より前に作られた（解除されなかった）編集ロック。Monoでは作成日時として最終更新日時が読まれる
        public static void StaleLock(string meibo)
        {
            string rock = Path.ChangeExtension(meibo, ".mib_lock");
            File.WriteAllText(rock, "");
            // Setting both times makes the lock look five minutes old whichever one the runtime
            // reads, well past the 30-second window.
            File.SetCreationTime(rock, DateTime.Now.AddMinutes(-5));
            File.SetLastWriteTime(rock, DateTime.Now.AddMinutes(-5));
        }

        //リストファイルの5部分（ヘッダー、データのハッシュ、データ、リンケージのハッシュ、リンケージ）
        public static string[] Parts(string list)
        {
            // Reverses WriteParts: decompress, UTF-8 decode and Mrock.decode, then split on ?, so
            // a ? inside a part would shift the indices.
            return new Mrock().decode(Encoding.UTF8.GetString(new Compressor().Decomp(File.ReadAllBytes(list)))).Split('?');
        }

        public static void WriteParts(string list, string[] parts)
        {
            File.WriteAllBytes(list, new Compressor().Comp(Encoding.UTF8.GetBytes(new Mrock().encode(string.Join("?", parts)))));
        }

        //名簿設定ファイルの行（0:ハッシュ 1:ヘッダー 2:IV 3～5:設定データ）
        public static string[] Lines(string meibo)
        {
            return new Mrock().decode(File.ReadAllText(meibo)).Split(new[] { Environment.NewLine }, StringSplitOptions.None);
        }

        //設定データの行を開く
        public static string[] Open(string meibo, int line, string password, int level)
        {
            string[] p = Lines(meibo);
            return new EcoDco().Decrypt(p[line], Program.Makekey(password, level), p[2]).Split(',');
        }

        //リストファイルを設定データの鍵で開き、レコード部分（復号化済み）を返す
        public static string List(string meibo, string[] f, out string header, out string links)
        {
            Mrock mr = new Mrock();
            EcoDco ed = new EcoDco();
            string[] a = Parts(Path.ChangeExtension(meibo, ".mib_list"));
            header = a[0];
            // The key and IV come from settings fields 1 and 2 through decode_key, so settings
            // from another write of the list will not open it.
            links = ed.Decrypt(a[4], mr.decode_key(f[1]), mr.decode_key(f[2]));
            return ed.Decrypt(a[2], mr.decode_key(f[1]), mr.decode_key(f[2]));
        }

        //bodyの間に開いたメッセージボックスにanswersの順に答え（なければOK）、「表題|本文」を返す。
        //メッセージボックス以外のフォームはdialogへ渡す
        public static List<string> Answer(Action body, Action<Form, List<string>> dialog, params DialogResult[] answers)
        {
            List<string> seen = new List<string>();
            Queue<DialogResult> q = new Queue<DialogResult>(answers);
            DateTime start = DateTime.Now;
            // A Windows Forms Timer ticks on the UI thread, so it keeps running while the modal
            // loops inside body pump messages.
            Timer answer = new Timer { Interval = 50 };
            answer.Tick += (s, e) =>
            {
                List<Form> open = Application.OpenForms.Cast<Form>().ToList();
                // At most one message box is answered per tick, and the tick then returns at once;
                // other forms are passed to dialog only on ticks with no message box open.
                foreach (Form o in open.Where(o => o.GetType().Name == "MessageBoxForm"))
                {
                    seen.Add(o.Text + "|" + o.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o));
                    // Answers are used in order, and once the queue is empty every further box
                    // gets OK.
                    o.DialogResult = q.Count > 0 ? q.Dequeue() : DialogResult.OK;
                    return;
                }
                // After 60 seconds every open form is closed, so a stuck test ends instead of
                // hanging.
                if (DateTime.Now - start > TimeSpan.FromSeconds(60))
                {
                    open.ForEach(o => o.Close());
                }
                else if (dialog != null)
                {
                    open.ForEach(o => dialog(o, seen));
                }
            };
            answer.Start();
            try
            {
                body();
            }
            finally
            {
                // Disposing stops the timer so it cannot answer boxes belonging to the next test.
                answer.Dispose();
            }
            return seen;
        }

        //フォームを起動し、表示後にactを行って閉じる
        public static List<string> Run(Form form, Action<Form> act, params DialogResult[] answers)
        {
            return Run(form, act, null, answers);
        }

        /// <summary>
        /// The action runs once, 200 ms after Application.Run starts; closing the form then ends
        /// Application.Run, and with it Answer.
        /// </summary>
        public static List<string> Run(Form form, Action<Form> act, Action<Form, List<string>> dialog, params DialogResult[] answers)
        {
            Timer go = new Timer { Interval = 200 };
            go.Tick += (s, e) =>
            {
                go.Stop();
                // A form that closed itself while loading is skipped, but Run still returns the
                // messages it showed.
                if (!form.IsDisposed && form.Visible)
                {
                    act(form);
                }
                if (!form.IsDisposed)
                {
                    form.Close();
                }
            };
            go.Start();
            try
            {
                return Answer(() => Application.Run(form), dialog, answers);
            }
            finally
            {
                go.Dispose();
            }
        }

        public static void Check(Form form, string name, bool on)
        {
            // Anything that is not a RadioButton is cast to CheckBox, so a control of another type
            // throws.
            Control c = Control(form, name);
            if (c is RadioButton)
            {
                ((RadioButton)c).Checked = on;
            }
            else
            {
                ((CheckBox)c).Checked = on;
            }
        }

        public static Control Control(Form form, string name)
        {
            // Searches nested controls too; an unknown name throws because the result array is
            // empty.
            return form.Controls.Find(name, true)[0];
        }

        public static void Click(Form form, string name)
        {
            ((Button)Control(form, name)).PerformClick();
        }
    }
}
