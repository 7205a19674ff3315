// Stand-in for the EasyEncryption library, which no registry serves: the two hashes this program
// calls, as lower-case hex of the UTF-8 text.
using System.Linq;
using System.Text;

namespace EasyEncryption
{
    public static class MD5
    {
        public static string ComputeMD5Hash(string text)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? "")).Select(b => b.ToString("x2")));
            }
        }
    }

    public static class SHA
    {
        public static string ComputeSHA256Hash(string text)
        {
            using (var sha = System.Security.Cryptography.SHA256.Create())
            {
                return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(text ?? "")).Select(b => b.ToString("x2")));
            }
        }
    }
}
