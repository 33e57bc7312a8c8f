// The sound-set type of MessageLogic.OnGameSoundSet: 1 effects, 2 music (SoundHelper.cs:96-116).
public enum GameMusicType
{
    EFFECTMUSIC = 1,
    BACKMUSIC = 2,
}
