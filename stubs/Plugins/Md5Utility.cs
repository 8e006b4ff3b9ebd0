// Stand-in for AntiCheatCS.Md5Utility: the lower-case hex MD5 of the UTF-8 text, by the framework's MD5.
namespace AntiCheatCS
{
    public static class Md5Utility
    {
        public static string Md5Sum(string text)
        {
            byte[] hash = System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(text));
            return System.Convert.ToHexString(hash).ToLowerInvariant();
        }
    }
}
