// Index into SoundHelper.targets (one AudioSource each, in this order); 0 is the background music.
public enum SoundType
{
    backSound = 0,
    chatSound,
    deskSound,
    effectSound,
    majiangSound,
    playerSound,
    uiSound,
}
