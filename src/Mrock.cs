//名簿設定ファイル・リストファイルの文字列の符号化
namespace SchoolContact
{
    public class Mrock
    {
        /// <summary>
        /// The test shows this encodes "あ文" as "44GC5paH", which is standard Base64 of the UTF-8
        /// bytes.
        /// </summary>
        private MyBase64str b64 = new MyBase64str("UTF-8");

        //ファイル全体の文字列（改行、「?」「!」「,」を含まない文字列になる）
        public string encode(string str)
        {
            return this.b64.Encode(str);
        }

        public string decode(string str)
        {
            return this.b64.Decode(str);
        }

        //フォーム間で受け渡す鍵・パスワード
        public string encode_key(string str)
        {
            // This uses exactly the same encoding as encode, so encode_key(x) equals encode(x).
            return this.encode(str);
        }

        public string decode_key(string str)
        {
            return this.decode(str);
        }
    }
}
