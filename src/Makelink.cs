/*
 * Keeps links between students in one string of four-field comma records joined by "!", with
 * "1,1,X,X" meaning no links. Roadlinker parses the string into two list views, and Remakelinker
 * writes it back from lv1 only, after optionally removing the records of some students.
 */
using System;
using System.Text;
using System.Windows.Forms;

//生徒間のリンケージ（番号,種別,キー,キー を「!」で連結。「1,1,X,X」はリンケージなし）
namespace SchoolContact
{
    public class Makelink
    {
        private const string nolink = "1,1,X,X";

        //リンケージを読み込む。lv1に全件、lv2にkeyを含むもの
        public void Roadlinker(string links, ListView lv1, ListView lv2, string key)
        {
            lv1.Items.Clear();
            lv2.Items.Clear();
            foreach (string x in links.Split('!'))
            {
                string[] a = x.Split(',');
                // With "1,1,X,X!5,2,A,B" and key "B", the sentinel is skipped, and "5,2,A,B" goes
                // into lv1 and, because field 3 matches, into lv2. Records without exactly four
                // fields are dropped silently.
                if (x == nolink || a.Length != 4)
                {
                    continue;
                }
                lv1.Items.Add(new ListViewItem(a));
                if (a[2] == key || a[3] == key)
                {
                    lv2.Items.Add(new ListViewItem(a));
                }
            }
        }

        //リンケージの再構築。mode 3 はkeys（「,」区切り）の生徒を含むものを削除する
        public string Remakelinker(ListView lv1, ListView lv2, string keys, int mode)
        {
            if (mode == 3)
            {
                string[] k = keys.Split(',');
                foreach (ListView lv in new[] { lv1, lv2 })
                {
                    // Walking backwards means RemoveAt never shifts the items that are still to be
                    // checked.
                    for (int i = lv.Items.Count - 1; i >= 0; i--)
                    {
                        ListViewItem item = lv.Items[i];
                        if (Array.IndexOf(k, item.SubItems[2].Text) >= 0 || Array.IndexOf(k, item.SubItems[3].Text) >= 0)
                        {
                            lv.Items.RemoveAt(i);
                        }
                    }
                }
            }
            StringBuilder sb = new StringBuilder("");
            foreach (ListViewItem item in lv1.Items)
            {
                // item.Text is the first column, so the four fields come out in their original
                // order.
                sb.Append(item.Text + "," + item.SubItems[1].Text + "," + item.SubItems[2].Text + "," + item.SubItems[3].Text + "!");
            }
            // With no items, the no-link sentinel is returned instead of an empty string, and
            // Roadlinker skips it on the next load.
            if (sb.Length == 0)
            {
                return nolink;
            }
            // This drops the trailing "!" left by the last record.
            return sb.ToString(0, sb.Length - 1);
        }
    }
}
