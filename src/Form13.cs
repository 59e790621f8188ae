/*
 * Edits four extension-item strings as a dialog. The caller sets Box0–Box3 before showing the
 * form, and Load copies them into the text boxes. Save rejects commas, writes the boxes back and
 * sets Box4. Cancel only closes, so the properties and Box4 keep the values the caller gave them.
 */
using System;
using System.Windows.Forms;

//拡張設定フォーム
namespace SchoolContact
{
    public partial class Form13 : Form
    {
        //プロパティ
        public string Box0 { get; set; }
        public string Box1 { get; set; }
        public string Box2 { get; set; }
        public string Box3 { get; set; }
        /// <summary>
        /// The caller should check this after the dialog closes; it stays false unless Save
        /// succeeds, and closing by Cancel, Esc or the window frame leaves it unset.
        /// </summary>
        public bool Box4 { get; set; }//保存した場合はtrue

        public Form13()
        {
            InitializeComponent();
        }

        //ロードイベント
        private void Form13_Load(object sender, EventArgs e)
        {
            ex_list0.Text = Box0;
            ex_list1.Text = Box1;
            ex_list2.Text = Box2;
            ex_list3.Text = Box3;
        }

        //保存ボタンクリック
        private void Button2_Click(object sender, EventArgs e)
        {
            // Joining the four texts is enough because "," is one character: it appears in the
            // joined text only if it appears in one of the boxes.
            if ((ex_list0.Text + ex_list1.Text + ex_list2.Text + ex_list3.Text).Contains(","))
            {
                MessageBox.Show("拡張項目に「,」が含まれています。" + Environment.NewLine + "これは使用できない文字です。", "SchoolContact", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                // Returning here keeps the dialog open and leaves Box0–Box4 unchanged, so the user
                // can correct the text.
                return;
            }
            Box0 = ex_list0.Text;
            Box1 = ex_list1.Text;
            Box2 = ex_list2.Text;
            Box3 = ex_list3.Text;
            Box4 = true;
            this.Close();
        }

        //キャンセルボタンクリック
        private void Button1_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
