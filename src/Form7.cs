/*
 * Carries out the school-year rollover for a class roster. It loads the encrypted roster settings,
 * moves every current-year student record to the next year and grade, and drops or keeps
 * graduates, transfers and past-year records according to the checkboxes. It also renames or
 * deletes their photo files, then writes back both the settings file and the compressed list file.
 * Form7_Load copies the Box properties into fields, reads and decrypts the settings through
 * Roadsetteing, and fills the controls; Button3_Click then runs Savelist_check, which does the
 * whole update while holding a lock file. Makesavedata and PASSWORD build the per-level settings
 * text and key material that Savelist_check encrypts. The bool field sw gates both buttons, and
 * results go back to the caller through Box10, Box11 and Box12.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;

//年度更新フォーム
namespace SchoolContact
{
    public partial class Form7 : Form
    {
        //プロパティ
        public int Box1 { get; set; }
        public string Box2 { get; set; }
        public string Box3 { get; set; }
        public string Box4 { get; set; }
        public string Box5 { get; set; }
        public string Box6 { get; set; }
        public string Box7 { get; set; }
        public string Box8 { get; set; }
        public bool Box9 { get; set; }
        /// <summary>
        /// Box10 comes in as the header expected at the front of the list file and, after a
        /// successful list write, is replaced with the newly generated header so the caller can
        /// match the rewritten list. Box11, declared next, is set true only on the paths that close
        /// the form because the list or settings file is missing, unreadable or out of step with
        /// what the caller loaded.
        /// </summary>
        public string Box10 { get; set; }
        public bool Box11 { get; set; }
        public string Box12 { get; set; }//更新処理を行って正常に処理が完了後の年度情報を親フォームへ渡す
        /// <summary>
        /// Box13 selects the label set in Text_change: 0 gives school grades, 1 gives nursery
        /// classes, and any other value gives the school labels again.
        /// </summary>
        public int Box13 { get; set; }
        //内部変数処理
        private bool sw;//スイッチ
        /// <summary>
        /// Access level copied from Box1. Level_chech lets only 0 and 3 through, and at 3 the
        /// stored passwords for all levels are used when the keys are rebuilt in Savelist_check.
        /// </summary>
        private int level;
        private string file_path;
        private string list_path;
        private string rock_path;
        private string photo_path;
        /// <summary>
        /// Kept in its encoded form; it is turned back into text with Mrock.decode_key only at the
        /// points where a key is derived.
        /// </summary>
        private string pass_word;
        /// <summary>
        /// Initialization value read from the third line of the settings file by Roadsetteing and
        /// reused unchanged for every settings block written back, so it must be loaded before
        /// Savelist_check encrypts anything.
        /// </summary>
        private string r_iv = "";
        /// <summary>
        /// lkey and liv are passed through Mrock.decode_key each time and serve as the key pair for
        /// decrypting and re-encrypting both the list records and the link data.
        /// </summary>
        private string lkey;
        private string liv;
        /// <summary>
        /// Never placed on the form; it only collects the rebuilt records so they can be serialized
        /// back in order. lv1 and lv2 are filled by Makelink.Roadlinker and handed back to
        /// Remakelinker.
        /// </summary>
        private ListView listView_list = new ListView();
        private ListView lv1 = new ListView();
        private ListView lv2 = new ListView();
        /// <summary>
        /// Eight hex characters from a fresh Guid. They are written at the front of the new list
        /// file and into field 38 of every settings block, which is how the two files are matched
        /// on the next load.
        /// </summary>
        private string make_header;
        /// <summary>
        /// Reused for every record: set to the record key, then left-padded with zeros to build
        /// extended-image file names.
        /// </summary>
        private string ex_pic_name;
        private int list_no;
        private bool set_ok;//親フォームチェック用のスイッチ
        private string[] setdata;//設定データ
        /// <summary>
        /// First line of the decoded settings file, the SHA-256 checksum that Roadsetteing compares
        /// with the other five lines.
        /// </summary>
        private string header1; //ハッシュ用
        private string list_header;
        /// <summary>
        /// stamp1 is the settings file's last write time taken when it was read at load; stamp2 is
        /// read again just before writing, and only equal stamps allow the write.
        /// </summary>
        private DateTime stamp1;
        private DateTime stamp2;
        /// <summary>
        /// Creation time of an existing lock file, used to judge whether the lock is older than 30
        /// seconds.
        /// </summary>
        private DateTime rockDT;

        public Form7()
        {
            InitializeComponent();
        }

        //ロードイベント
        private void Form7_Load(object sender, EventArgs e)
        {
            // sw stays false until every control has been filled, so Button1 and Button3 do
            // nothing while loading or after an early return below.
            sw = false;
            //初期値の取得
            level = Box1;//レベル
            file_path = Box2;//名簿ファイルパス
            list_path = Box3;//個人情報リストファイルパス
            rock_path = Box4;//一時ロックファイルパス
            photo_path = Box5;//写真フォルダパス
            pass_word = Box6; Box6 = "";//パスワード（暗号化済みの文字列#メモリクリア）
            lkey = Box7; Box7 = "";//鍵１
            liv = Box8; Box8 = "";//鍵２
            set_ok = Box9;//OKボタン
            list_header = Box10;//ハッシュ比較用
            list_no = Box13;
            Text_change(list_no);
            //レベルチェック
            Level_chech();
            //名簿ファイルから設定を読む。復号化
            string plane_setdata = Roadsetteing(pass_word, level);
            // Roadsetteing has already shown its own message and called Close when it returns an
            // empty string, so Load only has to stop here, leaving sw false.
            if (plane_setdata == "") { return; }//読み込めない場合は閉じる
            //分割して変数に入れる
            setdata = Splitdata(plane_setdata);
            //年度計算
            year1.Text = setdata[3];
            // setdata[3] holds the current year and int.Parse throws if it is not a whole number.
            // For 2023, year2 becomes 2024 and the third notice names 2022 and earlier as the
            // years that will be discarded.
            int i = int.Parse(year1.Text);
            int j = i + 1;
            year2.Text = j.ToString();
            label1_1.Text = "・設定年度が今年度(" + year1.Text + "年度)であるレコード（個人データ）を対象に、年度を次年度(" + year2.Text + "年度)の値に変更し、かつ学年を一つ進級させて更新します。";
            label1_2.Text = "・既に次年度以降(" + year2.Text + "年度～)の値で登録されているレコードに対しては、そのまま残ります。";
            label1_3.Text = "・逆に過年度(" + (i-1).ToString() + "年度以前)のレコードがあった場合は、不要なレコードを見なし破棄します。";
            //全てのコントロールに親フォームから入力された設定値を与える
            class_ch01.Checked = bool.Parse(setdata[5]);
            // Fields 5 to 13 of the settings map to class_ch01 to class_ch09, 14 to 22 to
            // photo_ch01 to photo_ch09, 23 to 27 to radioButton1 to radioButton5, and 28 to
            // tensyutu. Each must read True or False or bool.Parse throws and sw never becomes
            // true.
            class_ch02.Checked = bool.Parse(setdata[6]);
            class_ch03.Checked = bool.Parse(setdata[7]);
            class_ch04.Checked = bool.Parse(setdata[8]);
            class_ch05.Checked = bool.Parse(setdata[9]);
            class_ch06.Checked = bool.Parse(setdata[10]);
            class_ch07.Checked = bool.Parse(setdata[11]);
            class_ch08.Checked = bool.Parse(setdata[12]);
            class_ch09.Checked = bool.Parse(setdata[13]);
            photo_ch01.Checked = bool.Parse(setdata[14]);
            photo_ch02.Checked = bool.Parse(setdata[15]);
            photo_ch03.Checked = bool.Parse(setdata[16]);
            photo_ch04.Checked = bool.Parse(setdata[17]);
            photo_ch05.Checked = bool.Parse(setdata[18]);
            photo_ch06.Checked = bool.Parse(setdata[19]);
            photo_ch07.Checked = bool.Parse(setdata[20]);
            photo_ch08.Checked = bool.Parse(setdata[21]);
            photo_ch09.Checked = bool.Parse(setdata[22]);
            radioButton1.Checked = bool.Parse(setdata[23]);
            radioButton2.Checked = bool.Parse(setdata[24]);
            radioButton3.Checked = bool.Parse(setdata[25]);
            radioButton4.Checked = bool.Parse(setdata[26]);
            radioButton5.Checked = bool.Parse(setdata[27]);
            tensyutu.Checked = bool.Parse(setdata[28]);
            // Reached only when every value parsed; from here the buttons respond.
            sw = true;
        }

        //年度更新権限チェック
        private void Level_chech()
        {
            // Only levels 0 and 3 may run the rollover; any other level shows a message and asks
            // the form to close.
            if (level != 3 && level != 0)
            {
                MessageBox.Show("現在のレベルは年度更新権限がありません。" + Environment.NewLine +
                    "処理を中断します。",
                    "年度更新レベルチェック",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                this.Close();
            }
        }

        //リストの更新（メインのメソッド）
        private void Savelist_check()
        {
            //ロック用ファイルの確認
            bool rock = false;
            // The loop counter does double duty. Each wait on a young lock file adds one, so at
            // most ten 300 ms waits (about three seconds) pass before rock stays false and the
            // final message is shown. A successful creation sets it to 100 or 300 to leave the
            // loop at once.
            for (int i = 0; i < 10; )
            {
                if (File.Exists(rock_path))//存在を確認
                {
                    // Age is measured from the lock file's creation time. Over 30 seconds, the
                    // lock is treated as possibly left behind and the user may take it over.
                    rockDT = File.GetCreationTime(rock_path);
                    DateTime newDT = DateTime.Now;
                    TimeSpan ts = newDT - rockDT;
                    if (ts.TotalSeconds > 30)//名簿更新は処理に時間がかかるため、通常より長めにロックがかかる
                    {
                        DialogResult result = MessageBox.Show("編集ロックがされて長時間が経過しています。" + Environment.NewLine +
                            "ロックがなんらかの理由で解除されなかった可能性があります。" + Environment.NewLine +
                            "強制的に処理を行いますか？（「はい」を推奨）",
                            "メッセージ",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                        if (result == DialogResult.Yes)
                        {
                            //新しくロック用ファイルを作る
                            try
                            {
                                // File.Create overwrites the old lock file and this form then
                                // holds it; any exception ends the whole update before any data is
                                // read.
                                using (var fs = File.Create(rock_path))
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
                                MessageBox.Show("編集ロックファイルの作成に失敗しました。" + Environment.NewLine +
                                    "フォルダ及びロック用ファイルが書き込み可能か確認してください。",
                                    "エラーメッセージ",
                                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                return;
                            }
                        }
                        else//強制しない場合は中断する
                        {
                            return;
                        }
                    }
                    else//時間的余裕があるならば０．３秒待つ
                    {
                        Thread.Sleep(300);
                        i++;
                    }
                }
                else//ロック用ファイルを新規作成
                {
                    try
                    {
                        // No lock file exists, so creating one claims it; a failure to create
                        // returns before reading any data.
                        using (var fs = File.Create(rock_path))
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
                        MessageBox.Show("編集ロックファイルの作成に失敗しました。" + Environment.NewLine +
                            "フォルダが書き込み可能か確認してください。",
                            "エラーメッセージ",
                            MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return;
                    }
                }
            }
            //pase2ロック作成完了後
            //年度更新の処理
            if (rock)
            {
                //中身のチェックを入れる。SHA256ハッシュチェック。
                Listchecker listchecker = new Listchecker();
                // A List_check result of 0 or 2 stops the update with the matching message; any
                // other value continues. Every abort path from here on deletes the lock file
                // first, so other users are not left blocked.
                int checker = listchecker.List_check(list_path);
                if (checker == 0){
                    File.Delete(rock_path);
                    MessageBox.Show("リストデータのファイルが確認できませんでした。更新処理を中断します。" + Environment.NewLine +
                        Environment.NewLine +
                        list_path,
                        "リストファイル確認エラー",
                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    Box11 = true;
                    this.Close();
                    return;
                  }else if (checker == 2){
                    File.Delete(rock_path);
                    MessageBox.Show("有効なリストデータではありません。データが破損している可能性があります。" + Environment.NewLine +
                        Environment.NewLine +
                        list_path,"リストファイル読込エラー",
                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    Box11 = true;
                    this.Close();
                    return;
                }
                //読み取り専用か否か
                if ((File.GetAttributes(list_path) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    File.Delete(rock_path);
                    MessageBox.Show("リストファイルが読み取り専用になっており更新できません。" + Environment.NewLine +
                        "処理を中断します。",
                        "リストファイル書き込みエラー",
                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    // Unlike the mismatch paths, the two read-only checks leave Box11 unset and
                    // the form open, so the attribute can be changed and the button pressed again.
                    return;
                }
                //名簿ファイルの読み取り専用か否か
                if ((File.GetAttributes(file_path) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                {
                    File.Delete(rock_path);
                    MessageBox.Show("名簿設定ファイルが読み取り専用になっており更新できません。" + Environment.NewLine +
                        "処理を中断します。",
                        "名簿設定ファイル書き込みエラー",
                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
                //エラー回収用
                StringBuilder s_writer = new StringBuilder("");
                //復号化処理　リストファイルの読み込み
                string d;
                // links keeps this default when the list holds no link section;
                // Makelink.Roadlinker then receives it as is.
                string links = "1,1,X,X";
                string data2 = "";
                using (FileStream rs = new FileStream(list_path, FileMode.Open,FileAccess.Read))
                {
                    // The whole file is read into one buffer, passed through Compressor.Decomp and
                    // read as UTF-8 before Mrock.decode. The write at the end applies
                    // Mrock.encode, UTF-8 and Compressor.Comp, the same steps in reverse order.
                    byte[] b = new byte[rs.Length];//バイナリファイルを読み取り
                    rs.Read(b, 0 ,b.Length);//配列へ格納
                    Compressor cx = new Compressor();
                    d = Encoding.UTF8.GetString(cx.Decomp(b));//圧縮を解除
                }
                Mrock mr = new Mrock();
                d = mr.decode(d);//デコード処理
                EcoDco ed = new EcoDco();
                // After decoding, sections are separated by '?': 0 is the list header, 1 the
                // SHA-256 of section 2, 2 the encrypted records, 3 the SHA-256 of section 4, and 4
                // the encrypted link data. The writer near the end builds the same five-part
                // layout.
                string[] a1 = d.Split(new[] { "?" }, StringSplitOptions.None);
                // A header different from Box10 means the list was rewritten after the caller
                // loaded it, so the update is refused and the caller is told through Box11.
                if (a1[0] != list_header)//リストが一致しない
                {
                    File.Delete(rock_path);
                    MessageBox.Show("リストが一致しません。" + Environment.NewLine + "名簿設定の更新により，リストが更新された可能性があります。" + Environment.NewLine +
                        "再度，名簿ファイルを開き直すとリストの更新が可能になる場合があります。",
                        "リスト確認エラー",
                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    Box11 = true;
                    this.Close();//フォームを閉じる
                    return;
                }
                d = a1[2];
                string ck = ed.sha256(d);
                bool sha256 = true;
                // Hashes are checked on the encrypted text, before decrypting. A missing section 3
                // or 4 raises inside the inner try and is swallowed, leaving links at its default.
                // A link section that is present but whose hash does not match marks the whole
                // list as altered.
                if (ck == a1[1]){
                    d = ed.Decrypt(d, mr.decode_key(lkey), mr.decode_key(liv));
                    try{
                        links = a1[4];
                        if (ed.sha256(links) == a1[3]){
                            links = ed.Decrypt(links, mr.decode_key(lkey), mr.decode_key(liv));
                        }else{
                            sha256 = false;
                            links = "1,1,X,X";
                        }
                    }catch { }
                }else{
                    sha256 = false;
                }
                if (!sha256){
                    File.Delete(rock_path);
                    MessageBox.Show("リストが一致しません。" + Environment.NewLine +
                    "リストが不正に変更された可能性があります。",
                    "ハッシュ値確認エラー",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    Box11 = true;
                    this.Close();
                    return;
                }
                // Records are separated by '!'. After splitting on ',', each current-year or
                // later-year record must have at least 66 fields, because indexes up to 65 are
                // read.
                string[] a2 = d.Split('!');//配列に格納
                StringBuilder sb_link = new StringBuilder("");
                // Each failure also appends one line of text to s_writer, which becomes the error
                // log when either count is above zero.
                int z1 = 0; //写真削除エラー件数（拡張画像もカウント）
                int z2 = 0; //写真更新エラー件数

                //リンケージのリセット
                Makelink makelink = new Makelink();
                // lv1 and lv2 are filled from the decrypted link data before the loop, so
                // Remakelinker can rebuild them once the dropped keys are known.
                makelink.Roadlinker(links, lv1, lv2, "no");

                //ループをここから回す(1レコードつつ回す)
                foreach (var x in a2)
                {
                    // del true keeps the record in the new list. moto marks a record whose photo
                    // files are deleted, and photo_set marks one whose photo is renamed to the new
                    // year.
                    bool del = true;//リストに残す
                    bool moto = false;
                    bool photo_set = false;
                    string pic_old = "";
                    string pic_new = "";
                    string pic_name = "";
                    string[] a3 = x.Split(',');
                    ListViewItem l1 = new ListViewItem();
                    // Field 3 is the grade code. home keeps the original code for the class and
                    // photo choices below, while s1 becomes the new code.
                    int home = int.Parse(a3[3]);
                    l1.Text = a3[0]; //キー部分
                    ex_pic_name = a3[0]; //画像名
                    l1.SubItems.Add(a3[1]);//メモ（空白可）
                    //年度チェック
                    int year_number = int.Parse(a3[2]);
                    // The three branches compare the record year with year1: the current year is
                    // advanced, later years are copied unchanged, and earlier years are dropped.
                    if (year_number == int.Parse(year1.Text))//年度が合うか
                    {
                        l1.SubItems.Add((year_number + 1).ToString());//年度変更
                        // Codes 0 to 4 and 7 to 8 move up by one. From code 5, radioButton1 gives
                        // 7, radioButton2 gives 6, and radioButton3 drops the record with its
                        // photos. From code 9, radioButton4 gives 10 and radioButton5 drops it.
                        // Records already at 6 or 10 are dropped. If none of the matching buttons
                        // is checked, s1 keeps its old value. By the labels Text_change assigns, 6
                        // and 10 are the two graduate groups and 7 starts the junior-high grades.
                        int s1 = int.Parse(a3[3]);//小１からスタート
                        if (s1 == 0) {s1 = 1;}
                        else if (s1 == 1) {s1 = 2;}
                        else if (s1 == 2) {s1 = 3;}
                        else if (s1 == 3) {s1 = 4;}
                        else if (s1 == 4) {s1 = 5;}
                        else if (s1 == 5)
                        {
                            if (radioButton1.Checked)
                            {s1 = 7;}
                            else if (radioButton2.Checked)
                            { s1 = 6; }
                            else if (radioButton3.Checked)
                            { del = false; moto = true;}
                        }
                        else if (s1 == 6) {del = false;}
                        else if (s1 == 7) {s1 = 8;}
                        else if (s1 == 8) {s1 = 9;}
                        else if (s1 == 9)
                        {
                            if (radioButton4.Checked)
                            {s1 = 10;}
                            else if (radioButton5.Checked)
                            { del = false; moto = true;}
                        }
                        else if (s1 == 10) {del = false;}
                        l1.SubItems.Add(s1.ToString()); //学年変更
                        // For a grade whose class checkbox is ticked, the class name and number in
                        // fields 4 and 5 are reset to 未設定 and 0 so classes can be assigned again,
                        // except that a field 4 reading 転出 is kept. class_ch01 to class_ch06 match
                        // codes 0 to 5 and class_ch07 to class_ch09 match codes 7 to 9. Codes 6,
                        // 10 and any other keep both fields.
                        if (home == 0){
                           if(class_ch01.Checked){
                              if (a3[4] != "転出"){
                               l1.SubItems.Add("未設定");
                               l1.SubItems.Add("0");
                              }else{
                                l1.SubItems.Add(a3[4]);
                                l1.SubItems.Add(a3[5]);
                              }
                            }else{
                               l1.SubItems.Add(a3[4]);
                               l1.SubItems.Add(a3[5]);
                             }
                        }else if (home == 1){
                            if (class_ch02.Checked){
                                if (a3[4] != "転出"){
                                 l1.SubItems.Add("未設定");
                                 l1.SubItems.Add("0");
                                }else{
                                  l1.SubItems.Add(a3[4]);
                                  l1.SubItems.Add(a3[5]);
                                }
                            }else{
                               l1.SubItems.Add(a3[4]);
                               l1.SubItems.Add(a3[5]);
                             }
                        }else if (home == 2){
                            if (class_ch03.Checked){                                
                                if (a3[4] != "転出"){
                                 l1.SubItems.Add("未設定");
                                 l1.SubItems.Add("0");
                                }else{
                                  l1.SubItems.Add(a3[4]);
                                  l1.SubItems.Add(a3[5]);
                                }
                            }else{
                               l1.SubItems.Add(a3[4]);
                               l1.SubItems.Add(a3[5]);
                             }
                        }else if (home == 3){
                            if (class_ch04.Checked){                                
                                if (a3[4] != "転出"){
                                 l1.SubItems.Add("未設定");
                                 l1.SubItems.Add("0");
                                }else{
                                  l1.SubItems.Add(a3[4]);
                                  l1.SubItems.Add(a3[5]);
                                }
                            }else{
                               l1.SubItems.Add(a3[4]);
                               l1.SubItems.Add(a3[5]);
                             }
                        }else if (home == 4){
                            if (class_ch05.Checked){
                                if (a3[4] != "転出"){
                                 l1.SubItems.Add("未設定");
                                 l1.SubItems.Add("0");
                                }else{
                                  l1.SubItems.Add(a3[4]);
                                  l1.SubItems.Add(a3[5]);
                                }
                            }else{
                               l1.SubItems.Add(a3[4]);
                               l1.SubItems.Add(a3[5]);
                             }
                        }else if (home == 5){
                             if (class_ch06.Checked){                                
                                if (a3[4] != "転出"){
                                 l1.SubItems.Add("未設定");
                                 l1.SubItems.Add("0");
                                }else{
                                  l1.SubItems.Add(a3[4]);
                                  l1.SubItems.Add(a3[5]);
                                }
                            }else{
                               l1.SubItems.Add(a3[4]);
                               l1.SubItems.Add(a3[5]);
                             }
                        }else if (home == 6){
                            l1.SubItems.Add(a3[4]);
                            l1.SubItems.Add(a3[5]);
                        }else if (home == 7){
                            if (class_ch07.Checked){                                
                                if (a3[4] != "転出"){
                                 l1.SubItems.Add("未設定");
                                 l1.SubItems.Add("0");
                                }else{
                                  l1.SubItems.Add(a3[4]);
                                  l1.SubItems.Add(a3[5]);
                                }
                            }else{
                               l1.SubItems.Add(a3[4]);
                               l1.SubItems.Add(a3[5]);
                             }
                        }else if (home == 8){
                            if (class_ch08.Checked){                                
                                if (a3[4] != "転出"){
                                 l1.SubItems.Add("未設定");
                                 l1.SubItems.Add("0");
                                }else{
                                  l1.SubItems.Add(a3[4]);
                                  l1.SubItems.Add(a3[5]);
                                }
                            }else{
                               l1.SubItems.Add(a3[4]);
                               l1.SubItems.Add(a3[5]);
                             }
                        }else if (home == 9){
                            if (class_ch09.Checked){                                
                                if (a3[4] != "転出"){
                                 l1.SubItems.Add("未設定");
                                 l1.SubItems.Add("0");
                                }else{
                                  l1.SubItems.Add(a3[4]);
                                  l1.SubItems.Add(a3[5]);
                                }
                            }else{
                               l1.SubItems.Add(a3[4]);
                               l1.SubItems.Add(a3[5]);
                             }
                        }else if (home == 10){
                            l1.SubItems.Add(a3[4]);
                            l1.SubItems.Add(a3[5]);
                        }else{
                            l1.SubItems.Add(a3[4]);
                            l1.SubItems.Add(a3[5]);
                        }
                        // With tensyutu ticked, a record whose field 4 reads 転出 is dropped and its
                        // photos deleted, whatever the grade step decided above.
                        if (tensyutu.Checked && a3[4] == "転出") {
                            del = false;
                            moto = true;
                        }
                        // Fields 6 to 17 pass through unchanged; the subitem order must stay the
                        // same as the field order, because the list is written back from the
                        // subitems.
                        l1.SubItems.Add(a3[6]);
                        l1.SubItems.Add(a3[7]);
                        l1.SubItems.Add(a3[8]);
                        l1.SubItems.Add(a3[9]);
                        l1.SubItems.Add(a3[10]);//誕生日
                        l1.SubItems.Add(a3[11]);//性別はそのまま
                        l1.SubItems.Add(a3[12]);
                        l1.SubItems.Add(a3[13]);
                        l1.SubItems.Add(a3[14]);
                        l1.SubItems.Add(a3[15]);
                        l1.SubItems.Add(a3[16]);
                        l1.SubItems.Add(a3[17]);
                        // pic_old starts as the stored photo file name from field 18 and is reused
                        // below for the renamed path.
                        pic_old = a3[18];
                        //個別の写真チェック
                        try
                        {
                            // Example: a name such as 00012345_2023.jpg splits into 00012345 and
                            // 2023.jpg, and the 2023 part must parse as a number. With year2 2024,
                            // pic_name becomes 00012345_2024.jpg. pic_old then holds the full new
                            // path and pic_new the path of the existing file, the order File.Move
                            // uses below. A name with no underscore, dot or numeric year part
                            // lands in the catch.
                            string[] a_p = pic_old.Split(new[] {'_'});
                            string[] a_ep = a_p[1].Split(new[] { '.' });
                            int p1 = int.Parse(a_ep[0]);
                            pic_name = a_p[0] + "_" + year2.Text + "." + a_ep[1];
                            pic_old = photo_path + @"\" + pic_name;
                            pic_new = photo_path + @"\" + a3[18];
                        }catch{
                            pic_name = "";
                            moto = true;
                        }
                        //個別の写真チェック
                        if (home == 0){
                            if (photo_ch01.Checked){
                                l1.SubItems.Add(pic_name);
                                photo_set = true;
                            }else{
                                l1.SubItems.Add("");
                                moto = true;
                            }
                        }else if (home == 1){
                            if (photo_ch02.Checked){
                                l1.SubItems.Add(pic_name);
                                photo_set = true;
                            }else{
                                l1.SubItems.Add("");
                                moto = true;
                            }
                        }else if (home == 2){
                            if (photo_ch03.Checked){
                                    l1.SubItems.Add(pic_name);
                                    photo_set = true;
                            }else{
                                    l1.SubItems.Add("");
                                    moto = true;
                            }
                        }else if (home == 3){
                            if (photo_ch04.Checked){
                                    l1.SubItems.Add(pic_name);
                                    photo_set = true;
                            }else{
                                    l1.SubItems.Add("");
                                    moto = true;
                            }
                        }else if (home == 4){
                            if (photo_ch05.Checked){                       
                                    l1.SubItems.Add(pic_name);
                                    photo_set = true;
                            }else{
                                    l1.SubItems.Add("");
                                    moto = true;
                            }
                        }else if (home == 5){
                            if (photo_ch06.Checked){
                                    l1.SubItems.Add(pic_name);
                                    photo_set = true;
                            }else{
                                    l1.SubItems.Add("");
                                    moto = true;
                            }
                        }else if (home == 6){
                            l1.SubItems.Add("");
                            moto = true;
                        }else if (home == 7){
                            if (photo_ch07.Checked){              
                                    l1.SubItems.Add(pic_name);
                                    photo_set = true;
                            }else{
                                    l1.SubItems.Add("");
                                    moto = true;
                            }
                        }else if (home == 8){
                            if (photo_ch08.Checked){
                                    l1.SubItems.Add(pic_name);
                                    photo_set = true;
                            }else{
                                    l1.SubItems.Add("");
                                    moto = true;
                            }
                        }else if (home == 9){
                            if (photo_ch09.Checked){
                                l1.SubItems.Add(pic_name);
                                photo_set = true;
                            }else{
                                l1.SubItems.Add("");
                                moto = true;
                            }
                        }else if (home == 10){
                            l1.SubItems.Add("");
                            moto = true;
                        }else{
                            l1.SubItems.Add(pic_name);
                            photo_set = true;
                        }
                        // Fields 19 to 65 are copied unchanged. The count of fields must stay the
                        // same as in the later-year branch, or records would no longer line up
                        // when read back.
                        l1.SubItems.Add(a3[19]);//転出情報
                        l1.SubItems.Add(a3[20]);//慢性他疾患
                        l1.SubItems.Add(a3[21]);//A1宗教
                        l1.SubItems.Add(a3[22]);
                        l1.SubItems.Add(a3[23]);
                        l1.SubItems.Add(a3[24]);
                        l1.SubItems.Add(a3[25]);
                        l1.SubItems.Add(a3[26]);
                        l1.SubItems.Add(a3[27]);
                        l1.SubItems.Add(a3[28]);//A2持病
                        l1.SubItems.Add(a3[29]);//A3食物アレルギー
                        l1.SubItems.Add(a3[30]);
                        l1.SubItems.Add(a3[31]);
                        l1.SubItems.Add(a3[32]);
                        l1.SubItems.Add(a3[33]);
                        l1.SubItems.Add(a3[34]);
                        l1.SubItems.Add(a3[35]);
                        l1.SubItems.Add(a3[36]);
                        l1.SubItems.Add(a3[37]);
                        l1.SubItems.Add(a3[38]);//A4アトピー
                        l1.SubItems.Add(a3[39]);//A5特殊な理由
                        l1.SubItems.Add(a3[40]);//B1
                        l1.SubItems.Add(a3[41]);
                        l1.SubItems.Add(a3[42]);
                        l1.SubItems.Add(a3[43]);
                        l1.SubItems.Add(a3[44]);
                        l1.SubItems.Add(a3[45]);
                        l1.SubItems.Add(a3[46]);
                        l1.SubItems.Add(a3[47]);
                        l1.SubItems.Add(a3[48]);//B2賛成年数
                        l1.SubItems.Add(a3[49]);
                        l1.SubItems.Add(a3[50]);
                        l1.SubItems.Add(a3[51]);
                        l1.SubItems.Add(a3[52]);
                        l1.SubItems.Add(a3[53]);
                        l1.SubItems.Add(a3[54]);
                        l1.SubItems.Add(a3[55]);
                        l1.SubItems.Add(a3[56]);//B3反対年数
                        l1.SubItems.Add(a3[57]);//B4その他
                        l1.SubItems.Add(a3[58]);//B5配慮
                        l1.SubItems.Add(a3[59]);//従来の印
                        l1.SubItems.Add(a3[60]);
                        l1.SubItems.Add(a3[61]);
                        l1.SubItems.Add(a3[62]);
                        l1.SubItems.Add(a3[63]);
                        l1.SubItems.Add(a3[64]);
                        l1.SubItems.Add(a3[65]);
                    }else if (year_number > int.Parse(year1.Text))//すでに更新後
                    {
                        // Records already moved to a later year keep fields 2 to 65 as they are.
                        // Their photos and extended images are untouched because moto and
                        // photo_set stay false.
                        l1.SubItems.Add(a3[2]);
                        l1.SubItems.Add(a3[3]);
                        l1.SubItems.Add(a3[4]);
                        l1.SubItems.Add(a3[5]);
                        l1.SubItems.Add(a3[6]);
                        l1.SubItems.Add(a3[7]);
                        l1.SubItems.Add(a3[8]);
                        l1.SubItems.Add(a3[9]);
                        l1.SubItems.Add(a3[10]);
                        l1.SubItems.Add(a3[11]);
                        l1.SubItems.Add(a3[12]);
                        l1.SubItems.Add(a3[13]);
                        l1.SubItems.Add(a3[14]);
                        l1.SubItems.Add(a3[15]);
                        l1.SubItems.Add(a3[16]);
                        l1.SubItems.Add(a3[17]);
                        l1.SubItems.Add(a3[18]);
                        l1.SubItems.Add(a3[19]);
                        l1.SubItems.Add(a3[20]);
                        l1.SubItems.Add(a3[21]);
                        l1.SubItems.Add(a3[22]);
                        l1.SubItems.Add(a3[23]);
                        l1.SubItems.Add(a3[24]);
                        l1.SubItems.Add(a3[25]);
                        l1.SubItems.Add(a3[26]);
                        l1.SubItems.Add(a3[27]);
                        l1.SubItems.Add(a3[28]);
                        l1.SubItems.Add(a3[29]);
                        l1.SubItems.Add(a3[30]);
                        l1.SubItems.Add(a3[31]);
                        l1.SubItems.Add(a3[32]);
                        l1.SubItems.Add(a3[33]);
                        l1.SubItems.Add(a3[34]);
                        l1.SubItems.Add(a3[35]);
                        l1.SubItems.Add(a3[36]);
                        l1.SubItems.Add(a3[37]);
                        l1.SubItems.Add(a3[38]);
                        l1.SubItems.Add(a3[39]);
                        l1.SubItems.Add(a3[40]);
                        l1.SubItems.Add(a3[41]);
                        l1.SubItems.Add(a3[42]);
                        l1.SubItems.Add(a3[43]);
                        l1.SubItems.Add(a3[44]);
                        l1.SubItems.Add(a3[45]);
                        l1.SubItems.Add(a3[46]);
                        l1.SubItems.Add(a3[47]);
                        l1.SubItems.Add(a3[48]);
                        l1.SubItems.Add(a3[49]);
                        l1.SubItems.Add(a3[50]);
                        l1.SubItems.Add(a3[51]);
                        l1.SubItems.Add(a3[52]);
                        l1.SubItems.Add(a3[53]);
                        l1.SubItems.Add(a3[54]);
                        l1.SubItems.Add(a3[55]);
                        l1.SubItems.Add(a3[56]);
                        l1.SubItems.Add(a3[57]);
                        l1.SubItems.Add(a3[58]);
                        l1.SubItems.Add(a3[59]);
                        l1.SubItems.Add(a3[60]);
                        l1.SubItems.Add(a3[61]);
                        l1.SubItems.Add(a3[62]);
                        l1.SubItems.Add(a3[63]);
                        l1.SubItems.Add(a3[64]);
                        l1.SubItems.Add(a3[65]);
                    }else if (year_number < int.Parse(year1.Text))//過年度、リストに掲載しない
                    {
                        // Records from earlier years are left out of the new list and their keys
                        // go to the link rebuild.
                        moto = true;
                        del = false;
                    }
                    if (moto)
                    {
                        // pic_new is set only when the photo name parsed, so otherwise it is
                        // empty, File.Exists returns false and no delete is tried.
                        if (File.Exists(pic_new)){
                            try
                            {
                                File.Delete(pic_new);
                            }
                            catch
                            {
                                z1++;
                                s_writer.Append("写真削除エラー:" + a3[18]);
                                s_writer.Append(Environment.NewLine);
                            }
                        }
                        //拡張画像の削除
                        while (ex_pic_name.Length <= 11)
                        {
                            ex_pic_name = ex_pic_name.Insert(0, "0");
                        }
                        // Extended images sit under photo_path\ex_pics\NNN\ and are named after
                        // the zero-padded key with extension NNN, for NNN from 001 to 050. Key 123
                        // is padded to 000000000123, so slot 7 is ex_pics\007\000000000123.007. A
                        // read-only attribute is cleared first so Delete is not refused for that
                        // reason.
                        for(int i = 1; i <= 50; i++)
                        {
                            if (File.Exists(photo_path + @"\ex_pics\" + i.ToString("000") + @"\" + ex_pic_name + "." + i.ToString("000")))
                            {
                                try
                                {
                                    System.IO.FileInfo deleteFile = new FileInfo(photo_path + @"\ex_pics\" + i.ToString("000") + @"\" + ex_pic_name + "." + i.ToString("000"));
                                    if ((deleteFile.Attributes & System.IO.FileAttributes.ReadOnly) == System.IO.FileAttributes.ReadOnly)
                                    {
                                        deleteFile.Attributes = System.IO.FileAttributes.Normal;
                                    }
                                    deleteFile.Delete();
                                }
                                catch
                                {
                                    z1++;
                                    s_writer.Append("拡張画像削除エラー:" + ex_pic_name + "." + i.ToString("000"));
                                    s_writer.Append(Environment.NewLine);
                                }
                            }
                        }
                    }
                    // The rename runs after any delete, so when a record has both moto and
                    // photo_set and its photo was just removed, File.Exists is false and the move
                    // is skipped.
                    if(photo_set && File.Exists(pic_new))
                    {
                        try
                        {
                            File.Move(pic_new, pic_old);
                        }
                        catch
                        {
                            z2++;
                            s_writer.Append("写真更新エラー:" + a3[18]);
                            s_writer.Append(Environment.NewLine);
                        }
                    }

                    //リストに残すか否か
                    if (del)
                    {
                        listView_list.Items.Add(l1);//リストに書く
                    }
                    else
                    {
                        // Only keys of records that leave the list are collected; kept records
                        // contribute nothing to this string.
                        sb_link.Append(a3[0] + ",");//リンケージに残すデータのみ抽出
                    }
                }//ここまでループ
                //リンケージ再構築
                sb_link = sb_link.Append("!");//分割作業をわかりやすくする為
                // Example: dropped keys A and B give A,B,! and the Replace leaves A,B. This key
                // list goes to Remakelinker with mode 3, and the returned string replaces links.
                links = sb_link.ToString();
                links = links.Replace(",!", "");
                links = makelink.Remakelinker(lv1, lv2, links, 3);
                //データ格納テキストの準備
                string data = "";
                //データ格納テキストに入れるデータの作成
                StringBuilder d1 = new StringBuilder("");
                // Every subitem is followed by a comma and every record by '!'. A '?' is then
                // appended so the final '!?' can be removed in one Replace. Records a,b and c
                // become a,b,!c, this way, each keeping the trailing comma that the reader splits
                // past.
                foreach (ListViewItem item in this.listView_list.Items)
                {
                    foreach (ListViewItem.ListViewSubItem subItem in item.SubItems)
                    {
                        d1 = d1.Append(subItem.Text + ",");
                    }
                    d1 = d1.Append("!");
                }
                d1.Append("?");
                data = d1.ToString();
                data = data.Replace("!?", "");
                //暗号化
                data = ed.Encrypt(data, mr.decode_key(lkey), mr.decode_key(liv));
                string links_sum = ed.Encrypt(links, mr.decode_key(lkey), mr.decode_key(liv));
                EcoDco ed2 = new EcoDco();
                string sum1 = ed2.sha256(data);
                string sum2 = ed2.sha256(links_sum);
                StringBuilder sb = new StringBuilder("");
                var g1 = Guid.NewGuid();
                // The header must be generated before Makesavedata runs, since Makesavedata copies
                // it into every settings block; generating it later would write the old header
                // into the settings.
                make_header = g1.ToString("N").Substring(0, 8);
                data2 = sb.Append(make_header).Append("?").
                        Append(sum1).Append("?").
                        Append(data).Append("?").
                        Append(sum2).Append("?").
                        Append(links_sum).ToString();
                Mrock mx = new Mrock();
                // The five-part string is passed through Mrock.encode here; compression happens
                // only when the bytes are written.
                data2 = mx.encode(data2);

                //データの生成
                string setdata_max = Makesavedata(2);
                string setdata_typical = Makesavedata(1);
                string setdata_gakkyu = Makesavedata(10);
                string setdata_suport = Makesavedata(20);
                string pas1, pas2, pas3;
                // At level 3 the three keys are rebuilt from the decoded level-3 password and from
                // settings fields 31 and 32. At level 0 all three come from an empty password.
                if (level == 3){
                    pas1 = PASSWORD(mr.decode_key(pass_word), 3);
                    pas2 = PASSWORD(setdata[31], 2);
                    pas3 = PASSWORD(setdata[32], 1);
                }else{
                    pas1 = PASSWORD("", 3);
                    pas2 = PASSWORD("", 2);
                    pas3 = PASSWORD("", 1);
                }
                // pas4 is always padded from an empty password, so files without passwords, and
                // the empty-password slots of password files, share one key.
                string pas4 = PASSWORD(@"", 0);//最低
                byte[] salt = Encoding.UTF8.GetBytes(@"夏は夜。月の頃はさらなり。");
                // Each password becomes a 24-byte key through PBKDF2 with 1000 iterations and the
                // same salt Roadsetteing uses, then 48 hex characters through Henkan_tostring.
                // These steps must stay identical to Roadsetteing's, or the written file cannot be
                // decrypted again.
                Rfc2898DeriveBytes rfc2898 = new Rfc2898DeriveBytes(pas1, salt);
                rfc2898.IterationCount = 1000;
                byte[] k1 = rfc2898.GetBytes(24);
                rfc2898.Dispose();
                Rfc2898DeriveBytes rfc2899 = new Rfc2898DeriveBytes(pas2, salt);
                rfc2899.IterationCount = 1000;
                byte[] k2 = rfc2899.GetBytes(24);
                rfc2899.Dispose();
                Rfc2898DeriveBytes rfc2897 = new Rfc2898DeriveBytes(pas3, salt);
                rfc2897.IterationCount = 1000;
                byte[] k3 = rfc2897.GetBytes(24);
                rfc2897.Dispose();
                Rfc2898DeriveBytes rfc2896 = new Rfc2898DeriveBytes(pas4, salt);
                rfc2896.IterationCount = 1000;
                byte[] k4 = rfc2896.GetBytes(24);
                rfc2896.Dispose();
                string key1 = Henkan_tostring(k1);
                string key2 = Henkan_tostring(k2);
                string key3 = Henkan_tostring(k3);
                string key4 = Henkan_tostring(k4);

                // s1 is the full settings under the level-3 key, and s2 and s3 are the typical
                // settings under the level-2 and level-1 keys. s4 is the typical settings under
                // the empty-password key, and s5 and s6 are the Makesavedata level 10 and 20
                // variants under that same key.
                string data_s1 = ed.Encrypt(setdata_max, key1, r_iv);
                string data_s2 = ed.Encrypt(setdata_typical, key2, r_iv);
                string data_s3 = ed.Encrypt(setdata_typical, key3, r_iv);
                string data_s4 = ed.Encrypt(setdata_typical, key4, r_iv);
                string data_s5 = ed.Encrypt(setdata_gakkyu, key4, r_iv);
                string data_s6 = ed.Encrypt(setdata_suport, key4, r_iv);

                //書き込み
                bool w_list = false;
                // Any write to the settings file since load makes the stamps differ, and the
                // update is then refused in the else branch below without writing anything.
                try
                {
                    stamp2 = File.GetLastWriteTime(file_path);
                    if (stamp1 == stamp2)
                    {
                        w_list = true;
                    }
                }
                catch
                {
                    stamp2 = DateTime.Now.Date;
                }
                // Read before anything is written, so the list-write cancel path further down can
                // put the settings file back exactly.
                string old_setting = File.ReadAllText(file_path);//更新前の名簿設定（リストが書けずに中断した場合に戻す）
                string backupfile = "";
                // Example: roster.meibo becomes roster.mib_backup.
                backupfile = file_path + "?????";
                backupfile = backupfile.Replace(".meibo?????",".mib_backup");
                if (w_list)
                {
                    // The copy lets the cancel path below restore the list, which is not written
                    // until after the settings file.
                    File.Copy(list_path, list_path + ".tmp", true);//リストのテンポラリファイルを作成
                    // Each pass rebuilds and rewrites the settings file from scratch. Retry
                    // repeats the pass, while Cancel restores the list from the copy, releases the
                    // lock and returns.
                    while (true)
                    {
                        try
                        {
                            // Inside this block the name sw refers to the StreamWriter, which
                            // hides the bool field of the same name.
                            using (StreamWriter sw = new StreamWriter(file_path))
                            {
                                // With setdata[29] True, the file carries the PASS header and the
                                // full settings in slot 1. Slots 2 and 3 hold the typical settings
                                // under the level-2 or level-1 key when that password is set.
                                // Otherwise they hold the fixed-level variants under the
                                // empty-password key.
                                if (bool.Parse(setdata[29]) == true)//パスワード付きの場合、空白値でないパスワードで更新する
                                {
                                    StringBuilder sb_sum = new StringBuilder();
                                    sb_sum.Append("StudentsCommunicationManagementbook_settingfile:PASS");
                                    sb_sum.Append(Environment.NewLine);
                                    sb_sum.Append(r_iv);
                                    sb_sum.Append(Environment.NewLine);
                                    sb_sum.Append(data_s1);//最大
                                    sb_sum.Append(Environment.NewLine);
                                    if (setdata[31] == "")//パスワードが空白ならば固有パスワードで書き出し
                                    {sb_sum.Append(data_s5);}
                                    else
                                    {sb_sum.Append(data_s2);}
                                    sb_sum.Append(Environment.NewLine);
                                    if (setdata[32] == "")
                                    {sb_sum.Append(data_s6);}//パスワードが空白ならば固有パスワードで書き出し
                                    else
                                    {sb_sum.Append(data_s3);}
                                    string checksum = ed.sha256(sb_sum.ToString());
                                    sb_sum.Clear();
                                    sb_sum.Append(checksum);
                                    sb_sum.Append(Environment.NewLine);
                                    sb_sum.Append("StudentsCommunicationManagementbook_settingfile:PASS");
                                    sb_sum.Append(Environment.NewLine);
                                    sb_sum.Append(r_iv);
                                    sb_sum.Append(Environment.NewLine);
                                    sb_sum.Append(data_s1);//最大
                                    sb_sum.Append(Environment.NewLine);
                                    if (setdata[31] == "")//パスワードが空白ならば固有パスワードで書き出し
                                    {sb_sum.Append(data_s5);}
                                    else
                                    {sb_sum.Append(data_s2);}
                                    sb_sum.Append(Environment.NewLine);
                                    if (setdata[32] == "")
                                    {sb_sum.Append(data_s6);}//パスワードが空白ならば固有パスワードで書き出し
                                    else
                                    {sb_sum.Append(data_s3);}                                 
                                    string writedata = mr.encode(sb_sum.ToString());
                                    sw.Write(writedata);
                                }
                                else
                                {
                                    // Without passwords, all three slots are encrypted with the
                                    // empty-password key: the typical settings, then the level 10
                                    // and level 20 variants.
                                    StringBuilder sb_sum = new StringBuilder();
                                    sb_sum.Append("StudentsCommunicationManagementbook_settingfile");
                                    sb_sum.Append(Environment.NewLine);
                                    sb_sum.Append(r_iv);
                                    sb_sum.Append(Environment.NewLine);
                                    sb_sum.Append(data_s4);//全体の鍵
                                    sb_sum.Append(Environment.NewLine);
                                    sb_sum.Append(data_s5);//生徒、校務、他の鍵
                                    sb_sum.Append(Environment.NewLine);
                                    sb_sum.Append(data_s6);//支援員の鍵
                                    string checksum = ed.sha256(sb_sum.ToString());
                                    sb_sum.Clear();
                                    sb_sum.Append(checksum);
                                    sb_sum.Append(Environment.NewLine);
                                    sb_sum.Append("StudentsCommunicationManagementbook_settingfile");
                                    sb_sum.Append(Environment.NewLine);
                                    sb_sum.Append(r_iv);
                                    sb_sum.Append(Environment.NewLine);
                                    sb_sum.Append(data_s4);//全体の鍵
                                    sb_sum.Append(Environment.NewLine);
                                    sb_sum.Append(data_s5);//生徒、校務、他の鍵
                                    sb_sum.Append(Environment.NewLine);
                                    sb_sum.Append(data_s6);//支援員の鍵
                                    string writedata = mr.encode(sb_sum.ToString());
                                    sw.Write(writedata);
                                }
                                sw.Close();
                                sw.Dispose();
                            }
                            // Only after the settings file is written are the backup copied, the
                            // list copy removed and the new year handed to the caller through
                            // Box12.
                            File.Copy(file_path, backupfile, true);//バックアップの作成
                            File.Delete(list_path + ".tmp");//テンポラリファイルを削除
                            Box12 = year2.Text;//親フォームへ年度情報を送る
                        }
                        catch
                        {
                            DialogResult result1 = MessageBox.Show("処理に失敗しました。",
                                "メッセージ",
                                MessageBoxButtons.RetryCancel, MessageBoxIcon.Warning);
                            // Cancel puts the list back from the copy; the settings file may
                            // already hold the new content at this point.
                            if (result1 == DialogResult.Cancel)
                            {
                                //エラー確認処理(リストのバックアップから戻す)
                                File.Copy(list_path + ".tmp", list_path,true);
                                File.Delete(list_path + ".tmp");
                                File.Delete(rock_path);//ロックファイルを削除
                                return;
                            }
                            continue;
                        }
                        break;
                    }
                }
                else
                {
                    // The settings file changed since load, so nothing is written and the caller
                    // is told through Box11.
                    File.Delete(rock_path);//ロックファイルを削除
                    MessageBox.Show(@"名簿設定ファイルが既に変更されています。" + Environment.NewLine +
                    "設定中に，他のユーザーが設定変更を行った可能性があります。" + Environment.NewLine +
                    "名簿ファイルを開き直してください。",
                    "名簿ファイル照合エラー",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    Box11 = true;
                    this.Close();//フォームを閉じる
                    return;
                }

                // sw_file ensures the backup rotation runs once, even when a retry repeats the
                // list write.
                bool sw_file = true;
                while (true)
                {
                    bool br2 = false;
                    // Up to eleven attempts, with i from 0 to 10, are made 100 ms apart.
                    // Exceptions are swallowed so a file that is busy for a moment is tried again.
                    for (int i = 0; i <= 10; i++)
                    {
                        try
                        {
                            if (sw_file)
                            {
                                // Backups rotate from oldest to newest, .back4 to .back5 first and
                                // the list itself to .back1 last, so each file is copied on before
                                // it is overwritten.
                                if (Listfileckeck(list_path + ".back4")) { File.Copy(list_path + ".back4", list_path + ".back5", true); }
                                if (Listfileckeck(list_path + ".back3")) { File.Copy(list_path + ".back3", list_path + ".back4", true); }
                                if (Listfileckeck(list_path + ".back2")) { File.Copy(list_path + ".back2", list_path + ".back3", true); }
                                if (Listfileckeck(list_path + ".back1")) { File.Copy(list_path + ".back1", list_path + ".back2", true); }
                                if (Listfileckeck(list_path)) { File.Copy(list_path, list_path + ".back1", true); }
                                sw_file = false;
                            }
                            // FileMode.Create truncates any existing list; inside this block sw
                            // names the FileStream.
                            using (FileStream sw = new FileStream(list_path, FileMode.Create,FileAccess.Write))
                            {
                                byte[] b = System.Text.Encoding.UTF8.GetBytes(data2);
                                Compressor cx = new Compressor();
                                b = cx.Comp(b);
                                sw.Write(b, 0, b.Length);
                                sw.Close();
                                sw.Dispose();
                            }
                            File.Delete(rock_path);
                            // Box10 takes the new header only once the list is on disk, so the
                            // caller never holds a header that does not match the file.
                            Box10 = make_header;
                            br2 = true;
                            if (z1 == 0 && z2 == 0)
                            {
                                MessageBox.Show("更新を完了しました。",
                                "SchoolContact",
                                MessageBoxButtons.OK);
                                this.Close();
                            }
                            else
                            {
                                //エラーのあったファイルの操作
                                string filename = System.IO.Path.GetFileNameWithoutExtension(file_path);
                                // Example: roster.meibo gives rostererrorlog.text in the same
                                // folder, overwritten on each run that has photo errors.
                                string errorpath = System.IO.Path.GetDirectoryName(file_path) + @"\" + filename + "errorlog.text";
                                bool ew = false;
                                try
                                {
                                    using (StreamWriter sw_log = new StreamWriter(errorpath))
                                    {
                                        sw_log.Write(s_writer.ToString());
                                        ew = true;
                                    }
                                }catch { }
                                if (ew)
                                {
                                    this.Cursor = Cursors.Default;
                                    MessageBox.Show("リストの更新は完了しましたが、写真データの処理で不具合が発生しました。" + Environment.NewLine +
                                "エラーログを出力したので、手動で削除及び名前の変更をしてください。" + Environment.NewLine + Environment.NewLine +
                                "写真削除エラー：" + z1.ToString() + "件" + Environment.NewLine +
                                "写真更新エラー：" + z2.ToString() + "件",
                                "更新エラー通知",
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    this.Close();
                                }
                                else
                                {
                                    this.Cursor = Cursors.Default;
                                    MessageBox.Show("リストの更新は完了しましたが、写真データの処理で不具合が発生しました。" + Environment.NewLine + Environment.NewLine +
                                "写真削除エラー：" + z1.ToString() + "件" + Environment.NewLine +
                                "写真更新エラー：" + z2.ToString() + "件",
                                "更新エラー通知",
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    this.Close();
                                }
                            }
                            break;
                        }
                        catch
                        { }
                        Thread.Sleep(100);//0.１秒待つ
                    }
                    // br2 stays false only if all eleven attempts failed.
                    if (!br2)
                    {
                        DialogResult result2 = MessageBox.Show("処理に失敗しました。",
                                "SchoolContact",
                                MessageBoxButtons.RetryCancel, MessageBoxIcon.Hand);
                        if (result2 == DialogResult.Cancel)
                        {
                            // Cancel returns the settings file and its backup to their state
                            // before the update and clears Box12. The list is unchanged unless the
                            // rotation or write partly ran.
                            File.WriteAllText(file_path, old_setting);//名簿設定ファイルとバックアップを更新前に戻す
                            File.Copy(file_path, backupfile, true);
                            Box12 = null;
                            File.Delete(rock_path);
                            this.Close();
                            return;
                        }
                        continue;
                    }
                    break;
                }
                // This return keeps the lock-failure message below for the case where rock stayed
                // false.
                return;
            }//pass1_ここまで
            //ロック処理に失敗
            MessageBox.Show("編集のロックが30秒以内に行われています。" + Environment.NewLine +
                "現在，他のユーザーがリストの更新を行っている可能性があります。" + Environment.NewLine +
                "一端処理を中断します。時間をおいて再度実行してください。",
                "エラーメッセージ",
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }


        //■メソッド
        //名簿ファイルから設定データを取得・復号化
        private string Roadsetteing(string key,int lv)
        {
            EcoDco ed = new EcoDco();
            string data = "";
            bool br = false;
            int count = 0;
            // With a fixed seed, the retry delays follow the same sequence on every call;
            // Next(250, 350) gives 250 to 349 ms.
            Random rand = new Random(1000);
            // Up to ten read attempts are made; each failure counts once and waits before the next
            // try.
            while (count < 10)
            {
                try
                {
                    using (StreamReader sr = new StreamReader(file_path))
                    {
                        data = sr.ReadToEnd();
                        // This stamp is what Savelist_check compares just before writing, to
                        // detect a change made by someone else meanwhile.
                        stamp1 = File.GetLastWriteTime(file_path);
                        sr.Dispose();
                    }
                    br = true;
                }
                catch
                {
                    count++;
                    Thread.Sleep(rand.Next(250, 350));
                    br = false;
                    continue;
                }
                break;
            }
            // After ten failed reads, the form is closed and the empty string tells Form7_Load to
            // stop.
            if (!br)
            {
                MessageBox.Show("名簿設定ファイルを読み込めませんでした。" + Environment.NewLine +
                    "処理を中断します。",
                    "名簿設定ファイル読込エラー",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                this.Close();
                return "";
            }

            bool br2 = false;

            // Cleared first, so a failed parse leaves no values from an earlier call.
            header1 = "";
            string head2 = "";
            r_iv = "";
            string key1 = "";
            string key2 = "";
            string key3 = "";
            try
            {
                Mrock mr = new Mrock();
                // After Mrock.decode, the file is six lines: 0 the checksum, 1 the header text, 2
                // r_iv, and 3 to 5 the three encrypted settings blocks. A file with fewer lines
                // throws and lands in the catch.
                string[] plane = mr.decode(data).Split(new string[] { Environment.NewLine }, StringSplitOptions.None);
                header1 = plane[0];
                head2 = plane[1];
                r_iv = plane[2];
                key1 = plane[3];
                key2 = plane[4];
                key3 = plane[5];
                StringBuilder sb_sum = new StringBuilder();
                sb_sum.Append(head2);
                sb_sum.Append(Environment.NewLine);
                sb_sum.Append(r_iv);
                sb_sum.Append(Environment.NewLine);
                sb_sum.Append(key1);
                sb_sum.Append(Environment.NewLine);
                sb_sum.Append(key2);
                sb_sum.Append(Environment.NewLine);
                sb_sum.Append(key3);
                string ckeck_key = ed.sha256(sb_sum.ToString());
                if (header1 != ckeck_key)
                {
                    MessageBox.Show("有効な名簿基本設定ファイルではありません。" + Environment.NewLine +
                    "ファイルが破損している可能性があります。",
                    "読み込みエラー",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    this.Close();
                    return "";
                }
                // Either header is accepted; the PASS form marks a file written with passwords.
                if (head2 != "StudentsCommunicationManagementbook_settingfile:PASS" && head2 != "StudentsCommunicationManagementbook_settingfile")
                {
                    MessageBox.Show("有効な名簿基本設定ファイルではありません。" + Environment.NewLine +
                    "ファイルが破損している可能性があります。",
                    "読み込みエラー",
                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    this.Close();
                    return "";
                }
                br2 = true;
            }
            catch
            {
                MessageBox.Show("有効な名簿基本設定ファイルではありません。" + Environment.NewLine +
                "ファイルが破損している可能性があります。",
                "読み込みエラー",
                MessageBoxButtons.OK, MessageBoxIcon.Hand);
                this.Close();
            }

            //読み込んだデータを復号化
            string setdata = "";
            if (br2)
            {
                Mrock mr1 = new Mrock();
                string pass1 = "";
                // An empty key skips decode_key, and PASSWORD then pads it using the level's table
                // alone.
                if (key != "")
                {
                    pass1 = mr1.decode_key(key);
                }
                //親フォームなどから鍵が送られない場合は空白。
                pass1 = PASSWORD(pass1, lv);
                byte[] salt = Encoding.UTF8.GetBytes(@"夏は夜。月の頃はさらなり。");
                // Derivation must match Savelist_check: same salt, 1000 iterations, 24 bytes,
                // uppercase hex.
                Rfc2898DeriveBytes rfc2898 = new Rfc2898DeriveBytes(pass1, salt);
                rfc2898.IterationCount = 1000;
                byte[] k1 = rfc2898.GetBytes(24);
                rfc2898.Dispose();
                pass1 = Henkan_tostring(k1);
                // Slots are tried in order 1, 2, 3, and the first that decrypts without an
                // exception is used. If all three throw, a message is shown, Close is called and
                // an empty string goes back to Form7_Load.
                try
                {
                    setdata = ed.Decrypt(key1, pass1, r_iv);
                }
                catch
                {
                    try
                    {
                        setdata = ed.Decrypt(key2, pass1, r_iv);
                    }
                    catch
                    {
                        try
                        {
                            setdata = ed.Decrypt(key3, pass1, r_iv);
                        }
                        catch
                        {
                            MessageBox.Show("設定ファイルが読み込めませんでした。" + Environment.NewLine +
                            "ファイルが破損しているか，パスワードが設定・変更された可能性があります。",
                            "読み込みエラー",
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            this.Close();
                        }
                    }
                }
            }
            return setdata;
        }

        //クローズボタンクリック
        private void Button1_Click(object sender, EventArgs e)
        {
            if (sw)
            {
                this.Close();
            }
        }

        //年度更新ボタンクリック
        private void Button3_Click(object sender, EventArgs e)
        {
            if (sw)
            {
                // Cleared during the run so neither button reacts to a second click; it is set
                // again whether the user answered Yes or No.
                sw = false;
                DialogResult result = MessageBox.Show("年度更新を実行します。" + Environment.NewLine +
                    "更新後のデータは元に戻せません。" + Environment.NewLine +
                    "よろしいですか？",
                    "実行確認",
                    MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                if (result == DialogResult.Yes) { this.Cursor = Cursors.WaitCursor; Savelist_check(); this.Cursor = Cursors.Default; };
                sw = true;
            }
        }

        //パスワードを24文字まで補完
        internal static string PASSWORD(string planepass, int level)
        {
            // Pads planepass to at least 24 characters by appending the level's table entries in
            // order from the first one. An input of 24 or more characters comes back unchanged.
            // With abc at level 3, 21 entries of b1 are added. The padded text is what PBKDF2
            // receives in both Roadsetteing and Savelist_check.
            string a1 = planepass;
            int a2 = a1.Length;
            int a3 = 0;
            string[] b1 = { "c", "9","b", "3", "E", "8",
                            "F", "5","g", "7", "h", "p",
                            "l", "k", "D", "J", "4",
                            "A", "2", "I", "6", "M",
                            "N", "o", "1"};
            string[] b2 = { "1","8", "A", "b", "3", "c",
                            "9", "D", "4", "E", "3","F",
                            "g", "h", "i", "J", "7", "k",
                            "l", "M", "5", "N", "o","6","P"};
            string[] b3 =  { "a", "1","d", "C", "8", "E",
                             "2", "g", "f", "3", "L", "M",
                             "o", "7", "N", "b", "5","9",
                             "P", "4", "H", "i", "J","k","6"};
            string[] b4 =  { "A","1","8","B","l","H","3","O",
                             "C","5","j","9","n","D",
                             "7","2","I","m","E",
                             "6","F","k","G","4","P"};
            while (a2 < 24)
            {
                if(level == 3) a1 = a1 + b1[a3];
                if(level == 2) a1 = a1 + b2[a3];
                if(level == 1) a1 = a1 + b3[a3];
                if(level == 0) a1 = a1 + b4[a3];
                a3 = a3 + 1;
                a2 = a1.Length;
            }
            return a1;
        }

        //設定データから分割して配列化
        private string[] Splitdata(string data)
        {
            // Empty fields are kept, so every setting stays at its position; the indexes used by
            // Form7_Load and Makesavedata depend on this.
            string[] data1 = data.Split(new[] {','});
            return data1;
        }

        //Byte配列から１６進数文字列へ変換
        private string Henkan_tostring(byte[] bs)
        {
            // BitConverter gives pairs such as 0A-FF; removing the dashes leaves 0AFF, two
            // uppercase hex characters per byte, so 24 bytes become 48 characters.
            string value = BitConverter.ToString(bs).Replace("-", string.Empty);
            return value;
        }

        private bool Listfileckeck(string path)
        {
            bool x;
            return x = File.Exists(path);
        }

        //年度更新後のデータを作る
        private string Makesavedata(int level)
        {
            // Rebuilds the 56-field settings line from setdata, with field 3 replaced by year2 and
            // field 38 by make_header. setdata must hold at least 56 fields or an index here
            // throws.
            string p1 = this.setdata[0];
            string p2 = this.setdata[1];
            string p3 = this.setdata[2];
            string p4 = this.year2.Text;
            string p5 = this.setdata[4];
            string p6 = this.setdata[5];
            string p7 = this.setdata[6];
            string p8 = this.setdata[7];
            string p9 = this.setdata[8];
            string p10 = this.setdata[9];
            string p11 = this.setdata[10];
            string p12 = this.setdata[11];
            string p13 = this.setdata[12];
            string p14 = this.setdata[13];
            string p15 = this.setdata[14];
            string p16 = this.setdata[15];
            string p17 = this.setdata[16];
            string p18 = this.setdata[17];
            string p19 = this.setdata[18];
            string p20 = this.setdata[19];
            string p21 = this.setdata[20];
            string p22 = this.setdata[21];
            string p23 = this.setdata[22];
            string p24 = this.setdata[23];
            string p25 = this.setdata[24];
            string p26 = this.setdata[25];
            string p27 = this.setdata[26];
            string p28 = this.setdata[27];
            string p29 = this.setdata[28];
            string p30 = this.setdata[29];
            string p31 = this.setdata[30];
            string p32 = this.setdata[31];
            string p33 = this.setdata[32];
            string p34 = this.setdata[33];
            string p35 = this.setdata[34];
            string p36 = this.setdata[35];
            string p37 = this.setdata[36];
            string p38 = this.setdata[37];
            string p39 = make_header;//リストのヘッダー
            string p40 = this.setdata[39];
            string p41 = this.setdata[40];
            string p42 = this.setdata[41];
            string p43 = this.setdata[42];
            string p44 = this.setdata[43];
            string p45 = this.setdata[44];
            string p46 = this.setdata[45];
            string p47 = this.setdata[46];
            string p48 = this.setdata[47];
            string p49 = this.setdata[48];
            string p50 = this.setdata[49];
            string p51 = this.setdata[50];
            string p52 = this.setdata[51];
            string p53 = this.setdata[52];
            string p54 = this.setdata[53];
            string p55 = this.setdata[54];
            string p56 = this.setdata[55];

            //個別に設定
            if(level == 2)
            {
                // Level 2 clears only field 30 and sets field 33 to False. Level 1 also clears
                // fields 31 and 32, the stored passwords. Levels 10, 20 and any other also replace
                // fields 1 and 2 with fixed strings and set fields 34 and 35 to False.
                p31 = "";
                p34 = @"False";
            }
            else if(level == 1)
            {
                p31 = "";
                p32 = "";
                p33 = "";
                p34 = @"False";
            }else if(level == 10) {
                p2 = "1234567890123456";
                p3 = "abcdefghijklmnop";
                p31 = "";
                p32 = "";
                p33 = "";
                p34 = @"False";
                p35 = @"False";
                p36 = @"False";
            }else if(level == 20){
                p2 = "6543210987654321";
                p3 = "ABCDEFGHIJKLMNOP";
                p31 = "";
                p32 = "";
                p33 = "";
                p34 = @"False";
                p35 = @"False";
                p36 = @"False";
            }else {
                p2 = "4792378349287239";
                p3 = "snspanpDSFFgaHOJ";
                p31 = "";
                p32 = "";
                p33 = "";
                p34 = @"False";
                p35 = @"False";
                p36 = @"False";
            }

            string[] a1 = {p1,p2,p3,p4,p5,p6,p7,p8,p9,
                                p10,p11,p12,p13,p14,p15,p16,p17,
                                p18,p19,p20,p21,p22,p23,p24,p25,
                                p26,p27,p28,p29,p30,p31,p32,p33,
                                p34,p35,p36,p37,p38,p39,p40,p41,
                                p42,p43,p44,p45,p46,p47,p48,p49,
                                p50,p51,p52,p53,p54,p55,p56};
            // Fields are joined with commas, so a comma inside any field would shift every later
            // field when Splitdata reads the line back.
            string astr = string.Join(",", a1);
            return astr;
        }

        private void Text_change(int x)
        {
            // Value 0 gives school grade labels and value 1 nursery labels; the checkbox positions
            // stay the same, so the grade codes in Savelist_check map to the same boxes either
            // way.
            if(x == 0)
            {
                class_ch01.Text= "小１";
                class_ch02.Text= "小２";
                class_ch03.Text= "小３";
                class_ch04.Text= "小４";
                class_ch05.Text= "小５";
                class_ch06.Text= "小６";
                class_ch07.Text= "中１";
                class_ch08.Text= "中２";
                class_ch09.Text= "中３";
                groupBox4.Text = "■卒業生の処理";
                groupBox5.Text = "小学６年";
                groupBox6.Text = "中学３年";
                radioButton1.Text = "中１へ移行する";
                radioButton1.Enabled = true;
                radioButton2.Text = "卒業生へ移行する";
                radioButton4.Text = "卒業生へ移行する";
                photo_ch01.Text = "小１";
                photo_ch02.Text = "小２";
                photo_ch03.Text = "小３";
                photo_ch04.Text = "小４";
                photo_ch05.Text = "小５";
                photo_ch06.Text = "小６";
                photo_ch07.Text = "中１";
                photo_ch08.Text = "中２";
                photo_ch09.Text = "中３";
                return;
            }else if (x == 1)
            {
                class_ch01.Text = "0歳児";
                class_ch02.Text = "1歳児";
                class_ch03.Text = "2歳児";
                class_ch04.Text = "3歳児";
                class_ch05.Text = "4歳児";
                class_ch06.Text = "5歳児";
                class_ch07.Text = "年少";
                class_ch08.Text = "年中";
                class_ch09.Text = "年長";
                groupBox4.Text = "■卒園・卒所の処理";
                groupBox5.Text = "5歳児クラス";
                groupBox6.Text = "年長組";
                radioButton1.Text = "";
                // With radioButton1 disabled, the code 5 group can only move to code 6 or be
                // dropped.
                radioButton1.Enabled = false;
                radioButton2.Text = "卒園・卒所へ移行";
                radioButton4.Text = "卒園へ移行する";
                photo_ch01.Text = "0歳児";
                photo_ch02.Text = "1歳児";
                photo_ch03.Text = "2歳児";
                photo_ch04.Text = "3歳児";
                photo_ch05.Text = "4歳児";
                photo_ch06.Text = "5歳児";
                photo_ch07.Text = "年少";
                photo_ch08.Text = "年中";
                photo_ch09.Text = "年長";
                return;
            }
            // Any value other than 0 or 1 falls through to the school labels.
            class_ch01.Text = "小１";
            class_ch02.Text = "小２";
            class_ch03.Text = "小３";
            class_ch04.Text = "小４";
            class_ch05.Text = "小５";
            class_ch06.Text = "小６";
            class_ch07.Text = "中１";
            class_ch08.Text = "中２";
            class_ch09.Text = "中３";
            groupBox4.Text = "■卒業生の処理";
            groupBox5.Text = "小学６年";
            groupBox6.Text = "中学３年";
            radioButton1.Text = "中１へ移行する";
            radioButton1.Enabled = true;
            radioButton2.Text = "卒業生へ移行する";
            radioButton4.Text = "卒業生へ移行する";
            photo_ch01.Text = "小１";
            photo_ch02.Text = "小２";
            photo_ch03.Text = "小３";
            photo_ch04.Text = "小４";
            photo_ch05.Text = "小５";
            photo_ch06.Text = "小６";
            photo_ch07.Text = "中１";
            photo_ch08.Text = "中２";
            photo_ch09.Text = "中３";
        }
    }
}
