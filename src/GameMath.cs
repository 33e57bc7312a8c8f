public static class GameMath
{
    // MD5 of the UTF-8 text as 32 lowercase hex digits: the same as GameSDK.Md5.
    public static string getMd5Hash(string input)
    {
        return GameSDK.Md5(input);
    }
}
