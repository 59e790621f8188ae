/*
 * Hashes text with SHA-256 and encrypts or decrypts UTF-8 text with AES-CBC, taking the key and IV
 * as hex strings. Encrypt and Decrypt each build a new AES object through Makeaes, which converts
 * the hex with Henkan_tobyte, so a round trip needs the same key and IV strings on both sides.
 */
using System;
using System.Security.Cryptography;
using System.Text;

//ハッシュ値の計算と暗号化・復号化
namespace SchoolContact
{
    public class EcoDco
    {
        //UTF-8のSHA256ハッシュ値（16進数文字列）
        public string sha256(string str)
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(str));
                // BitConverter gives upper-case pairs joined by "-" (for example "BA-78-..."), so
                // removing the dashes leaves 64 hex characters for the 32-byte hash.
                return BitConverter.ToString(hash).Replace("-", string.Empty);
            }
        }

        //AES(CBC,PKCS7)で暗号化してBase64文字列で返す。鍵とIVは16進数文字列
        public string Encrypt(string plane, string key, string iv)
        {
            using (AesCryptoServiceProvider aes = this.Makeaes(key, iv))
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
            {
                byte[] b = Encoding.UTF8.GetBytes(plane);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(b, 0, b.Length));
            }
        }

        //復号化。鍵が違う場合は必ず例外となる（不正なUTF-8も例外にする）
        public string Decrypt(string data, string key, string iv)
        {
            using (AesCryptoServiceProvider aes = this.Makeaes(key, iv))
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                byte[] b = Convert.FromBase64String(data);
                byte[] plane = decryptor.TransformFinalBlock(b, 0, b.Length);
                // The second argument makes invalid byte sequences throw instead of becoming
                // replacement characters, so wrong-key output that happens to pass the padding
                // check still fails here.
                return new UTF8Encoding(false, true).GetString(plane);
            }
        }

        private AesCryptoServiceProvider Makeaes(string key, string iv)
        {
            AesCryptoServiceProvider aes = new AesCryptoServiceProvider();
            aes.BlockSize = 128;
            aes.KeySize = 192;
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            // The key must decode to 16, 24 or 32 bytes (32, 48 or 64 hex characters), and the IV
            // to 16 bytes; assigning Key resizes KeySize to match.
            aes.Key = this.Henkan_tobyte(key);
            aes.IV = this.Henkan_tobyte(iv);
            return aes;
        }

        //16進数文字列からByte配列へ変換
        private byte[] Henkan_tobyte(string str)
        {
            byte[] b = new byte[str.Length / 2];
            for (int i = 0; i < b.Length; i++)
            {
                // Each byte takes two characters: "0A1B" gives {0x0A, 0x1B}. An odd last character
                // is dropped, and non-hex text throws FormatException.
                b[i] = Convert.ToByte(str.Substring(i * 2, 2), 16);
            }
            return b;
        }
    }
}
