//メインフォーム（このコードには含まれない）のうち、名簿更新フォームが学校名を渡す部分のみ
namespace SchoolContact
{
    public class Form1
    {
        /// <summary>
        /// A static field, so any form can read it without holding a reference.
        /// </summary>
        public static string school_name;
    }
}
