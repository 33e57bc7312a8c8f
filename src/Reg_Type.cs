// 注册方式, passed through Regest to its callback; no member is named in the code.
public enum Reg_Type
{
}
