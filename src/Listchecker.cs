/*
 * Classifies a list file by trying to read it: it decompresses the bytes, decodes them as UTF-8,
 * undoes the Mrock encoding and splits the result on "?". The file counts as valid only if there
 * are exactly five parts and the SHA-256 of part 2 equals part 1. Any exception along the way
 * gives 2.
 */
using System;
using System.IO;
using System.Text;

//リストファイルの確認
namespace SchoolContact
{
    public class Listchecker
    {
        //0:ファイルなし　1:有効なリスト　2:有効なリストではない
        public int List_check(string path)
        {
            if (!File.Exists(path))
            {
                return 0;
            }
            try
            {
                Compressor cx = new Compressor();
                string d = Encoding.UTF8.GetString(cx.Decomp(File.ReadAllBytes(path)));//圧縮を解除
                string[] a1 = new Mrock().decode(d).Split(new[] { "?" }, StringSplitOptions.None);
                // The comparison is case-sensitive, and sha256 returns upper-case hex, so part 1
                // must be stored in upper case.
                if (a1.Length == 5 && new EcoDco().sha256(a1[2]) == a1[1])//SHA256ハッシュチェック
                {
                    return 1;
                }
            }
            catch { }
            return 2;
        }
    }
}
