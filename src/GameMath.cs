using System.Security.Cryptography;
using System.Text;

public static class GameMath
{
    // MD5 of the UTF-8 text as 32 lowercase hex digits, as GameSDK.Md5 signs the web requests.
    public static string getMd5Hash(string input)
    {
        byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(input));
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            sb.Append(hash[i].ToString("x2"));
        }
        return sb.ToString();
    }
}
