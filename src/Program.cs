/*
 * Starts the tool from the command line: it checks the arguments, opens the roster settings file
 * and works out the access level from the optional password. It then launches either the
 * year-rollover form (nendo) or the version-4 update form (v4), filled with values from the
 * settings. Makeform splits the decoded file into lines and tries the encrypted settings lines
 * through Opensetting, whose key comes from Makekey. A wrong password shows a message and yields
 * no form, which Main turns into exit code 1.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

//起動処理（メインフォームに代わり、名簿設定ファイルを開いて年度更新・名簿更新フォームを起動する）
namespace SchoolContact
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // Two or three arguments are accepted; any other count, an unknown command or a
            // missing file prints usage and exits with code 1 before any window is created.
            if (args.Length < 2 || args.Length > 3 || (args[0] != "nendo" && args[0] != "v4") || !File.Exists(args[1]))
            {
                Console.WriteLine("使い方: SchoolContact.exe <nendo|v4> <X.meibo> [パスワード]");
                Environment.ExitCode = 1;
                return;
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // The full path is passed so that the sibling files derived from it (.mib_list,
            // .mib_lock, _photo) resolve in the file's own folder whatever the working directory
            // is.
            Form form = Makeform(args[0], Path.GetFullPath(args[1]), args.Length == 3 ? args[2] : "");
            if (form == null)
            {
                Environment.ExitCode = 1;
                return;
            }
            Application.Run(form);
        }

        //名簿設定ファイルを開き、パスワードからレベルを決めて、メインフォームと同じ値をフォームへ渡す
        internal static Form Makeform(string command, string file_path, string password)
        {
            Mrock mr = new Mrock();
            string[] plane = mr.decode(File.ReadAllText(file_path)).Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
            int level = 0;
            string data = null;
            if (!plane[1].EndsWith(":PASS"))//パスワードなし
            {
                data = Opensetting(plane[3], plane[2], "", 0);
            }
            else//管理者3(3行目)、編集用2(4行目)、閲覧用1(5行目)の順に試す
            {
                for (level = 3; level >= 1; level--)
                {
                    data = Opensetting(plane[6 - level], plane[2], password, level);
                    if (data != null)
                    {
                        break;
                    }
                }
            }
            if (data == null)
            {
                MessageBox.Show("パスワードが違います。", "SchoolContact", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return null;
            }
            string[] setdata = data.Split(',');
            string path = Path.ChangeExtension(file_path, null);
            string key = level == 0 ? "" : mr.encode_key(password);
            // Any command other than nendo reaches the Form3 branch; Main only lets v4 through.
            if (command == "nendo")
            {
                return new Form7 { Box1 = level, Box2 = file_path, Box3 = path + ".mib_list", Box4 = path + ".mib_lock", Box5 = path + "_photo",
                    Box6 = key, Box7 = setdata[1], Box8 = setdata[2], Box9 = true, Box10 = setdata[38], Box13 = int.Parse(setdata[40]) };
            }
            return new Form3 { Box0 = false, Box1 = file_path, Box2 = key, Box3 = level, Box7 = path + ".mib_list", Box8 = path + ".mib_lock",
                Box11 = setdata[38], Box13 = bool.Parse(setdata[39]), Box14 = int.Parse(setdata[40]), Box15 = bool.Parse(setdata[41]), Box16 = bool.Parse(setdata[42]) };
        }

        //設定データの1行を、パスワードとレベルの鍵で復号化する（開けない場合はnull）
        private static string Opensetting(string line, string iv, string password, int level)
        {
            try
            {
                // Any exception from decryption, such as a wrong key, becomes null so that
                // Makeform can try the next level.
                return new EcoDco().Decrypt(line, Makekey(password, level), iv);
            }
            catch
            {
                return null;
            }
        }

        //パスワードとレベルから設定データの鍵（16進数文字列）を作る
        internal static string Makekey(string password, int level)
        {
            // The salt is fixed, so the same password and level always give the same key;
            // Fixture.Write relies on this to produce lines that Makeform can open.
            byte[] salt = Encoding.UTF8.GetBytes(@"夏は夜。月の頃はさらなり。");
            using (Rfc2898DeriveBytes rfc2898 = new Rfc2898DeriveBytes(Form7.PASSWORD(password, level), salt, 1000))
            {
                // The 24 derived bytes become a 48-character uppercase hex string, with the dashes
                // BitConverter inserts removed.
                return BitConverter.ToString(rfc2898.GetBytes(24)).Replace("-", string.Empty);
            }
        }
    }
}
