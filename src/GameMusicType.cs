// The sound-set type of MessageLogic.OnGameSoundSet: 1 effects, 2 music (see SoundHelper.MessageLogic_event_SetSound).
public enum GameMusicType
{
    EFFECTMUSIC = 1,
    BACKMUSIC = 2,
}
