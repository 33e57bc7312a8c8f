// 4_21 paiType: 1 = the pizi meld took the last discard (as currPizigState == 1 in GameRun.G_ReConnect).
public enum PaiKindType
{
    KIND_PZ_1FT = 1,
}
