/*
 * Loads, edits and rewrites the roster settings file, and re-encrypts the list file that goes with
 * it under a newly generated key. On load, Roadsetteing reads the settings file and checks its
 * SHA-256 first line. It then derives a key from the caller's password and access level and
 * decrypts the first slot that opens; InsertBox copies the resulting comma-separated record into
 * the controls. On save, Savesetting_all validates the inputs. Savedata then confirms the file is
 * unchanged, takes a lock file, rebuilds the list file through Listmake, and writes one encrypted
 * slot per access level. Results go back to the caller through the Box properties, and the sw flag
 * blocks a second save while loading or saving is under way.
 */
using System;
using System.Drawing;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace SchoolContact
{
    /// <summary>
    /// Modal dialog: the caller fills the Box input properties before showing it and reads the Box
    /// output properties after it closes.
    /// </summary>
    public class Form3 : Form
    {
        /// <summary>
        /// Encoded password from Box2; it is turned back into plain text with Mrock.decode_key
        /// before key derivation or display.
        /// </summary>
        private string password;
        private string path_name;
        /// <summary>
        /// Access level from Box3. It picks the padding table in PASSWORD (3 admin, 2 editor, 1
        /// viewer, 0 no password), and at 3 InsertBox also restores the admin-only options.
        /// </summary>
        private int level;
        /// <summary>
        /// Encoded key and IV of the list file as it is now, taken from fields 1 and 2 of the
        /// loaded settings record; Listmake needs them to decrypt the old list before re-encrypting
        /// it.
        /// </summary>
        private string lkey;
        private string liv;
        /// <summary>
        /// Fields 36 to 37 and 47 to 48 of the settings record, kept as loaded and written back
        /// unchanged by MakeSavedata.
        /// </summary>
        private string p_key;
        private string p_iv;
        private string c_key;
        private string c_iv;
        /// <summary>
        /// List file path (Box7) and lock file path (Box8); the lock file's existence and creation
        /// time coordinate saves between users.
        /// </summary>
        private string list_path;
        private string rock_path;
        /// <summary>
        /// Re-entrancy flag: false while Form3_Load fills the controls and while a save runs, so
        /// Button2_Click does nothing in those windows.
        /// </summary>
        private bool sw;
        /// <summary>
        /// New list key and IV, produced in Savedata as hex strings and then passed through
        /// Mrock.encode_key; MakeSavedata and Listmake read them, so they must be set before either
        /// is called.
        /// </summary>
        private string key_s;
        private string iv_s;
        /// <summary>
        /// Creation time of an existing lock file, used to decide whether the lock is older than 30
        /// seconds.
        /// </summary>
        private DateTime rockDT;
        /// <summary>
        /// Encoded list-file text built by Listmake and written, after compression, by Savedata.
        /// </summary>
        private string finaldata;
        /// <summary>
        /// List header from Box11; after a successful save it takes the new make_header value,
        /// which goes back out as Box11.
        /// </summary>
        private string list_header;
        /// <summary>
        /// Eight hex characters from a new GUID, generated once per save. It is stored as field 38
        /// of every settings variant and as the first '?'-separated segment of the list file, so
        /// both files carry the same tag.
        /// </summary>
        private string make_header;
        /// <summary>
        /// When true (Box0), the save confirmation prompt is skipped.
        /// </summary>
        private bool firstsetting;
        /// <summary>
        /// Birthday-list flag from Box13; InsertBox uses it, not the record's field 39, to set
        /// checkBox3.
        /// </summary>
        private bool birthday;
        private bool csv_out;
        private bool ex_list_on;
        /// <summary>
        /// Extended-item settings. They are exchanged with Form13 and stored as fields 43 to 46,
        /// with "0" in the record leaving the field as it was.
        /// </summary>
        private string ex_list0;
        private string ex_list1;
        private string ex_list2;
        private string ex_list3;
        /// <summary>
        /// 1 selects infant mode (checkBox4) and 0 the school mode, and it drives the label set
        /// chosen in Textset.
        /// </summary>
        private int list_no;
        /// <summary>
        /// First line of the decoded settings file, the SHA-256 of the remaining five lines.
        /// </summary>
        private string header1;
        /// <summary>
        /// stamp1 is the settings file's last write time when it was read; Savedata compares it
        /// with stamp2, read just before saving, to detect a change by another user.
        /// </summary>
        private DateTime stamp1;
        private DateTime stamp2;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox year;
        private System.Windows.Forms.TextBox schoolname;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox photo_ch;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.CheckBox photo_ch09;
        private System.Windows.Forms.CheckBox photo_ch08;
        private System.Windows.Forms.CheckBox photo_ch07;
        private System.Windows.Forms.CheckBox photo_ch06;
        private System.Windows.Forms.CheckBox photo_ch05;
        private System.Windows.Forms.CheckBox photo_ch04;
        private System.Windows.Forms.CheckBox photo_ch03;
        private System.Windows.Forms.CheckBox photo_ch02;
        private System.Windows.Forms.CheckBox photo_ch01;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox class_ch09;
        private System.Windows.Forms.CheckBox class_ch08;
        private System.Windows.Forms.CheckBox class_ch07;
        private System.Windows.Forms.CheckBox class_ch06;
        private System.Windows.Forms.CheckBox class_ch05;
        private System.Windows.Forms.CheckBox class_ch04;
        private System.Windows.Forms.CheckBox class_ch03;
        private System.Windows.Forms.CheckBox class_ch02;
        private System.Windows.Forms.CheckBox class_ch01;
        private System.Windows.Forms.CheckBox checkBox7;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.RadioButton radioButton4;
        private System.Windows.Forms.RadioButton radioButton5;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.RadioButton radioButton2;
        private System.Windows.Forms.RadioButton radioButton1;
        private System.Windows.Forms.RadioButton radioButton3;
        private System.Windows.Forms.TextBox textBox3;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox textBox4;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox textBox5;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.CheckBox checkBox11;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.CheckBox checkBox12;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.CheckBox checkBox2;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.CheckBox checkBox3;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox checkBox4;
        private System.Windows.Forms.CheckBox checkBox5;
        private System.Windows.Forms.CheckBox checkBox6;
        private System.Windows.Forms.Button ex_btn;
        private System.Windows.Forms.CheckBox checkBox8;
        private System.Windows.Forms.CheckBox checkBox9;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label17;
        /// <summary>
        /// Box0 to Box3, Box7, Box8, Box11 and Box13 to Box16 are read in Form3_Load. Savedata
        /// writes Box2 to Box4, Box6, Box9 to Box11 and Box13 to Box19 as results. Box12 becomes
        /// true when the settings file changed while this dialog was open.
        /// </summary>
        public bool Box0 { get; set; }
        public string Box1 { get; set; }
        public string Box2 { get; set; }
        public int Box3 { get; set; }
        public bool Box4 { get; set; }
        public string Box6 { get; set; }
        public string Box7 { get; set; }
        public string Box8 { get; set; }
        public string Box9 { get; set; }
        public string Box10 { get; set; }
        public string Box11 { get; set; }
        public bool Box12 { get; set; }
        public bool Box13 { get; set; }
        public int Box14 { get; set; }
        public bool Box15 { get; set; }
        public bool Box16 { get; set; }
        public string Box17 { get; set; }
        public string Box18 { get; set; }
        public string Box19 { get; set; }
        public string Box20 { get; set; }
        /// <summary>
        /// Never added to the form's Controls; Listmake uses it only as an in-memory row buffer
        /// while re-encrypting the list.
        /// </summary>
        private System.Windows.Forms.ListView listView1 = new System.Windows.Forms.ListView();
        public Form3()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// Keeps the year box numeric by rewriting its text to the parsed integer, so "0042"
        /// becomes "42" and "ab" becomes empty. Setting Text raises this handler again, but the
        /// second pass finds the same text and stops. An empty box turns pink as a missing-value
        /// cue.
        /// </summary>
        private void TextBox1_TextChanged(object sender, EventArgs e)
        {
            if (int.TryParse(this.year.Text, out int year))
            {
                this.year.Text = year.ToString();
            }
            else
            {
                this.year.Text = "";
            }
            if (this.year.Text != "")
            {
                this.year.BackColor = Color.White;
            }
            else
            {
                this.year.BackColor = Color.Pink;
            }
        }
        /// <summary>
        /// Copies a loaded settings record into the controls by fixed index, matching the field
        /// order in MakeSavedata. Boolean fields compare with "True" as bool.ToString writes it,
        /// and they only ever set Checked to true, so a control left unchecked keeps its designer
        /// default. The caller guarantees at least 51 fields, since the highest index read is 50.
        /// </summary>
        private void InsertBox(string[] data)
        {
            // Keep the old list key and IV, because Listmake must decrypt the existing list with
            // them before the new key replaces them.
            this.lkey = data[1];
            this.liv = data[2];
            this.year.Text = data[3];
            this.schoolname.Text = data[4];
            if (data[5] == "True")
            {
                this.class_ch01.Checked = true;
            }
            if (data[6] == "True")
            {
                this.class_ch02.Checked = true;
            }
            if (data[7] == "True")
            {
                this.class_ch03.Checked = true;
            }
            if (data[8] == "True")
            {
                this.class_ch04.Checked = true;
            }
            if (data[9] == "True")
            {
                this.class_ch05.Checked = true;
            }
            if (data[10] == "True")
            {
                this.class_ch06.Checked = true;
            }
            if (data[11] == "True")
            {
                this.class_ch07.Checked = true;
            }
            if (data[12] == "True")
            {
                this.class_ch08.Checked = true;
            }
            if (data[13] == "True")
            {
                this.class_ch09.Checked = true;
            }
            if (data[14] == "True")
            {
                this.photo_ch01.Checked = true;
            }
            if (data[15] == "True")
            {
                this.photo_ch02.Checked = true;
            }
            if (data[16] == "True")
            {
                this.photo_ch03.Checked = true;
            }
            if (data[17] == "True")
            {
                this.photo_ch04.Checked = true;
            }
            if (data[18] == "True")
            {
                this.photo_ch05.Checked = true;
            }
            if (data[19] == "True")
            {
                this.photo_ch06.Checked = true;
            }
            if (data[20] == "True")
            {
                this.photo_ch07.Checked = true;
            }
            if (data[21] == "True")
            {
                this.photo_ch08.Checked = true;
            }
            if (data[22] == "True")
            {
                this.photo_ch09.Checked = true;
            }
            if (data[23] == "True")
            {
                this.radioButton1.Checked = true;
            }
            if (data[24] == "True")
            {
                this.radioButton2.Checked = true;
            }
            if (data[25] == "True")
            {
                this.radioButton3.Checked = true;
            }
            if (data[26] == "True")
            {
                this.radioButton4.Checked = true;
            }
            if (data[27] == "True")
            {
                this.radioButton5.Checked = true;
            }
            if (data[28] == "True")
            {
                this.checkBox7.Checked = true;
            }
            if (data[29] == "True")
            {
                this.checkBox11.Checked = true;
            }
            this.textBox3.Text = data[30];
            this.textBox4.Text = data[31];
            this.textBox5.Text = data[32];
            this.p_key = data[36];
            this.p_iv = data[37];
            this.c_key = data[47];
            this.c_iv = data[48];
            if (data[33] == "True")
            {
                this.checkBox12.Checked = true;
            }
            // The birthday box follows the Box13 value passed in by the caller, not field 39 of
            // the record.
            if (this.birthday)
            {
                this.checkBox3.Checked = true;
            }
            if (data[42] == "True")
            {
                this.checkBox6.Checked = true;
            }
            // A "0" in fields 43 to 46 means no extended-item value, so the field keeps whatever
            // it already holds.
            if (data[43] != "0")
            {
                this.ex_list1 = data[43];
            }
            if (data[44] != "0")
            {
                this.ex_list2 = data[44];
            }
            if (data[45] != "0")
            {
                this.ex_list3 = data[45];
            }
            if (data[46] != "0")
            {
                this.ex_list0 = data[46];
            }
            // Only an admin session (level 3) restores the admin password text and the permission
            // check boxes. At lower levels the record came from a variant in which MakeSavedata
            // blanked the passwords.
            if (this.level == 3)
            {
                Mrock mrock = new Mrock();
                // The admin box shows the caller's own password decoded with decode_key, replacing
                // field 30 set just above.
                if (this.password == "")
                {
                    this.textBox3.Text = "";
                }
                else
                {
                    this.textBox3.Text = mrock.decode_key(this.password);
                }
                if (data[34] == "True")
                {
                    this.checkBox1.Checked = true;
                }
                if (data[35] == "True")
                {
                    this.checkBox2.Checked = true;
                }
                if (data[41] == "True")
                {
                    this.checkBox5.Checked = true;
                }
                if (data[49] == "True")
                {
                    this.checkBox8.Checked = true;
                }
                if (data[50] == "True")
                {
                    this.checkBox9.Checked = true;
                }
            }
        }
        /// <summary>
        /// Takes the caller's inputs, then clears the password-related Box values (Box3 becomes
        /// -1), so nothing sensitive remains in them once copied into private fields. Defaults for
        /// the two graduate radio groups are set before the record is applied, so a loaded record
        /// can override them. sw stays false until everything is filled.
        /// </summary>
        private void Form3_Load(object sender, EventArgs e)
        {
            this.sw = false;
            this.path_name = this.Box1;
            this.password = this.Box2;
            this.level = this.Box3;
            this.list_path = this.Box7;
            this.rock_path = this.Box8;
            this.list_header = this.Box11;
            this.firstsetting = this.Box0;
            this.birthday = this.Box13;
            this.list_no = this.Box14;
            this.csv_out = this.Box15;
            this.ex_list_on = this.Box16;
            // checkBox4 starts unchecked, so only the value 1 changes it and raises
            // CheckedChanged, which switches the labels through Textset; otherwise the designer's
            // school labels stay.
            if (this.list_no == 1)
            {
                this.checkBox4.Checked = true;
            }
            else
            {
                this.checkBox4.Checked = false;
            }
            this.Box1 = "";
            this.Box2 = "";
            this.Box3 = -1;
            this.Box7 = "";
            this.Box8 = "";
            this.textBox3.PasswordChar = '*';
            this.textBox4.PasswordChar = '*';
            this.textBox5.PasswordChar = '*';
            this.radioButton2.Checked = true;
            this.radioButton4.Checked = true;
            // Roadsetteing returns "" on any failure, and "".Split gives one element, so the
            // Length > 50 test also screens out failed reads and short records.
            string plane_setdata = this.Roadsetteing(this.password, this.level);
            string[] setdata = this.Splitdata(plane_setdata);
            if (setdata.Length > 50)
            {
                this.InsertBox(setdata);
            }
            this.sw = true;
        }
        /// <summary>
        /// Reads the settings file, retrying up to 10 times with pauses of 250 to 349 ms. It then
        /// decodes the text with Mrock.decode, checks the hash line and header, and tries to
        /// decrypt each of the three data slots in turn with a key derived from key and lv. It
        /// returns the decrypted record or "" after showing an error and closing the form.
        /// </summary>
        private string Roadsetteing(string key, int lv)
        {
            EcoDco ecoDco = new EcoDco();
            string data = "";
            bool read_ok = false;
            int i = 0;
            // A fixed seed makes the retry delays the same sequence on every run.
            Random random = new Random(1000);
            while (i < 10)
            {
                try
                {
                    using (StreamReader streamReader = new StreamReader(this.path_name))
                    {
                        data = streamReader.ReadToEnd();
                        // The write time recorded here is the baseline Savedata compares against
                        // before overwriting the file.
                        this.stamp1 = File.GetLastWriteTime(this.path_name);
                        streamReader.Dispose();
                    }
                    read_ok = true;
                }
                catch
                {
                    i++;
                    System.Threading.Thread.Sleep(random.Next(250, 350));
                    read_ok = false;
                    continue;
                }
                break;
            }
            if (!read_ok)
            {
                MessageBox.Show("名簿設定ファイルを読み込めませんでした。" + Environment.NewLine + "処理を中断します。", "名簿設定ファイル読込エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                this.Close();
            }
            bool header_ok = false;
            this.header1 = "";
            string setting_header = "";
            string set_iv = "";
            string line3 = "";
            string line4 = "";
            string line5 = "";
            try
            {
                string[] lines = new Mrock().decode(data).Split(new string[]{Environment.NewLine},StringSplitOptions.None);
                this.header1 = lines[0];
                setting_header = lines[1];
                set_iv = lines[2];
                line3 = lines[3];
                line4 = lines[4];
                line5 = lines[5];
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.Append(setting_header);
                stringBuilder.Append(Environment.NewLine);
                stringBuilder.Append(set_iv);
                stringBuilder.Append(Environment.NewLine);
                stringBuilder.Append(line3);
                stringBuilder.Append(Environment.NewLine);
                stringBuilder.Append(line4);
                stringBuilder.Append(Environment.NewLine);
                stringBuilder.Append(line5);
                string hash = ecoDco.sha256(stringBuilder.ToString());
                if (this.header1 != hash)
                {
                    MessageBox.Show("有効な名簿基本設定ファイルではありません。" + Environment.NewLine + "ファイルが破損している可能性があります。", "読み込みエラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    this.Close();
                    return "";
                }
                // Only these two header strings pass; the ":PASS" form is the one used when
                // passwords are set.
                if (setting_header != "StudentsCommunicationManagementbook_settingfile:PASS" && setting_header != "StudentsCommunicationManagementbook_settingfile")
                {
                    MessageBox.Show("有効な名簿基本設定ファイルではありません。" + Environment.NewLine + "ファイルが破損している可能性があります。", "読み込みエラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    this.Close();
                    return "";
                }
                header_ok = true;
            }
            catch
            {
                MessageBox.Show("有効な名簿基本設定ファイルではありません。" + Environment.NewLine + "ファイルが破損している可能性があります。", "読み込みエラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                this.Close();
            }
            string result = "";
            if (header_ok)
            {
                // Derives the same key Savedata used for this level. The decoded password is
                // padded to 24 characters with the level's table, stretched by PBKDF2 (1000
                // iterations, the fixed UTF-8 salt) to 24 bytes, and turned into a 48-character
                // hex string. With no password and lv 0 this reproduces the key of the no-password
                // slot.
                Mrock mrock = new Mrock();
                string pass = "";
                if (key != "")
                {
                    pass = mrock.decode_key(key);
                }
                pass = this.PASSWORD(pass,lv);
                byte[] salt = Encoding.UTF8.GetBytes("夏は夜。月の頃はさらなり。");
                Rfc2898DeriveBytes rfc2898 = new Rfc2898DeriveBytes(pass, salt){ IterationCount = 1000};
                byte[] key_bytes = rfc2898.GetBytes(24);
                rfc2898.Dispose();
                pass = this.Henkan_tostring(key_bytes);
                try
                {
                    result = ecoDco.Decrypt(line3, pass, set_iv);
                }
                catch
                {
                    try
                    {
                        result = ecoDco.Decrypt(line4, pass, set_iv);
                    }
                    catch
                    {
                        try
                        {
                            result = ecoDco.Decrypt(line5, pass, set_iv);
                        }
                        catch
                        {
                            MessageBox.Show("設定ファイルが読み込めませんでした。" + Environment.NewLine + "ファイルが破損しているか，パスワードが設定・変更された可能性があります。", "読み込みエラー", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            this.Close();
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Flags commas as decimal digits: school name 1, admin password 10, editor 100, viewer
        /// 1000. For example, commas in the school name and the editor password give 101. Commas
        /// must be refused because MakeSavedata joins the fields with ',' and a stray comma would
        /// shift every later index InsertBox reads.
        /// </summary>
        private int Checkstring()
        {
            int num = 0;
            if (this.schoolname.Text.Contains(","))
            {
                num++;
            }
            if (this.textBox3.Text.Contains(","))
            {
                num += 10;
            }
            if (this.textBox4.Text.Contains(","))
            {
                num += 100;
            }
            if (this.textBox5.Text.Contains(","))
            {
                num += 1000;
            }
            return num;
        }
        /// <summary>
        /// sw is cleared for the length of the save so a second click cannot start an overlapping
        /// save. The confirmation prompt appears only when this is not a first setup, and a No
        /// answer restores sw and returns without changes.
        /// </summary>
        private void Button2_Click(object sender, EventArgs e)
        {
            if (this.sw)
            {
                this.sw = false;
                if (!this.firstsetting && MessageBox.Show("名簿設定を更新します。" + Environment.NewLine + "リストファイルの再暗号化も合わせて行われます。" + Environment.NewLine + "現在，名簿を開いている他のユーザーがいた場合，" + Environment.NewLine + "名簿設定ファイルを再度開き直す必要があります。" + Environment.NewLine + "続けてもよろしいですか？", "名簿設定の保存確認", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.Yes)
                {
                    this.sw = true;
                    return;
                }
                this.Cursor = Cursors.WaitCursor;
                this.Savesetting_all();
                this.Cursor = Cursors.Default;
                this.sw = true;
            }
        }
        /// <summary>
        /// Runs the checks in a fixed order, input completeness, then password uniqueness, then
        /// forbidden commas, and saves only when all three return 0. Each nonzero code maps to one
        /// message naming every offending field. Only the first failing group is reported, so a
        /// missing school name hides any comma problem.
        /// </summary>
        private void Savesetting_all()
        {
            int data_check = this.Checkdata();
            if (data_check == 0)
            {
                int pass_check = this.Checkpass();
                if (pass_check == 0)
                {
                    int string_check = this.Checkstring();
                    if (string_check == 0)
                    {
                        this.Savedata();
                        return;
                    }
                    // Each value below is one sum from Checkstring; the fifteen nonzero
                    // combinations of 1, 10, 100 and 1000 are all listed.
                    if (string_check == 1)
                    {
                        MessageBox.Show("学校名に「,」が含まれています。" + Environment.NewLine + "これは使用できない文字です。", "SchoolContact", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                    if (string_check == 10)
                    {
                        MessageBox.Show("管理者パスワードに「,」が含まれています。" + Environment.NewLine + "これは使用できない文字です。", "SchoolContact", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                    if (string_check == 11)
                    {
                        MessageBox.Show("学校名及び管理者パスワードに「,」が含まれています。" + Environment.NewLine + "これは使用できない文字です。", "SchoolContact", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                    if (string_check == 100)
                    {
                        MessageBox.Show("編集用パスワードに「,」が含まれています。" + Environment.NewLine + "これは使用できない文字です。", "SchoolContact", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                    if (string_check == 101)
                    {
                        MessageBox.Show("学校名及び編集用パスワードに「,」が含まれています。" + Environment.NewLine + "これは使用できない文字です。", "SchoolContact", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                    if (string_check == 110)
                    {
                        MessageBox.Show("管理者・編集用パスワードに「,」が含まれています。" + Environment.NewLine + "これは使用できない文字です。", "SchoolContact", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                    if (string_check == 111)
                    {
                        MessageBox.Show("学校名及び管理者・編集用パスワードに「,」が含まれています。" + Environment.NewLine + "これは使用できない文字です。", "SchoolContact", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                    if (string_check == 1000)
                    {
                        MessageBox.Show("閲覧用パスワードに「,」が含まれています。" + Environment.NewLine + "これは使用できない文字です。", "SchoolContact", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                    if (string_check == 1001)
                    {
                        MessageBox.Show("学校名及び閲覧用パスワードに「,」が含まれています。" + Environment.NewLine + "これは使用できない文字です。", "SchoolContact", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                    if (string_check == 1010)
                    {
                        MessageBox.Show("管理者・閲覧用パスワードに「,」が含まれています。" + Environment.NewLine + "これは使用できない文字です。", "SchoolContact", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                    if (string_check == 1011)
                    {
                        MessageBox.Show("学校名及び管理者・閲覧用パスワードに「,」が含まれています。" + Environment.NewLine + "これは使用できない文字です。", "SchoolContact", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                    if (string_check == 1100)
                    {
                        MessageBox.Show("編集用・閲覧用パスワードに「,」が含まれています。" + Environment.NewLine + "これは使用できない文字です。", "SchoolContact", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                    if (string_check == 1101)
                    {
                        MessageBox.Show("学校名及び編集用・閲覧用パスワードに「,」が含まれています。" + Environment.NewLine + "これは使用できない文字です。", "SchoolContact", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                    if (string_check == 1110)
                    {
                        MessageBox.Show("パスワード全てに「,」が含まれています。" + Environment.NewLine + "これは使用できない文字です。", "SchoolContact", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                    if (string_check == 1111)
                    {
                        MessageBox.Show("学校名及びパスワード全てに「,」が含まれています。" + Environment.NewLine + "これは使用できない文字です。", "SchoolContact", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                }
                else
                {
                    // Checkpass can only return 1, 10, 100 or 111. Equality is transitive, so two
                    // matching pairs force the third, for example 1 + 10 forces + 100.
                    if (pass_check == 1)
                    {
                        MessageBox.Show("管理者と編集用に同じパスワードが設定されています。" + Environment.NewLine + "異なるパスワードを設定してください。", "SchoolContact", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                    if (pass_check == 10)
                    {
                        MessageBox.Show("管理者と閲覧用に同じパスワードが設定されています。" + Environment.NewLine + "異なるパスワードを設定してください。", "SchoolContact", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                    if (pass_check == 100)
                    {
                        MessageBox.Show("編集用と閲覧用に同じパスワードが設定されています。" + Environment.NewLine + "異なるパスワードを設定してください。", "SchoolContact", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                    if (pass_check == 111)
                    {
                        MessageBox.Show("全てのパスワードに同じ値が設定されています。" + Environment.NewLine + "異なるパスワードを設定してください。", "SchoolContact", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                }
            }
            else
            {
                // Checkdata weights 1, 3 and 5 give a distinct sum for every combination: 1, 3, 5,
                // 4 (1+3), 6 (1+5), 8 (3+5) and 9 (all).
                if (data_check == 1)
                {
                    MessageBox.Show("年度設定が正しくありません。", "SchoolContact", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                if (data_check == 3)
                {
                    MessageBox.Show("学校名が設定されていません。", "SchoolContact", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                if (data_check == 5)
                {
                    MessageBox.Show("管理者用パスワードが設定されていません。", "SchoolContact", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                if (data_check == 4)
                {
                    MessageBox.Show("年度設定及び学校名が正しく設定されていません。", "SchoolContact", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                if (data_check == 6)
                {
                    MessageBox.Show("年度設定及び管理者用パスワードが正しく設定されていません。", "SchoolContact", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                if (data_check == 8)
                {
                    MessageBox.Show("学校名及び管理者用パスワードが正しく設定されていません。", "SchoolContact", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return;
                }
                if (data_check == 9)
                {
                    MessageBox.Show("年度設定，学校名，管理者用パスワードが正しく設定されていません。", "SchoolContact", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }
        /// <summary>
        /// Returns 0 when the year has four characters, the school name is present, and, when
        /// protection is on, an admin password is entered. Otherwise it adds 1, 3 and 5 for the
        /// respective problems. Because TextBox1_TextChanged strips leading zeros, "0042" shows as
        /// "42" and counts as too short.
        /// </summary>
        private int Checkdata()
        {
            int num = 0;
            if (this.year.Text.Length < 4)
            {
                num++;
            }
            if (this.schoolname.Text == "")
            {
                num += 3;
            }
            if (this.checkBox11.Checked && this.textBox3.Text == "")
            {
                num += 5;
            }
            return num;
        }
        /// <summary>
        /// Compares the admin, editor and viewer passwords only when protection is on and only
        /// among non-empty optional fields. Matching admin and editor adds 1, admin and viewer adds
        /// 10, and editor and viewer adds 100. An empty editor or viewer password is never
        /// compared, since it means that slot is not used.
        /// </summary>
        private int Checkpass()
        {
            int num = 0;
            if (this.checkBox11.Checked)
            {
                if (this.textBox4.Text != "" && this.textBox5.Text != "")
                {
                    if (this.textBox3.Text == this.textBox4.Text)
                    {
                        num++;
                    }
                    if (this.textBox3.Text == this.textBox5.Text)
                    {
                        num += 10;
                    }
                    if (this.textBox4.Text == this.textBox5.Text)
                    {
                        num += 100;
                    }
                }
                else if (this.textBox4.Text != "" && this.textBox5.Text == "")
                {
                    if (this.textBox3.Text == this.textBox4.Text)
                    {
                        num++;
                    }
                }
                else if (this.textBox4.Text == "" && this.textBox5.Text != "" && this.textBox3.Text == this.textBox5.Text)
                {
                    num += 10;
                }
            }
            return num;
        }
        /// <summary>
        /// Pads a plain password to exactly 24 characters by appending entries from the table for
        /// level in order. "abc" at level 3 gains pad3[0] to pad3[20]; an empty password gains 24
        /// entries. Password boxes allow at most 16 characters, so at least 8 are always added, and
        /// each table has 25 entries, enough for the empty case. Savedata calls it with levels 3,
        /// 2, 1 and 0, and the same password padded at different levels gives different keys.
        /// </summary>
        private string PASSWORD(string planepass, int level)
        {
            string pass = planepass;
            int len = pass.Length;
            int idx = 0;
            string[] pad3 = new string[]{"c","9","b","3","E","8","F","5","g","7","h","p","l","k","D","J","4","A","2","I","6","M","N","o","1"};
            string[] pad2 = new string[]{"1","8","A","b","3","c","9","D","4","E","3","F","g","h","i","J","7","k","l","M","5","N","o","6","P"};
            string[] pad1 = new string[]{"a","1","d","C","8","E","2","g","f","3","L","M","o","7","N","b","5","9","P","4","H","i","J","k","6"};
            string[] pad0 = new string[]{"A","1","8","B","l","H","3","O","C","5","j","9","n","D","7","2","I","m","E","6","F","k","G","4","P"};
            while (len < 24)
            {
                if (level == 3)
                {
                    pass += pad3[idx];
                }
                else if (level == 2)
                {
                    pass += pad2[idx];
                }
                else if (level == 1)
                {
                    pass += pad1[idx];
                }
                else if (level == 0)
                {
                    pass += pad0[idx];
                }
                idx++;
                len = pass.Length;
            }
            return pass;
        }
        /// <summary>
        /// A PasswordChar of '\0' shows the typed characters; '*' masks them again.
        /// </summary>
        private void CheckBox12_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBox12.Checked)
            {
                this.textBox3.PasswordChar = '\0';
                this.textBox4.PasswordChar = '\0';
                this.textBox5.PasswordChar = '\0';
                return;
            }
            this.textBox3.PasswordChar = '*';
            this.textBox4.PasswordChar = '*';
            this.textBox5.PasswordChar = '*';
        }
        private bool Listfileckeck(string path)
        {
            return File.Exists(path);
        }
        /// <summary>
        /// Performs the actual save. It first refuses if the settings file changed since it was
        /// read, then builds a fresh list key and the four settings variants, and derives one key
        /// per access level. After that it takes the lock file, backs up and rewrites the list
        /// file, and writes the settings file plus a backup copy. Every exit after the lock is
        /// taken deletes the lock file, except when the list file does not exist.
        /// </summary>
        private void Savedata()
        {
            Mrock mrock = new Mrock();
            EcoDco ecoDco = new EcoDco();
            bool stamp_ok = false;
            try
            {
                // A changed write time, or a file that cannot be read, leaves stamp_ok false; the
                // caller is then told through Box12 and the form closes without writing.
                this.stamp2 = File.GetLastWriteTime(this.path_name);
                if (this.stamp1 == this.stamp2)
                {
                    stamp_ok = true;
                }
            }
            catch
            {
                this.stamp2 = DateTime.Now.Date;
            }
            if (!stamp_ok)
            {
                MessageBox.Show("名簿設定ファイルが既に変更されています。" + Environment.NewLine + "設定中に，他のユーザーが設定変更を行った可能性があります。" + Environment.NewLine + "名簿ファイルを開き直してください。", "名簿ファイル照合エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                this.Box12 = true;
                this.Close();
                return;
            }
            // Generates a random 192-bit key and 128-bit IV for the new list encryption. As hex
            // they are 48 and 32 characters, and they are then passed through encode_key for
            // storage in the record.
            AesCryptoServiceProvider aes_list = new AesCryptoServiceProvider();
            aes_list.BlockSize = 128;
            aes_list.KeySize = 192;
            aes_list.Mode = CipherMode.CBC;
            aes_list.Padding = PaddingMode.PKCS7;
            aes_list.GenerateIV();
            aes_list.GenerateKey();
            byte[] key = aes_list.Key;
            byte[] iv = aes_list.IV;
            aes_list.Dispose();
            this.key_s = this.Henkan_tostring(key);
            this.iv_s = this.Henkan_tostring(iv);
            this.key_s = mrock.encode_key(this.key_s);
            this.iv_s = mrock.encode_key(this.iv_s);
            Guid guid = Guid.NewGuid();
            // The "N" format is 32 hex digits without dashes, so this takes the first 8 of them.
            this.make_header = guid.ToString("N").Substring(0, 8);
            // These must run after key_s, iv_s and make_header are set, since MakeSavedata copies
            // them into the record. Variant 2 keeps the editor and viewer passwords but blanks the
            // admin one. Variant 1 blanks all three. Variants 10 and 20 also replace the list key,
            // IV and the two print options with fixed literals.
            string plane2 = this.MakeSavedata(2);
            string plane1 = this.MakeSavedata(1);
            string plane10 = this.MakeSavedata(10);
            string plane20 = this.MakeSavedata(20);
            string pass3 = this.PASSWORD(this.textBox3.Text,3);
            string pass2 = this.PASSWORD(this.textBox4.Text,2);
            string pass1 = this.PASSWORD(this.textBox5.Text,1);
            string pass0 = this.PASSWORD("",0);
            // Same salt, iteration count and 24-byte length as in Roadsetteing, so a password
            // entered later at the matching level derives an identical key.
            byte[] salt = Encoding.UTF8.GetBytes("夏は夜。月の頃はさらなり。");
            Rfc2898DeriveBytes rfc3 = new Rfc2898DeriveBytes(pass3, salt){IterationCount = 1000};
            byte[] k3 = rfc3.GetBytes(24);
            rfc3.Dispose();
            Rfc2898DeriveBytes rfc2 = new Rfc2898DeriveBytes(pass2, salt){IterationCount = 1000};
            byte[] k2 = rfc2.GetBytes(24);
            rfc2.Dispose();
            Rfc2898DeriveBytes rfc1 = new Rfc2898DeriveBytes(pass1, salt){IterationCount = 1000};
            byte[] k1 = rfc1.GetBytes(24);
            rfc1.Dispose();
            Rfc2898DeriveBytes rfc0 = new Rfc2898DeriveBytes(pass0, salt){IterationCount = 1000};
            byte[] k0 = rfc0.GetBytes(24);
            rfc0.Dispose();
            AesCryptoServiceProvider aes_setting = new AesCryptoServiceProvider();
            aes_setting.BlockSize = 128;
            aes_setting.KeySize = 192;
            aes_setting.Mode = CipherMode.CBC;
            aes_setting.Padding = PaddingMode.PKCS7;
            aes_setting.GenerateIV();
            byte[] set_iv_bytes = aes_setting.IV;
            aes_setting.Dispose();
            string set_iv = this.Henkan_tostring(set_iv_bytes);
            string key3 = this.Henkan_tostring(k3);
            string key2 = this.Henkan_tostring(k2);
            string key1 = this.Henkan_tostring(k1);
            string key0 = this.Henkan_tostring(k0);
            // The admin key opens variant 2, which still holds the other two passwords. The
            // editor, viewer and no-password keys each open variant 1. The no-password key also
            // opens variants 10 and 20, which fill unused editor or viewer slots.
            string admin_data = ecoDco.Encrypt(plane2, key3, set_iv);
            string editor_data = ecoDco.Encrypt(plane1, key2, set_iv);
            string viewer_data = ecoDco.Encrypt(plane1, key1, set_iv);
            string nopass_data = ecoDco.Encrypt(plane1, key0, set_iv);
            string data10 = ecoDco.Encrypt(plane10, key0, set_iv);
            string data20 = ecoDco.Encrypt(plane20, key0, set_iv);
            // Tries up to 10 times to take the lock. A missing lock file is created at once. A
            // lock younger than 30 seconds means a 300 ms wait, so about 3 seconds in all. An
            // older one asks whether to take it over and returns on No. Setting i to 100 or 300
            // ends the loop once the lock is held.
            bool rock = false;
            int i = 0;
            while (i < 10)
            {
                if (File.Exists(this.rock_path))
                {
                    this.rockDT = File.GetCreationTime(this.rock_path);
                    if ((DateTime.Now - this.rockDT).TotalSeconds > 30.0)
                    {
                        if (MessageBox.Show("編集ロックがされて長時間が経過しています。" + Environment.NewLine + "ロックがなんらかの理由で解除されなかった可能性があります。" + Environment.NewLine + "強制的に処理を行いますか？（「はい」を推奨）", "SchoolContact", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                        {
                            try
                            {
                                using (FileStream fs = File.Create(this.rock_path))
                                {
                                    if (fs != null)
                                    {
                                        i = 300;
                                        rock = true;
                                        fs.Close();
                                    }
                                }
                            }
                            catch
                            {
                                MessageBox.Show("編集ロックファイルの作成に失敗しました。" + Environment.NewLine + "フォルダ及びロック用ファイルが書き込み可能か確認してください。", "エラーメッセージ", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                return;
                            }
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(300);
                        i++;
                    }
                }
                else
                {
                    try
                    {
                        using (FileStream fs = File.Create(this.rock_path))
                        {
                            if (fs != null)
                            {
                                i = 100;
                                rock = true;
                                fs.Close();
                            }
                        }
                    }
                    catch
                    {
                        MessageBox.Show("編集ロックファイルの作成に失敗しました。" + Environment.NewLine + "フォルダが書き込み可能か確認してください。", "エラーメッセージ", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return;
                    }
                }
            }
            // The list file is rewritten only when it exists and is writable. A read-only file
            // stops the save before anything is changed, and the lock is removed.
            if (rock)
            {
                bool backup_ok = false;
                bool write_ok = false;
                if (File.Exists(this.list_path))
                {
                    if ((File.GetAttributes(this.list_path) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {
                        File.Delete(this.rock_path);
                        MessageBox.Show("リストファイルが読み取り専用になっており更新できません。" + Environment.NewLine + "処理を中断します。", "リストファイル書き込みエラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return;
                    }
                    try
                    {
                        // The .tmp copy is the rollback point used if the settings write is
                        // cancelled later.
                        File.Copy(this.list_path, this.list_path + ".tmp", true);
                        backup_ok = true;
                    }
                    catch
                    {
                        File.Delete(this.rock_path);
                        MessageBox.Show("リストファイルのバックアップに失敗しました。" + Environment.NewLine + "処理を中断します。", "バックアップファイル作成エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return;
                    }
                    if (backup_ok)
                    {
                        // Listmake decrypts the old list with lkey and liv and re-encrypts it with
                        // the new key_s and iv_s into finaldata; it must run before the write
                        // below.
                        this.Listmake();
                        try
                        {
                            // FileMode.Create truncates the list file. If the write throws, the
                            // .tmp copy and the lock are deleted and the save stops.
                            using (FileStream fs = new FileStream(this.list_path, FileMode.Create, FileAccess.Write))
                            {
                                byte[] data_bytes = Encoding.UTF8.GetBytes(this.finaldata);
                                Compressor compressor = new Compressor();
                                byte[] comp_bytes = compressor.Comp(data_bytes);
                                fs.Write(comp_bytes, 0, comp_bytes.Length);
                                write_ok = true;
                            }
                        }
                        catch
                        {
                            File.Delete(this.list_path + ".tmp");
                            File.Delete(this.rock_path);
                            MessageBox.Show("リストファイルの更新に失敗しました。" + Environment.NewLine + "処理を中断します。", "リストファイル更新エラー", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            return;
                        }
                    }
                    if (write_ok)
                    {
                        // Repeats the settings write until it succeeds or the user chooses Cancel
                        // in the Retry/Cancel prompt.
                        for (;;)
                        {
                            try
                            {
                                // Turns a path ending in ".meibo" into the same path ending in
                                // ".mib_backup", for example "a.meibo" becomes "a.mib_backup". The
                                // five '?' characters mark the end of the string so that only a
                                // final ".meibo" matches.
                                string backup_path = this.path_name + "?????";
                                backup_path = backup_path.Replace(".meibo?????", ".mib_backup");
                                using (StreamWriter streamWriter = new StreamWriter(this.path_name))
                                {
                                    // With protection on, the three slots are admin, editor and
                                    // viewer. An editor or viewer password left empty puts the
                                    // no-password-key variant 10 or 20 in that slot instead, so
                                    // every slot always holds something.
                                    if (this.checkBox11.Checked)
                                    {
                                        StringBuilder stringBuilder = new StringBuilder();
                                        stringBuilder.Append("StudentsCommunicationManagementbook_settingfile_v4:PASS");
                                        stringBuilder.Append(Environment.NewLine);
                                        stringBuilder.Append(set_iv);
                                        stringBuilder.Append(Environment.NewLine);
                                        stringBuilder.Append(admin_data);
                                        stringBuilder.Append(Environment.NewLine);
                                        if (this.textBox4.Text == "")
                                        {
                                            stringBuilder.Append(data10);
                                        }
                                        else
                                        {
                                            stringBuilder.Append(editor_data);
                                        }
                                        stringBuilder.Append(Environment.NewLine);
                                        if (this.textBox5.Text == "")
                                        {
                                            stringBuilder.Append(data20);
                                        }
                                        else
                                        {
                                            stringBuilder.Append(viewer_data);
                                        }
                                        string hash = ecoDco.sha256(stringBuilder.ToString());
                                        stringBuilder.Clear();
                                        stringBuilder.Append(hash);
                                        stringBuilder.Append(Environment.NewLine);
                                        stringBuilder.Append("StudentsCommunicationManagementbook_settingfile_v4:PASS");
                                        stringBuilder.Append(Environment.NewLine);
                                        stringBuilder.Append(set_iv);
                                        stringBuilder.Append(Environment.NewLine);
                                        stringBuilder.Append(admin_data);
                                        stringBuilder.Append(Environment.NewLine);
                                        if (this.textBox4.Text == "")
                                        {
                                            stringBuilder.Append(data10);
                                        }
                                        else
                                        {
                                            stringBuilder.Append(editor_data);
                                        }
                                        stringBuilder.Append(Environment.NewLine);
                                        if (this.textBox5.Text == "")
                                        {
                                            stringBuilder.Append(data20);
                                        }
                                        else
                                        {
                                            stringBuilder.Append(viewer_data);
                                        }
                                        string encoded = mrock.encode(stringBuilder.ToString());
                                        streamWriter.Write(encoded);
                                    }
                                    else
                                    {
                                        StringBuilder stringBuilder2 = new StringBuilder();
                                        stringBuilder2.Append("StudentsCommunicationManagementbook_settingfile_v4");
                                        stringBuilder2.Append(Environment.NewLine);
                                        stringBuilder2.Append(set_iv);
                                        stringBuilder2.Append(Environment.NewLine);
                                        stringBuilder2.Append(nopass_data);
                                        stringBuilder2.Append(Environment.NewLine);
                                        stringBuilder2.Append(data10);
                                        stringBuilder2.Append(Environment.NewLine);
                                        stringBuilder2.Append(data20);
                                        string hash = ecoDco.sha256(stringBuilder2.ToString());
                                        stringBuilder2.Clear();
                                        stringBuilder2.Append(hash);
                                        stringBuilder2.Append(Environment.NewLine);
                                        stringBuilder2.Append("StudentsCommunicationManagementbook_settingfile_v4");
                                        stringBuilder2.Append(Environment.NewLine);
                                        stringBuilder2.Append(set_iv);
                                        stringBuilder2.Append(Environment.NewLine);
                                        stringBuilder2.Append(nopass_data);
                                        stringBuilder2.Append(Environment.NewLine);
                                        stringBuilder2.Append(data10);
                                        stringBuilder2.Append(Environment.NewLine);
                                        stringBuilder2.Append(data20);
                                        string encoded = mrock.encode(stringBuilder2.ToString());
                                        streamWriter.Write(encoded);
                                    }
                                    streamWriter.Close();
                                    streamWriter.Dispose();
                                }
                                // The backup copy is taken only after the new settings file is
                                // fully written and closed.
                                File.Copy(this.path_name, backup_path, true);
                                MessageBox.Show("設定を保存しました。","SchoolContact");
                                this.list_header = this.make_header;
                                File.Delete(this.list_path + ".tmp");
                                File.Delete(this.rock_path);
                                // Exit only asks the application's message loops to end and
                                // returns, so the output properties below are still filled in
                                // before Close.
                                Application.Exit();
                                if (this.checkBox11.Checked)
                                {
                                    // After a save the caller's session becomes an admin session
                                    // (level 3) when protection is on, or a level 0 session
                                    // without a password. Box4 reports that a save happened.
                                    this.Box2 = mrock.encode_key(this.textBox3.Text);
                                    this.Box3 = 3;
                                    this.Box4 = true;
                                }
                                else
                                {
                                    this.Box2 = "";
                                    this.Box3 = 0;
                                    this.Box4 = true;
                                }
                                Form1.school_name = this.schoolname.Text;
                                this.Box6 = this.year.Text;
                                // The caller receives the new encoded list key and IV along with
                                // the new list header, matching the list file just written.
                                this.Box9 = this.key_s;
                                this.Box10 = this.iv_s;
                                this.Box11 = this.list_header;
                                this.Box13 = this.checkBox3.Checked;
                                if (this.checkBox4.Checked)
                                {
                                    this.Box14 = 1;
                                }
                                else
                                {
                                    this.Box14 = 0;
                                }
                                this.Box15 = this.checkBox5.Checked;
                                this.Box16 = this.checkBox6.Checked;
                                this.Box17 = this.ex_list1;
                                this.Box18 = this.ex_list2;
                                this.Box19 = this.ex_list3;
                                this.Close();
                            }
                            catch
                            {
                                // Cancel copies the .tmp backup over the list file, undoing the
                                // re-encryption, and removes the backup and the lock. Retry
                                // repeats the whole settings write.
                                DialogResult dialogResult = MessageBox.Show("処理に失敗しました。", "SchoolContact", MessageBoxButtons.RetryCancel, MessageBoxIcon.Exclamation);
                                if (dialogResult == DialogResult.Cancel)
                                {
                                    File.Copy(this.list_path + ".tmp", this.list_path, true);
                                    File.Delete(this.list_path + ".tmp");
                                    File.Delete(this.rock_path);
                                    return;
                                }
                                continue;
                            }
                            break;
                        }
                        return;
                    }
                }
            }
            else
            {
                // Reached when the lock file stayed younger than 30 seconds through all 10
                // attempts.
                MessageBox.Show("リストの編集のロックが30秒以内に行われています。" + Environment.NewLine + "現在，他のユーザーがリストの更新を行っている可能性があります。" + Environment.NewLine + "一端処理を中断します。時間をおいて再度実行してください。", "エラーメッセージ", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }
        /// <summary>
        /// Builds one comma-joined settings record of 56 fields from the controls: id 0, key 1, iv
        /// 2, year 3, school 4, class boxes 5 to 13, photo boxes 14 to 22, radio buttons 23 to 27,
        /// then options and passwords up to 50, and five "0" fields at 51 to 55. level chooses
        /// which secrets the variant keeps. Booleans are written with bool.ToString, the "True"
        /// form InsertBox compares against.
        /// </summary>
        private string MakeSavedata(int level)
        {
            // Each call takes a new id, so the four variants written in one save carry different
            // ids.
            Guid guid = Guid.NewGuid();
            string id = guid.ToString("N").Substring(0, 8);
            string key = this.key_s;
            string iv = this.iv_s;
            string year_s = this.year.Text;
            string school = this.schoolname.Text;
            string class01 = this.class_ch01.Checked.ToString();
            string class02 = this.class_ch02.Checked.ToString();
            string class03 = this.class_ch03.Checked.ToString();
            string class04 = this.class_ch04.Checked.ToString();
            string class05 = this.class_ch05.Checked.ToString();
            string class06 = this.class_ch06.Checked.ToString();
            string class07 = this.class_ch07.Checked.ToString();
            string class08 = this.class_ch08.Checked.ToString();
            string class09 = this.class_ch09.Checked.ToString();
            string photo01 = this.photo_ch01.Checked.ToString();
            string photo02 = this.photo_ch02.Checked.ToString();
            string photo03 = this.photo_ch03.Checked.ToString();
            string photo04 = this.photo_ch04.Checked.ToString();
            string photo05 = this.photo_ch05.Checked.ToString();
            string photo06 = this.photo_ch06.Checked.ToString();
            string photo07 = this.photo_ch07.Checked.ToString();
            string photo08 = this.photo_ch08.Checked.ToString();
            string photo09 = this.photo_ch09.Checked.ToString();
            string radio1 = this.radioButton1.Checked.ToString();
            string radio2 = this.radioButton2.Checked.ToString();
            string radio3 = this.radioButton3.Checked.ToString();
            string radio4 = this.radioButton4.Checked.ToString();
            string radio5 = this.radioButton5.Checked.ToString();
            string tensyutu = this.checkBox7.Checked.ToString();
            string pass_set = this.checkBox11.Checked.ToString();
            string admin_pass = this.textBox3.Text;
            string editor_pass = this.textBox4.Text;
            string viewer_pass = this.textBox5.Text;
            string show_pass = this.checkBox12.Checked.ToString();
            string check1 = this.checkBox1.Checked.ToString();
            string check2 = this.checkBox2.Checked.ToString();
            string pkey = this.p_key;
            string piv = this.p_iv;
            string header = this.make_header;
            string birthday_list = this.checkBox3.Checked.ToString();
            string list_type;
            if (this.checkBox4.Checked)
            {
                list_type = "1";
            }
            else
            {
                list_type = "0";
            }
            string data_out = this.checkBox5.Checked.ToString();
            string ex_on = this.checkBox6.Checked.ToString();
            string ex1 = this.ex_list1;
            string ex2 = this.ex_list2;
            string ex3 = this.ex_list3;
            string ex0 = this.ex_list0;
            string ckey = this.c_key;
            string civ = this.c_iv;
            string check8 = this.checkBox8.Checked.ToString();
            string check9 = this.checkBox9.Checked.ToString();
            string reserve1 = "0";
            string reserve2 = "0";
            string reserve3 = "0";
            string reserve4 = "0";
            string reserve5 = "0";
            // Level 2 keeps the editor and viewer passwords and the list key; level 1 keeps only
            // the list key. Levels 10, 20 and any other value also swap the list key and IV for
            // fixed literals and clear both print options.
            if (level == 2)
            {
                admin_pass = "";
                show_pass = "False";
            }
            else if (level == 1)
            {
                admin_pass = "";
                editor_pass = "";
                viewer_pass = "";
                show_pass = "False";
            }
            else if (level == 10)
            {
                key = "1234567890123456";
                iv = "abcdefghijklmnop";
                admin_pass = "";
                editor_pass = "";
                viewer_pass = "";
                show_pass = "False";
                check1 = "False";
                check2 = "False";
            }
            else if (level == 20)
            {
                key = "6543210987654321";
                iv = "ABCDEFGHIJKLMNOP";
                admin_pass = "";
                editor_pass = "";
                viewer_pass = "";
                show_pass = "False";
                check1 = "False";
                check2 = "False";
            }
            else
            {
                key = "4792378349287239";
                iv = "snspanpDSFFgaHOJ";
                admin_pass = "";
                editor_pass = "";
                viewer_pass = "";
                show_pass = "False";
                check1 = "False";
                check2 = "False";
            }
            // The order here is the record layout; InsertBox reads the same positions, so adding
            // or moving a field means changing both methods together.
            string[] value = new string[]{id,key,iv,year_s,school,class01,class02,class03,class04,class05,class06,class07,class08,class09,photo01,photo02,photo03,photo04,photo05,photo06,photo07,photo08,photo09,radio1,radio2,radio3,radio4,radio5,tensyutu,pass_set,admin_pass,editor_pass,viewer_pass,show_pass,check1,check2,pkey,piv,header,birthday_list,list_type,data_out,ex_on,ex1,ex2,ex3,ex0,ckey,civ,check8,check9,reserve1,reserve2,reserve3,reserve4,reserve5};
            return string.Join(",", value);
        }
        /// <summary>
        /// Turning protection on enables only the admin box, plus the dependent controls when an
        /// admin password is already present. Otherwise TextBox3_TextChanged enables them once one
        /// is typed. Turning it off disables everything in the group.
        /// </summary>
        private void CheckBox11_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBox11.Checked)
            {
                this.textBox3.Enabled = true;
                if (this.textBox3.Text != "")
                {
                    this.textBox4.Enabled = true;
                    this.textBox5.Enabled = true;
                    this.checkBox1.Enabled = true;
                    this.checkBox2.Enabled = true;
                    this.checkBox5.Enabled = true;
                    this.checkBox8.Enabled = true;
                    this.checkBox9.Enabled = true;
                    return;
                }
            }
            else
            {
                this.textBox3.Enabled = false;
                this.textBox4.Enabled = false;
                this.textBox5.Enabled = false;
                this.checkBox1.Enabled = false;
                this.checkBox2.Enabled = false;
                this.checkBox5.Enabled = false;
                this.checkBox8.Enabled = false;
                this.checkBox9.Enabled = false;
            }
        }
        /// <summary>
        /// The editor and viewer passwords and the permission boxes stay usable only while an admin
        /// password is entered.
        /// </summary>
        private void TextBox3_TextChanged(object sender, EventArgs e)
        {
            if (this.textBox3.Text != "")
            {
                this.textBox4.Enabled = true;
                this.textBox5.Enabled = true;
                this.checkBox1.Enabled = true;
                this.checkBox2.Enabled = true;
                this.checkBox5.Enabled = true;
                this.checkBox8.Enabled = true;
                this.checkBox9.Enabled = true;
                return;
            }
            this.textBox4.Enabled = false;
            this.textBox5.Enabled = false;
            this.checkBox1.Enabled = false;
            this.checkBox2.Enabled = false;
            this.checkBox5.Enabled = false;
            this.checkBox8.Enabled = false;
            this.checkBox9.Enabled = false;
        }
        private void Button1_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// Plain comma split with no quoting; an empty string gives one empty element.
        /// </summary>
        private string[] Splitdata(string  data)
        {
            string[] array = data.Split(new char[] { ',' });
            return array;
        }
        /// <summary>
        /// Pink marks a missing school name, matching the check in Checkdata.
        /// </summary>
        private void Schoolname_TextChanged(object sender, EventArgs e)
        {
            if (this.schoolname.Text != "")
            {
                this.schoolname.BackColor = Color.White;
                return;
            }
            this.schoolname.BackColor = Color.Pink;
        }
        /// <summary>
        /// Upper-case hex with the dashes removed, so { 0x0A, 0xFF } gives "0AFF" and 24 bytes give
        /// 48 characters.
        /// </summary>
        private string Henkan_tostring(byte[] bs)
        {
            return BitConverter.ToString(bs).Replace("-", string.Empty);
        }
        /// <summary>
        /// Reads two hex digits per byte, so "0AFF" gives { 0x0A, 0xFF }. An odd final character is
        /// ignored because the loop runs Length / 2 times.
        /// </summary>
        private byte[] Henkan_tobyte(string str)
        {
            var bResult = new System.Collections.Generic.List<byte>();
            for (int i = 0; i < str.Length / 2; i++)
            {
                bResult.Add(Convert.ToByte(str.Substring(i * 2, 2), 16));
            }
            return bResult.ToArray();
        }
        /// <summary>
        /// Re-encrypts the list file under the new key. It decompresses and decodes the file,
        /// splits it on '?' into header, list hash, list data, link hash and link data, and
        /// decrypts list and link data with the old lkey and liv. It loads each record into
        /// listView1, then serializes the rows, encrypts them with the new key_s and iv_s, hashes
        /// both parts, and assembles and encodes finaldata.
        /// </summary>
        private void Listmake()
        {
            this.listView1.Items.Clear();
            Mrock mrock = new Mrock();
            EcoDco ecoDco = new EcoDco();
            string data = "";
            using (FileStream fs = new FileStream(this.list_path, FileMode.Open, FileAccess.Read))
            {
                byte[] file_bytes = new byte[fs.Length];
                fs.Read(file_bytes, 0, file_bytes.Length);
                Compressor compressor = new Compressor();
                string s = Encoding.UTF8.GetString(compressor.Decomp(file_bytes));
                data = mrock.decode(s);
            }
            string[] parts = data.Split(new string[]{"?"},StringSplitOptions.None);
            data = parts[2];
            // Used when the file has no link segment or it fails to decrypt; the empty catch keeps
            // this fallback.
            string links = "1,1,X,X";
            try
            {
                links = parts[4];
                links = ecoDco.Decrypt(links, mrock.decode_key(this.lkey), mrock.decode_key(this.liv));
            }
            catch
            {
            }
            data = ecoDco.Decrypt(data, mrock.decode_key(this.lkey), mrock.decode_key(this.liv));
            // Records are separated by either '!' or '‡'. Each must have at least 66
            // comma-separated fields, since indexes 0 to 65 are read.
            string[] records = data.Split(new string[] { "!", "‡" }, StringSplitOptions.None);
            foreach (string record in records)
            {
                string[] fields = record.Split(new char[] { ',' });
                ListViewItem listViewItem = new ListViewItem();
                listViewItem.Text = fields[0];
                listViewItem.SubItems.Add(fields[1]);
                listViewItem.SubItems.Add(fields[2]);
                listViewItem.SubItems.Add(fields[3]);
                listViewItem.SubItems.Add(fields[4]);
                listViewItem.SubItems.Add(fields[5]);
                listViewItem.SubItems.Add(fields[6]);
                listViewItem.SubItems.Add(fields[7]);
                listViewItem.SubItems.Add(fields[8]);
                listViewItem.SubItems.Add(fields[9]);
                listViewItem.SubItems.Add(fields[10]);
                listViewItem.SubItems.Add(fields[11]);
                listViewItem.SubItems.Add(fields[12]);
                listViewItem.SubItems.Add(fields[13]);
                listViewItem.SubItems.Add(fields[14]);
                listViewItem.SubItems.Add(fields[15]);
                listViewItem.SubItems.Add(fields[16]);
                listViewItem.SubItems.Add(fields[17]);
                listViewItem.SubItems.Add(fields[18]);
                listViewItem.SubItems.Add(fields[19]);
                listViewItem.SubItems.Add(fields[20]);
                listViewItem.SubItems.Add(fields[21]);
                listViewItem.SubItems.Add(fields[22]);
                listViewItem.SubItems.Add(fields[23]);
                listViewItem.SubItems.Add(fields[24]);
                listViewItem.SubItems.Add(fields[25]);
                listViewItem.SubItems.Add(fields[26]);
                listViewItem.SubItems.Add(fields[27]);
                listViewItem.SubItems.Add(fields[28]);
                listViewItem.SubItems.Add(fields[29]);
                listViewItem.SubItems.Add(fields[30]);
                listViewItem.SubItems.Add(fields[31]);
                listViewItem.SubItems.Add(fields[32]);
                listViewItem.SubItems.Add(fields[33]);
                listViewItem.SubItems.Add(fields[34]);
                listViewItem.SubItems.Add(fields[35]);
                listViewItem.SubItems.Add(fields[36]);
                listViewItem.SubItems.Add(fields[37]);
                listViewItem.SubItems.Add(fields[38]);
                listViewItem.SubItems.Add(fields[39]);
                listViewItem.SubItems.Add(fields[40]);
                listViewItem.SubItems.Add(fields[41]);
                listViewItem.SubItems.Add(fields[42]);
                listViewItem.SubItems.Add(fields[43]);
                listViewItem.SubItems.Add(fields[44]);
                listViewItem.SubItems.Add(fields[45]);
                listViewItem.SubItems.Add(fields[46]);
                listViewItem.SubItems.Add(fields[47]);
                listViewItem.SubItems.Add(fields[48]);
                listViewItem.SubItems.Add(fields[49]);
                listViewItem.SubItems.Add(fields[50]);
                listViewItem.SubItems.Add(fields[51]);
                listViewItem.SubItems.Add(fields[52]);
                listViewItem.SubItems.Add(fields[53]);
                listViewItem.SubItems.Add(fields[54]);
                listViewItem.SubItems.Add(fields[55]);
                listViewItem.SubItems.Add(fields[56]);
                listViewItem.SubItems.Add(fields[57]);
                listViewItem.SubItems.Add(fields[58]);
                listViewItem.SubItems.Add(fields[59]);
                listViewItem.SubItems.Add(fields[60]);
                listViewItem.SubItems.Add(fields[61]);
                listViewItem.SubItems.Add(fields[62]);
                listViewItem.SubItems.Add(fields[63]);
                listViewItem.SubItems.Add(fields[64]);
                listViewItem.SubItems.Add(fields[65]);
                this.listView1.Items.Add(listViewItem);
                // Sits inside the record loop, so finaldata is rebuilt after each record; the
                // value left after the last record contains every row in listView1.
                StringBuilder stringBuilder = new StringBuilder("");
                foreach (ListViewItem item in this.listView1.Items)
                {
                    foreach (ListViewItem.ListViewSubItem subItem in item.SubItems)
                    {
                        // Every subitem, including the last, is followed by a comma and every row
                        // by '‡'. Removing "‡?" then drops only the final separator, so
                        // "a,b,‡c,d,‡?" becomes "a,b,‡c,d,".
                        stringBuilder = stringBuilder.Append(subItem.Text + ",");
                    }
                    stringBuilder = stringBuilder.Append("‡");
                }
                stringBuilder.Append("?");
                string list_data = stringBuilder.ToString();
                list_data = list_data.Replace("‡?", "");
                list_data = ecoDco.Encrypt(list_data, mrock.decode_key(this.key_s), mrock.decode_key(this.iv_s));
                string link_data = ecoDco.Encrypt(links, mrock.decode_key(this.key_s), mrock.decode_key(this.iv_s));
                // The hashes are taken over the encrypted text, and the segment order header, list
                // hash, list data, link hash, link data matches the split indexes used when
                // reading.
                string list_hash = ecoDco.sha256(list_data);
                string link_hash = ecoDco.sha256(link_data);
                StringBuilder stringBuilder2 = new StringBuilder("");
                stringBuilder2 = stringBuilder2.Append(this.make_header);
                stringBuilder2 = stringBuilder2.Append("?");
                stringBuilder2 = stringBuilder2.Append(list_hash);
                stringBuilder2 = stringBuilder2.Append("?");
                stringBuilder2 = stringBuilder2.Append(list_data);
                stringBuilder2 = stringBuilder2.Append("?");
                stringBuilder2 = stringBuilder2.Append(link_hash);
                stringBuilder2 = stringBuilder2.Append("?");
                stringBuilder2 = stringBuilder2.Append(link_data);
                this.finaldata = stringBuilder2.ToString();
                this.finaldata = mrock.encode(this.finaldata);
            }
        }
        /// <summary>
        /// Relabels the grade check boxes, the graduate groups and the name label for infant mode
        /// (x == 1) or school mode (any other value). In infant mode there is no next stage for the
        /// oldest class, so radioButton1 is emptied and disabled, and a selection on it moves to
        /// radioButton2 first.
        /// </summary>
        private void Textset(int x)
        {
            if (x == 0)
            {
                this.label2.Text = "学校名";
                this.class_ch01.Text = "小１";
                this.class_ch02.Text = "小２";
                this.class_ch03.Text = "小３";
                this.class_ch04.Text = "小４";
                this.class_ch05.Text = "小５";
                this.class_ch06.Text = "小６";
                this.class_ch07.Text = "中１";
                this.class_ch08.Text = "中２";
                this.class_ch09.Text = "中３";
                this.groupBox4.Text = "卒業生の処理";
                this.groupBox5.Text = "小学６年";
                this.radioButton1.Text = "中１へ移行する";
                this.radioButton1.Enabled = true;
                this.radioButton2.Text = "卒業生へ移行する";
                this.groupBox6.Text = "中学３年";
                this.radioButton4.Text = "卒業生へ移行する";
                this.photo_ch01.Text = "小１";
                this.photo_ch02.Text = "小２";
                this.photo_ch03.Text = "小３";
                this.photo_ch04.Text = "小４";
                this.photo_ch05.Text = "小５";
                this.photo_ch06.Text = "小６";
                this.photo_ch07.Text = "中１";
                this.photo_ch08.Text = "中２";
                this.photo_ch09.Text = "中３";
                return;
            }
            if (x == 1)
            {
                this.label2.Text = "園所名";
                this.class_ch01.Text = "0歳児";
                this.class_ch02.Text = "1歳児";
                this.class_ch03.Text = "2歳児";
                this.class_ch04.Text = "3歳児";
                this.class_ch05.Text = "4歳児";
                this.class_ch06.Text = "5歳児";
                this.class_ch07.Text = "年少";
                this.class_ch08.Text = "年中";
                this.class_ch09.Text = "年長";
                this.groupBox4.Text = "卒園・卒所の処理";
                this.groupBox5.Text = "5歳児クラス";
                this.radioButton1.Text = "";
                if (this.radioButton1.Checked)
                {
                    this.radioButton2.Checked = true;
                }
                this.radioButton1.Enabled = false;
                this.radioButton2.Text = "卒園・卒所へ移行";
                this.groupBox6.Text = "年長組";
                this.radioButton4.Text = "卒園へ移行する";
                this.photo_ch01.Text = "0歳児";
                this.photo_ch02.Text = "1歳児";
                this.photo_ch03.Text = "2歳児";
                this.photo_ch04.Text = "3歳児";
                this.photo_ch05.Text = "4歳児";
                this.photo_ch06.Text = "5歳児";
                this.photo_ch07.Text = "年少";
                this.photo_ch08.Text = "年中";
                this.photo_ch09.Text = "年長";
                return;
            }
            this.label2.Text = "学校名";
            this.class_ch01.Text = "小１";
            this.class_ch02.Text = "小２";
            this.class_ch03.Text = "小３";
            this.class_ch04.Text = "小４";
            this.class_ch05.Text = "小５";
            this.class_ch06.Text = "小６";
            this.class_ch07.Text = "中１";
            this.class_ch08.Text = "中２";
            this.class_ch09.Text = "中３";
            this.groupBox4.Text = "卒業生の処理";
            this.groupBox5.Text = "小学６年";
            this.radioButton1.Text = "中１へ移行する";
            this.radioButton1.Enabled = true;
            this.radioButton2.Text = "卒業生へ移行する";
            this.groupBox6.Text = "中学３年";
            this.radioButton4.Text = "卒業生へ移行する";
            this.photo_ch01.Text = "小１";
            this.photo_ch02.Text = "小２";
            this.photo_ch03.Text = "小３";
            this.photo_ch04.Text = "小４";
            this.photo_ch05.Text = "小５";
            this.photo_ch06.Text = "小６";
            this.photo_ch07.Text = "中１";
            this.photo_ch08.Text = "中２";
            this.photo_ch09.Text = "中３";
        }
        /// <summary>
        /// Keeps list_no in step with the infant-mode box, so Textset and later MakeSavedata (field
        /// 40) see the same mode.
        /// </summary>
        private void CheckBox4_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBox4.Checked)
            {
                this.list_no = 1;
            }
            else
            {
                this.list_no = 0;
            }
            this.Textset(this.list_no);
        }
        /// <summary>
        /// The extended-settings button is usable only while extended items are switched on.
        /// </summary>
        private void CheckBox6_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBox6.Checked)
            {
                this.ex_btn.Enabled = true;
                return;
            }
            this.ex_btn.Enabled = false;
        }
        /// <summary>
        /// Opens Form13 with the four extended values and copies its results back only when it sets
        /// Box4 to true. Closing Form13 any other way keeps the current values.
        /// </summary>
        private void Ex_btn_Click(object sender, EventArgs e)
        {
            using (Form13 form = new Form13())
            {
                bool box = false;
                form.Box0 = this.ex_list0;
                form.Box1 = this.ex_list1;
                form.Box2 = this.ex_list2;
                form.Box3 = this.ex_list3;
                form.Box4 = box;
                form.StartPosition = FormStartPosition.CenterScreen;
                form.ShowDialog();
                this.Cursor = Cursors.Default;
                box = form.Box4;
                if (box)
                {
                    this.ex_list0 = form.Box0;
                    this.ex_list1 = form.Box1;
                    this.ex_list2 = form.Box2;
                    this.ex_list3 = form.Box3;
                }
                form.Dispose();
            }
        }
        /// <summary>
        /// Disposes designer components along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Designer layout. The form's client area is 384 by 161 and panel1 is 52 by 36. The
        /// settings controls inside the panel lie mostly outside that area, while the two buttons
        /// and four notice labels sit directly on the form.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form3));
            this.label1 = new System.Windows.Forms.Label();
            this.year = new System.Windows.Forms.TextBox();
            this.schoolname = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.checkBox7 = new System.Windows.Forms.CheckBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.radioButton4 = new System.Windows.Forms.RadioButton();
            this.radioButton5 = new System.Windows.Forms.RadioButton();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.radioButton3 = new System.Windows.Forms.RadioButton();
            this.photo_ch = new System.Windows.Forms.GroupBox();
            this.label5 = new System.Windows.Forms.Label();
            this.photo_ch09 = new System.Windows.Forms.CheckBox();
            this.photo_ch08 = new System.Windows.Forms.CheckBox();
            this.photo_ch07 = new System.Windows.Forms.CheckBox();
            this.photo_ch06 = new System.Windows.Forms.CheckBox();
            this.photo_ch05 = new System.Windows.Forms.CheckBox();
            this.photo_ch04 = new System.Windows.Forms.CheckBox();
            this.photo_ch03 = new System.Windows.Forms.CheckBox();
            this.photo_ch02 = new System.Windows.Forms.CheckBox();
            this.photo_ch01 = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.class_ch09 = new System.Windows.Forms.CheckBox();
            this.class_ch08 = new System.Windows.Forms.CheckBox();
            this.class_ch07 = new System.Windows.Forms.CheckBox();
            this.class_ch06 = new System.Windows.Forms.CheckBox();
            this.class_ch05 = new System.Windows.Forms.CheckBox();
            this.class_ch04 = new System.Windows.Forms.CheckBox();
            this.class_ch03 = new System.Windows.Forms.CheckBox();
            this.class_ch02 = new System.Windows.Forms.CheckBox();
            this.class_ch01 = new System.Windows.Forms.CheckBox();
            this.textBox3 = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.textBox4 = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.textBox5 = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.checkBox11 = new System.Windows.Forms.CheckBox();
            this.button2 = new System.Windows.Forms.Button();
            this.label12 = new System.Windows.Forms.Label();
            this.checkBox12 = new System.Windows.Forms.CheckBox();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.checkBox2 = new System.Windows.Forms.CheckBox();
            this.label13 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.checkBox3 = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.checkBox6 = new System.Windows.Forms.CheckBox();
            this.ex_btn = new System.Windows.Forms.Button();
            this.checkBox4 = new System.Windows.Forms.CheckBox();
            this.checkBox5 = new System.Windows.Forms.CheckBox();
            this.checkBox8 = new System.Windows.Forms.CheckBox();
            this.checkBox9 = new System.Windows.Forms.CheckBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label20 = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.groupBox4.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.photo_ch.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(39, 75);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(31, 15);
            this.label1.TabIndex = 0;
            this.label1.Text = "年度";
            // 
            // year
            // 
            this.year.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            this.year.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.year.Location = new System.Drawing.Point(88, 72);
            this.year.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.year.MaxLength = 4;
            this.year.Name = "year";
            this.year.Size = new System.Drawing.Size(86, 23);
            this.year.TabIndex = 1;
            this.year.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.year.TextChanged += new System.EventHandler(this.TextBox1_TextChanged);
            // 
            // schoolname
            // 
            this.schoolname.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            this.schoolname.ImeMode = System.Windows.Forms.ImeMode.On;
            this.schoolname.Location = new System.Drawing.Point(88, 103);
            this.schoolname.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.schoolname.MaxLength = 100;
            this.schoolname.Name = "schoolname";
            this.schoolname.Size = new System.Drawing.Size(226, 23);
            this.schoolname.TabIndex = 2;
            this.schoolname.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.schoolname.TextChanged += new System.EventHandler(this.Schoolname_TextChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(39, 106);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(43, 15);
            this.label2.TabIndex = 2;
            this.label2.Text = "学校名";
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(248, 113);
            this.button1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(110, 30);
            this.button1.TabIndex = 17;
            this.button1.Text = "キャンセル";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.Button1_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(85, 53);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(79, 15);
            this.label3.TabIndex = 14;
            this.label3.Text = "（西暦４桁）";
            this.label3.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // checkBox7
            // 
            this.checkBox7.AutoSize = true;
            this.checkBox7.ForeColor = System.Drawing.SystemColors.ControlText;
            this.checkBox7.Location = new System.Drawing.Point(48, 236);
            this.checkBox7.Name = "checkBox7";
            this.checkBox7.Size = new System.Drawing.Size(264, 19);
            this.checkBox7.TabIndex = 5;
            this.checkBox7.Text = "年度更新処理時に転出者のデータを全て破棄する";
            this.checkBox7.UseVisualStyleBackColor = true;
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.groupBox6);
            this.groupBox4.Controls.Add(this.groupBox5);
            this.groupBox4.ForeColor = System.Drawing.SystemColors.ControlText;
            this.groupBox4.Location = new System.Drawing.Point(39, 261);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(760, 77);
            this.groupBox4.TabIndex = 6;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "卒業生の処理";
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.radioButton4);
            this.groupBox6.Controls.Add(this.radioButton5);
            this.groupBox6.Location = new System.Drawing.Point(435, 23);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(319, 48);
            this.groupBox6.TabIndex = 2;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "中学３年";
            // 
            // radioButton4
            // 
            this.radioButton4.ForeColor = System.Drawing.SystemColors.ControlText;
            this.radioButton4.Location = new System.Drawing.Point(6, 21);
            this.radioButton4.Name = "radioButton4";
            this.radioButton4.Size = new System.Drawing.Size(130, 19);
            this.radioButton4.TabIndex = 3;
            this.radioButton4.TabStop = true;
            this.radioButton4.Text = "卒業生へ移行する";
            this.radioButton4.UseVisualStyleBackColor = true;
            // 
            // radioButton5
            // 
            this.radioButton5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.radioButton5.Location = new System.Drawing.Point(142, 22);
            this.radioButton5.Name = "radioButton5";
            this.radioButton5.Size = new System.Drawing.Size(130, 19);
            this.radioButton5.TabIndex = 4;
            this.radioButton5.TabStop = true;
            this.radioButton5.Text = "データを破棄する";
            this.radioButton5.UseVisualStyleBackColor = true;
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.radioButton2);
            this.groupBox5.Controls.Add(this.radioButton1);
            this.groupBox5.Controls.Add(this.radioButton3);
            this.groupBox5.Location = new System.Drawing.Point(9, 22);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(420, 48);
            this.groupBox5.TabIndex = 1;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "小学６年";
            // 
            // radioButton2
            // 
            this.radioButton2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.radioButton2.Location = new System.Drawing.Point(142, 22);
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.Size = new System.Drawing.Size(130, 19);
            this.radioButton2.TabIndex = 1;
            this.radioButton2.TabStop = true;
            this.radioButton2.Text = "卒業生へ移行する";
            this.radioButton2.UseVisualStyleBackColor = true;
            // 
            // radioButton1
            // 
            this.radioButton1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.radioButton1.Location = new System.Drawing.Point(6, 22);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new System.Drawing.Size(130, 19);
            this.radioButton1.TabIndex = 0;
            this.radioButton1.TabStop = true;
            this.radioButton1.Text = "中１へ移行する";
            this.radioButton1.UseVisualStyleBackColor = true;
            // 
            // radioButton3
            // 
            this.radioButton3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.radioButton3.Location = new System.Drawing.Point(278, 22);
            this.radioButton3.Name = "radioButton3";
            this.radioButton3.Size = new System.Drawing.Size(130, 19);
            this.radioButton3.TabIndex = 2;
            this.radioButton3.TabStop = true;
            this.radioButton3.Text = "データを破棄する";
            this.radioButton3.UseVisualStyleBackColor = true;
            // 
            // photo_ch
            // 
            this.photo_ch.Controls.Add(this.label5);
            this.photo_ch.Controls.Add(this.photo_ch09);
            this.photo_ch.Controls.Add(this.photo_ch08);
            this.photo_ch.Controls.Add(this.photo_ch07);
            this.photo_ch.Controls.Add(this.photo_ch06);
            this.photo_ch.Controls.Add(this.photo_ch05);
            this.photo_ch.Controls.Add(this.photo_ch04);
            this.photo_ch.Controls.Add(this.photo_ch03);
            this.photo_ch.Controls.Add(this.photo_ch02);
            this.photo_ch.Controls.Add(this.photo_ch01);
            this.photo_ch.ForeColor = System.Drawing.SystemColors.ControlText;
            this.photo_ch.Location = new System.Drawing.Point(39, 338);
            this.photo_ch.Name = "photo_ch";
            this.photo_ch.Size = new System.Drawing.Size(760, 70);
            this.photo_ch.TabIndex = 7;
            this.photo_ch.TabStop = false;
            this.photo_ch.Text = "今年度の写真を次年度も使う";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label5.Location = new System.Drawing.Point(6, 19);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(417, 15);
            this.label5.TabIndex = 11;
            this.label5.Text = "チェックを入れた学年は、登録した写真を破棄せずに次年度の写真として再利用します。";
            // 
            // photo_ch09
            // 
            this.photo_ch09.AutoSize = true;
            this.photo_ch09.ForeColor = System.Drawing.SystemColors.ControlText;
            this.photo_ch09.Location = new System.Drawing.Point(489, 37);
            this.photo_ch09.Name = "photo_ch09";
            this.photo_ch09.Size = new System.Drawing.Size(50, 19);
            this.photo_ch09.TabIndex = 8;
            this.photo_ch09.Text = "中３";
            this.photo_ch09.UseVisualStyleBackColor = true;
            // 
            // photo_ch08
            // 
            this.photo_ch08.AutoSize = true;
            this.photo_ch08.ForeColor = System.Drawing.SystemColors.ControlText;
            this.photo_ch08.Location = new System.Drawing.Point(429, 37);
            this.photo_ch08.Name = "photo_ch08";
            this.photo_ch08.Size = new System.Drawing.Size(50, 19);
            this.photo_ch08.TabIndex = 7;
            this.photo_ch08.Text = "中２";
            this.photo_ch08.UseVisualStyleBackColor = true;
            // 
            // photo_ch07
            // 
            this.photo_ch07.AutoSize = true;
            this.photo_ch07.ForeColor = System.Drawing.SystemColors.ControlText;
            this.photo_ch07.Location = new System.Drawing.Point(369, 37);
            this.photo_ch07.Name = "photo_ch07";
            this.photo_ch07.Size = new System.Drawing.Size(50, 19);
            this.photo_ch07.TabIndex = 6;
            this.photo_ch07.Text = "中１";
            this.photo_ch07.UseVisualStyleBackColor = true;
            // 
            // photo_ch06
            // 
            this.photo_ch06.AutoSize = true;
            this.photo_ch06.ForeColor = System.Drawing.SystemColors.ControlText;
            this.photo_ch06.Location = new System.Drawing.Point(309, 38);
            this.photo_ch06.Name = "photo_ch06";
            this.photo_ch06.Size = new System.Drawing.Size(50, 19);
            this.photo_ch06.TabIndex = 5;
            this.photo_ch06.Text = "小６";
            this.photo_ch06.UseVisualStyleBackColor = true;
            // 
            // photo_ch05
            // 
            this.photo_ch05.AutoSize = true;
            this.photo_ch05.ForeColor = System.Drawing.SystemColors.ControlText;
            this.photo_ch05.Location = new System.Drawing.Point(249, 38);
            this.photo_ch05.Name = "photo_ch05";
            this.photo_ch05.Size = new System.Drawing.Size(50, 19);
            this.photo_ch05.TabIndex = 4;
            this.photo_ch05.Text = "小５";
            this.photo_ch05.UseVisualStyleBackColor = true;
            // 
            // photo_ch04
            // 
            this.photo_ch04.AutoSize = true;
            this.photo_ch04.ForeColor = System.Drawing.SystemColors.ControlText;
            this.photo_ch04.Location = new System.Drawing.Point(189, 38);
            this.photo_ch04.Name = "photo_ch04";
            this.photo_ch04.Size = new System.Drawing.Size(50, 19);
            this.photo_ch04.TabIndex = 3;
            this.photo_ch04.Text = "小４";
            this.photo_ch04.UseVisualStyleBackColor = true;
            // 
            // photo_ch03
            // 
            this.photo_ch03.AutoSize = true;
            this.photo_ch03.ForeColor = System.Drawing.SystemColors.ControlText;
            this.photo_ch03.Location = new System.Drawing.Point(129, 37);
            this.photo_ch03.Name = "photo_ch03";
            this.photo_ch03.Size = new System.Drawing.Size(50, 19);
            this.photo_ch03.TabIndex = 2;
            this.photo_ch03.Text = "小３";
            this.photo_ch03.UseVisualStyleBackColor = true;
            // 
            // photo_ch02
            // 
            this.photo_ch02.AutoSize = true;
            this.photo_ch02.ForeColor = System.Drawing.SystemColors.ControlText;
            this.photo_ch02.Location = new System.Drawing.Point(69, 38);
            this.photo_ch02.Name = "photo_ch02";
            this.photo_ch02.Size = new System.Drawing.Size(50, 19);
            this.photo_ch02.TabIndex = 1;
            this.photo_ch02.Text = "小２";
            this.photo_ch02.UseVisualStyleBackColor = true;
            // 
            // photo_ch01
            // 
            this.photo_ch01.AutoSize = true;
            this.photo_ch01.ForeColor = System.Drawing.SystemColors.ControlText;
            this.photo_ch01.Location = new System.Drawing.Point(9, 37);
            this.photo_ch01.Name = "photo_ch01";
            this.photo_ch01.Size = new System.Drawing.Size(50, 19);
            this.photo_ch01.TabIndex = 0;
            this.photo_ch01.Text = "小１";
            this.photo_ch01.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.class_ch09);
            this.groupBox2.Controls.Add(this.class_ch08);
            this.groupBox2.Controls.Add(this.class_ch07);
            this.groupBox2.Controls.Add(this.class_ch06);
            this.groupBox2.Controls.Add(this.class_ch05);
            this.groupBox2.Controls.Add(this.class_ch04);
            this.groupBox2.Controls.Add(this.class_ch03);
            this.groupBox2.Controls.Add(this.class_ch02);
            this.groupBox2.Controls.Add(this.class_ch01);
            this.groupBox2.ForeColor = System.Drawing.SystemColors.ControlText;
            this.groupBox2.Location = new System.Drawing.Point(39, 160);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(760, 70);
            this.groupBox2.TabIndex = 4;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "クラス替えを行う";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label4.Location = new System.Drawing.Point(6, 19);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(361, 15);
            this.label4.TabIndex = 11;
            this.label4.Text = "チェックを入れた学年は、年度更新の際にクラスと番号ががリセットされます。";
            // 
            // class_ch09
            // 
            this.class_ch09.AutoSize = true;
            this.class_ch09.ForeColor = System.Drawing.SystemColors.ControlText;
            this.class_ch09.Location = new System.Drawing.Point(489, 38);
            this.class_ch09.Name = "class_ch09";
            this.class_ch09.Size = new System.Drawing.Size(50, 19);
            this.class_ch09.TabIndex = 8;
            this.class_ch09.Text = "中３";
            this.class_ch09.UseVisualStyleBackColor = true;
            // 
            // class_ch08
            // 
            this.class_ch08.AutoSize = true;
            this.class_ch08.ForeColor = System.Drawing.SystemColors.ControlText;
            this.class_ch08.Location = new System.Drawing.Point(429, 38);
            this.class_ch08.Name = "class_ch08";
            this.class_ch08.Size = new System.Drawing.Size(50, 19);
            this.class_ch08.TabIndex = 7;
            this.class_ch08.Text = "中２";
            this.class_ch08.UseVisualStyleBackColor = true;
            // 
            // class_ch07
            // 
            this.class_ch07.AutoSize = true;
            this.class_ch07.ForeColor = System.Drawing.SystemColors.ControlText;
            this.class_ch07.Location = new System.Drawing.Point(369, 38);
            this.class_ch07.Name = "class_ch07";
            this.class_ch07.Size = new System.Drawing.Size(50, 19);
            this.class_ch07.TabIndex = 6;
            this.class_ch07.Text = "中１";
            this.class_ch07.UseVisualStyleBackColor = true;
            // 
            // class_ch06
            // 
            this.class_ch06.AutoSize = true;
            this.class_ch06.ForeColor = System.Drawing.SystemColors.ControlText;
            this.class_ch06.Location = new System.Drawing.Point(309, 38);
            this.class_ch06.Name = "class_ch06";
            this.class_ch06.Size = new System.Drawing.Size(50, 19);
            this.class_ch06.TabIndex = 5;
            this.class_ch06.Text = "小６";
            this.class_ch06.UseVisualStyleBackColor = true;
            // 
            // class_ch05
            // 
            this.class_ch05.AutoSize = true;
            this.class_ch05.ForeColor = System.Drawing.SystemColors.ControlText;
            this.class_ch05.Location = new System.Drawing.Point(249, 38);
            this.class_ch05.Name = "class_ch05";
            this.class_ch05.Size = new System.Drawing.Size(50, 19);
            this.class_ch05.TabIndex = 4;
            this.class_ch05.Text = "小５";
            this.class_ch05.UseVisualStyleBackColor = true;
            // 
            // class_ch04
            // 
            this.class_ch04.AutoSize = true;
            this.class_ch04.ForeColor = System.Drawing.SystemColors.ControlText;
            this.class_ch04.Location = new System.Drawing.Point(189, 38);
            this.class_ch04.Name = "class_ch04";
            this.class_ch04.Size = new System.Drawing.Size(50, 19);
            this.class_ch04.TabIndex = 3;
            this.class_ch04.Text = "小４";
            this.class_ch04.UseVisualStyleBackColor = true;
            // 
            // class_ch03
            // 
            this.class_ch03.AutoSize = true;
            this.class_ch03.ForeColor = System.Drawing.SystemColors.ControlText;
            this.class_ch03.Location = new System.Drawing.Point(129, 37);
            this.class_ch03.Name = "class_ch03";
            this.class_ch03.Size = new System.Drawing.Size(50, 19);
            this.class_ch03.TabIndex = 2;
            this.class_ch03.Text = "小３";
            this.class_ch03.UseVisualStyleBackColor = true;
            // 
            // class_ch02
            // 
            this.class_ch02.AutoSize = true;
            this.class_ch02.ForeColor = System.Drawing.SystemColors.ControlText;
            this.class_ch02.Location = new System.Drawing.Point(69, 38);
            this.class_ch02.Name = "class_ch02";
            this.class_ch02.Size = new System.Drawing.Size(50, 19);
            this.class_ch02.TabIndex = 1;
            this.class_ch02.Text = "小２";
            this.class_ch02.UseVisualStyleBackColor = true;
            // 
            // class_ch01
            // 
            this.class_ch01.AutoSize = true;
            this.class_ch01.ForeColor = System.Drawing.SystemColors.ControlText;
            this.class_ch01.Location = new System.Drawing.Point(9, 37);
            this.class_ch01.Name = "class_ch01";
            this.class_ch01.Size = new System.Drawing.Size(50, 19);
            this.class_ch01.TabIndex = 0;
            this.class_ch01.Text = "小１";
            this.class_ch01.UseVisualStyleBackColor = true;
            // 
            // textBox3
            // 
            this.textBox3.Enabled = false;
            this.textBox3.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.textBox3.Location = new System.Drawing.Point(141, 470);
            this.textBox3.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.textBox3.MaxLength = 16;
            this.textBox3.Name = "textBox3";
            this.textBox3.Size = new System.Drawing.Size(179, 23);
            this.textBox3.TabIndex = 9;
            this.textBox3.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.textBox3.TextChanged += new System.EventHandler(this.TextBox3_TextChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(48, 473);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(87, 15);
            this.label6.TabIndex = 16;
            this.label6.Text = "管理者パスワード";
            // 
            // textBox4
            // 
            this.textBox4.Enabled = false;
            this.textBox4.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.textBox4.Location = new System.Drawing.Point(141, 501);
            this.textBox4.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.textBox4.MaxLength = 16;
            this.textBox4.Name = "textBox4";
            this.textBox4.Size = new System.Drawing.Size(179, 23);
            this.textBox4.TabIndex = 10;
            this.textBox4.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(48, 504);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(87, 15);
            this.label7.TabIndex = 18;
            this.label7.Text = "編集用パスワード";
            // 
            // textBox5
            // 
            this.textBox5.Enabled = false;
            this.textBox5.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.textBox5.Location = new System.Drawing.Point(141, 532);
            this.textBox5.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.textBox5.MaxLength = 16;
            this.textBox5.Name = "textBox5";
            this.textBox5.Size = new System.Drawing.Size(179, 23);
            this.textBox5.TabIndex = 13;
            this.textBox5.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(48, 535);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(87, 15);
            this.label8.TabIndex = 20;
            this.label8.Text = "閲覧用パスワード";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(326, 473);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(454, 15);
            this.label9.TabIndex = 22;
            this.label9.Text = "名簿閲覧・登録・編集、全校表示、名簿印刷、データ出力、リスト編集、年度更新、設定変更";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(326, 504);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(123, 15);
            this.label10.TabIndex = 23;
            this.label10.Text = "名簿閲覧・登録・編集、";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(326, 535);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(55, 15);
            this.label11.TabIndex = 24;
            this.label11.Text = "名簿閲覧";
            // 
            // checkBox11
            // 
            this.checkBox11.AutoSize = true;
            this.checkBox11.Location = new System.Drawing.Point(42, 440);
            this.checkBox11.Name = "checkBox11";
            this.checkBox11.Size = new System.Drawing.Size(122, 19);
            this.checkBox11.TabIndex = 8;
            this.checkBox11.Text = "パスワードを設定する";
            this.checkBox11.UseVisualStyleBackColor = true;
            this.checkBox11.CheckedChanged += new System.EventHandler(this.CheckBox11_CheckedChanged);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(12, 113);
            this.button2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(230, 30);
            this.button2.TabIndex = 16;
            this.button2.Text = "version4用ファイルへ更新する";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.Button2_Click);
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(178, 451);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(115, 15);
            this.label12.TabIndex = 28;
            this.label12.Text = "（半角16文字以内）";
            // 
            // checkBox12
            // 
            this.checkBox12.AutoSize = true;
            this.checkBox12.Location = new System.Drawing.Point(42, 562);
            this.checkBox12.Name = "checkBox12";
            this.checkBox12.Size = new System.Drawing.Size(156, 19);
            this.checkBox12.TabIndex = 15;
            this.checkBox12.Text = "パスワードの文字を表示する";
            this.checkBox12.UseVisualStyleBackColor = true;
            this.checkBox12.CheckedChanged += new System.EventHandler(this.CheckBox12_CheckedChanged);
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Enabled = false;
            this.checkBox1.Location = new System.Drawing.Point(528, 503);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(74, 19);
            this.checkBox1.TabIndex = 11;
            this.checkBox1.Text = "名簿印刷";
            this.checkBox1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBox1.UseVisualStyleBackColor = true;
            // 
            // checkBox2
            // 
            this.checkBox2.AutoSize = true;
            this.checkBox2.Enabled = false;
            this.checkBox2.Location = new System.Drawing.Point(528, 534);
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.Size = new System.Drawing.Size(74, 19);
            this.checkBox2.TabIndex = 14;
            this.checkBox2.Text = "名簿印刷";
            this.checkBox2.UseVisualStyleBackColor = true;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.ForeColor = System.Drawing.Color.Blue;
            this.label13.Location = new System.Drawing.Point(36, 142);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(91, 15);
            this.label13.TabIndex = 29;
            this.label13.Text = "■年度更新設定";
            // 
            // label14
            // 
            this.label14.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label14.Location = new System.Drawing.Point(133, 149);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(666, 1);
            this.label14.TabIndex = 30;
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.ForeColor = System.Drawing.Color.Blue;
            this.label15.Location = new System.Drawing.Point(36, 422);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(67, 15);
            this.label15.TabIndex = 31;
            this.label15.Text = "■保護設定";
            // 
            // label16
            // 
            this.label16.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label16.Location = new System.Drawing.Point(109, 428);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(690, 1);
            this.label16.TabIndex = 32;
            // 
            // checkBox3
            // 
            this.checkBox3.AutoSize = true;
            this.checkBox3.Location = new System.Drawing.Point(13, 22);
            this.checkBox3.Name = "checkBox3";
            this.checkBox3.Size = new System.Drawing.Size(157, 19);
            this.checkBox3.TabIndex = 1;
            this.checkBox3.Text = "誕生日の一覧を有効にする";
            this.checkBox3.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.checkBox6);
            this.groupBox1.Controls.Add(this.ex_btn);
            this.groupBox1.Controls.Add(this.checkBox4);
            this.groupBox1.Controls.Add(this.checkBox3);
            this.groupBox1.Location = new System.Drawing.Point(368, 59);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(430, 74);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "おまけ機能";
            // 
            // checkBox6
            // 
            this.checkBox6.AutoSize = true;
            this.checkBox6.Location = new System.Drawing.Point(213, 22);
            this.checkBox6.Name = "checkBox6";
            this.checkBox6.Size = new System.Drawing.Size(126, 19);
            this.checkBox6.TabIndex = 3;
            this.checkBox6.Text = "拡張項目を使用する";
            this.checkBox6.UseVisualStyleBackColor = true;
            this.checkBox6.CheckedChanged += new System.EventHandler(this.CheckBox6_CheckedChanged);
            // 
            // ex_btn
            // 
            this.ex_btn.Enabled = false;
            this.ex_btn.Location = new System.Drawing.Point(345, 18);
            this.ex_btn.Name = "ex_btn";
            this.ex_btn.Size = new System.Drawing.Size(76, 23);
            this.ex_btn.TabIndex = 4;
            this.ex_btn.Text = "拡張設定";
            this.ex_btn.UseVisualStyleBackColor = true;
            this.ex_btn.Click += new System.EventHandler(this.Ex_btn_Click);
            // 
            // checkBox4
            // 
            this.checkBox4.AutoSize = true;
            this.checkBox4.Location = new System.Drawing.Point(13, 48);
            this.checkBox4.Name = "checkBox4";
            this.checkBox4.Size = new System.Drawing.Size(103, 19);
            this.checkBox4.TabIndex = 2;
            this.checkBox4.Text = "幼児モードにする";
            this.checkBox4.UseVisualStyleBackColor = true;
            this.checkBox4.CheckedChanged += new System.EventHandler(this.CheckBox4_CheckedChanged);
            // 
            // checkBox5
            // 
            this.checkBox5.AutoSize = true;
            this.checkBox5.Enabled = false;
            this.checkBox5.Location = new System.Drawing.Point(608, 503);
            this.checkBox5.Name = "checkBox5";
            this.checkBox5.Size = new System.Drawing.Size(76, 19);
            this.checkBox5.TabIndex = 12;
            this.checkBox5.Text = "データ出力";
            this.checkBox5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBox5.UseVisualStyleBackColor = true;
            // 
            // checkBox8
            // 
            this.checkBox8.AutoSize = true;
            this.checkBox8.Enabled = false;
            this.checkBox8.Location = new System.Drawing.Point(690, 503);
            this.checkBox8.Name = "checkBox8";
            this.checkBox8.Size = new System.Drawing.Size(75, 19);
            this.checkBox8.TabIndex = 33;
            this.checkBox8.Text = "リスト編集";
            this.checkBox8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBox8.UseVisualStyleBackColor = true;
            // 
            // checkBox9
            // 
            this.checkBox9.AutoSize = true;
            this.checkBox9.Enabled = false;
            this.checkBox9.Location = new System.Drawing.Point(447, 503);
            this.checkBox9.Name = "checkBox9";
            this.checkBox9.Size = new System.Drawing.Size(74, 19);
            this.checkBox9.TabIndex = 34;
            this.checkBox9.Text = "全校表示";
            this.checkBox9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBox9.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.checkBox9);
            this.panel1.Controls.Add(this.year);
            this.panel1.Controls.Add(this.checkBox8);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.checkBox5);
            this.panel1.Controls.Add(this.schoolname);
            this.panel1.Controls.Add(this.groupBox1);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.label16);
            this.panel1.Controls.Add(this.label6);
            this.panel1.Controls.Add(this.label15);
            this.panel1.Controls.Add(this.textBox3);
            this.panel1.Controls.Add(this.label14);
            this.panel1.Controls.Add(this.label7);
            this.panel1.Controls.Add(this.label13);
            this.panel1.Controls.Add(this.textBox4);
            this.panel1.Controls.Add(this.checkBox7);
            this.panel1.Controls.Add(this.label8);
            this.panel1.Controls.Add(this.checkBox2);
            this.panel1.Controls.Add(this.textBox5);
            this.panel1.Controls.Add(this.groupBox4);
            this.panel1.Controls.Add(this.label9);
            this.panel1.Controls.Add(this.checkBox1);
            this.panel1.Controls.Add(this.label10);
            this.panel1.Controls.Add(this.photo_ch);
            this.panel1.Controls.Add(this.label11);
            this.panel1.Controls.Add(this.checkBox12);
            this.panel1.Controls.Add(this.checkBox11);
            this.panel1.Controls.Add(this.groupBox2);
            this.panel1.Controls.Add(this.label12);
            this.panel1.Location = new System.Drawing.Point(260, 68);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(52, 36);
            this.panel1.TabIndex = 35;
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(14, 54);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(117, 15);
            this.label20.TabIndex = 44;
            this.label20.Text = "アップデートしてください。";
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(12, 39);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(310, 15);
            this.label19.TabIndex = 43;
            this.label19.Text = "複数端末で利用している場合は，全ての端末を必ずversion3に";
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(12, 24);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(300, 15);
            this.label18.TabIndex = 42;
            this.label18.Text = "更新後にvresion2でデータを読み込むと不具合が発生します。";
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(12, 9);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(204, 15);
            this.label17.TabIndex = 41;
            this.label17.Text = "更新前に必ずバックアップをとってください。";
            // 
            // Form3
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(384, 161);
            this.Controls.Add(this.label20);
            this.Controls.Add(this.label19);
            this.Controls.Add(this.label18);
            this.Controls.Add(this.label17);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Yu Gothic UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form3";
            this.ShowInTaskbar = false;
            this.Text = "名簿更新フォーム";
            this.Load += new System.EventHandler(this.Form3_Load);
            this.groupBox4.ResumeLayout(false);
            this.groupBox6.ResumeLayout(false);
            this.groupBox5.ResumeLayout(false);
            this.photo_ch.ResumeLayout(false);
            this.photo_ch.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
