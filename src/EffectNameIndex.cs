// Index into EffectHelper.prfEffect (the table at EffectHelper.cs:5-22); no member is named in the code.
public enum EffectNameIndex
{
}
