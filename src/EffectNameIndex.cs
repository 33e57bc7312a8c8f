// Index into EffectHelper.prfEffect (the table at the top of EffectHelper); no member is named in the code.
public enum EffectNameIndex
{
}
