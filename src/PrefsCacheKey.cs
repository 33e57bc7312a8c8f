// PlayerPrefs keys of the volumes, the ones SoundHelper writes.
public static class PrefsCacheKey
{
    public const string MAJIANG_BGMUSIC = "MAJIANG_BGMUSIC";
    public const string MAJIANG_SOUNDEFFECT = "MAJIANG_SOUNDEFFECT";
}
