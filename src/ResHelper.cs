/*
 * Loads mahjong tile textures lazily into a static dictionary on first lookup. Each tile key has
 * three textures: the plain one under the key, a variant "n" under key + 100, and a variant "_lz"
 * under key + 200. GetMJRes adds the matching offsets and returns null for any key not loaded.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResHelper : MonoBehaviour
{
    private static Dictionary<byte, Texture> MjRes = new Dictionary<byte, Texture>();

    private static bool mjInited = false;

    private static readonly byte[] mjkey = new byte[42]
    {
        1, 2, 3, 4, 5, 6, 7, 10, 11, 12,
        13, 14, 15, 16, 17, 18, 21, 22, 23, 24,
        25, 26, 27, 28, 29, 32, 33, 34, 35, 36,
        37, 38, 39, 40, 46, 47, 48, 49, 50, 51,
        52, 53
    };

    private static void InitMjRes()
    {
        // The flag ensures the textures are loaded only once; a second pass would add duplicate
        // keys.
        if (mjInited)
            return;
        foreach (byte key in mjkey)
        {
            string instancePath1 = key.ToString();
            MjRes.Add(key, (Texture)Resources.Load("mjTexture/" + instancePath1));
            string instancePath2 = key + "n";
            // For example, key 12 loads "12", "12n" and "12_lz" under keys 12, 112 and 212.
            MjRes.Add((byte)(key + 100), (Texture)Resources.Load("mjTexture/" + instancePath2));
            string instancePath3 = key + "_lz";
            MjRes.Add((byte)(key + 200), (Texture)Resources.Load("mjTexture/" + instancePath3));
        }
        mjInited = true;
    }

    public static byte TestRandomPai()
    {
        // Returns one of the listed tile keys.
        return mjkey[Random.Range(0, 10000) % mjkey.Length];
    }

    public static Texture GetMJRes(bool isLaizi, byte val, bool isNormal = false)
    {
        InitMjRes();
        if (isNormal)
            val += 100;
        // Value 0 gets no laizi offset and, not being a key, yields null.
        if (val > 0 && isLaizi)
            val += 200;
        if (MjRes.ContainsKey(val))
            return MjRes[val];
        return null;
    }

    public static TextAsset ChinestString()
    {
        TextAsset textAsset = (TextAsset)Resources.Load("Chinese/chineseString");
        // A missing asset is only logged; null is returned.
        if (textAsset == null)
            Debug.Log(" load Chinese/chineseString  false");
        return textAsset;
    }
}
