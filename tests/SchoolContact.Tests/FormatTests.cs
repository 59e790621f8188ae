/*
 * Checks the file formats end to end. The tests cover Base64 in named encodings, round trips
 * through Mrock and AES, the rule that decrypting with a wrong key throws, the SHA-256 output
 * format, and the three results of Listchecker on missing, valid and altered files.
 */
using System;
using System.IO;
using Xunit;

namespace SchoolContact.Tests
{
    //名簿設定ファイル・リストファイルの形式（Mrock、EcoDco、MyBase64str、Listchecker）
    public class FormatTests
    {
        [Fact]
        public void MyBase64strEncodesTextInTheNamedEncoding()
        {
            // The three UTF-8 bytes per character give 6 bytes and 8 Base64 characters with no
            // padding; Shift_JIS gives 4 bytes and therefore "==" padding.
            Assert.Equal("44GC5paH", new MyBase64str("UTF-8").Encode("あ文"));
            Assert.Equal("gqCVtg==", new MyBase64str("shift_jis").Encode("あ文"));
            Assert.Equal("あ文", new MyBase64str("shift_jis").Decode("gqCVtg=="));
        }

        [Fact]
        public void SettingAndListTextsSurviveEncodingAndEncryption()
        {
            Mrock mr = new Mrock();
            EcoDco ed = new EcoDco();
            string setting = "hash" + Environment.NewLine + "StudentsCommunicationManagementbook_settingfile:PASS" + Environment.NewLine + "a?b!c,d";
            string list = Fixture.Record("1001", 2026, 0, "１組") + "!" + Fixture.Record("1002", 2026, 9, "転出");
            string encoded = mr.encode(setting);
            // Checks that the encoded form has no CR, LF, "?", "!" or ",", even though the plain
            // setting text contains all of them.
            Assert.DoesNotContain(encoded, c => "\r\n?!,".IndexOf(c) >= 0);
            Assert.Equal(setting, mr.decode(encoded));
            Assert.Equal("管理者パスワード", mr.decode_key(mr.encode_key("管理者パスワード")));
            string key = Program.Makekey("先生", 3);
            Assert.Equal(list, ed.Decrypt(ed.Encrypt(list, key, Fixture.LIv), key, Fixture.LIv));
        }

        [Fact]
        public void DecryptUnderAnotherKeyThrowsEveryTime()
        {
            EcoDco ed = new EcoDco();
            string cipher = ed.Encrypt("StudentsCommunicationManagementbook,2026,テスト小学校", Fixture.LKey, Fixture.LIv);
            // 40 characters plus 8 hex digits make 48 hex characters, a 24-byte key, so each of
            // the 3000 keys is valid but different from the encryption key.
            string other = Program.Makekey("", 0).Substring(0, 40);
            for (int i = 0; i < 3000; i++)
            {
                string key = other + i.ToString("X8");
                Assert.ThrowsAny<Exception>(() => ed.Decrypt(cipher, key, Fixture.LIv));
            }
        }

        [Fact]
        public void Sha256GivesThePublishedTestVector()
        {
            // This is the well-known SHA-256 digest of "abc". Upper-casing makes the check
            // independent of hex case.
            Assert.Equal("BA7816BF8F01CFEA414140DE5DAE2223B00361A396177A9CB410FF61F20015AD", new EcoDco().sha256("abc").ToUpperInvariant());
        }

        [Fact]
        public void ListCheckTellsMissingGoodAndTamperedLists()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string list = Path.ChangeExtension(Fixture.Write(dir, Fixture.Settings(2026), new[] { Fixture.Record("1001", 2026, 0) }), ".mib_list");
            Listchecker lc = new Listchecker();
            // A path that does not exist must give 0, not 2.
            Assert.Equal(0, lc.List_check(list + ".none"));
            Assert.Equal(1, lc.List_check(list));
            string[] a = Fixture.Parts(list);
            // Only the encrypted part changes and part 1 keeps the old hash, so the hash check
            // fails and the result is 2.
            a[2] = new EcoDco().Encrypt("1002,x,2026", Fixture.LKey, Fixture.LIv);//ハッシュはそのまま
            Fixture.WriteParts(list, a);
            Assert.Equal(2, lc.List_check(list));
            // Plain text that is not in the stored format must also give 2, because the failure is
            // caught inside List_check.
            File.WriteAllText(list, "壊れたファイル");
            Assert.Equal(2, lc.List_check(list));
        }
    }
}
