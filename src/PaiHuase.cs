// 花色, set by value range in Majiang.updateHuase; None is a fresh tile.
public enum PaiHuase
{
    None = 0,
    Feng,
    Tiao,
    Wan,
    Tong,
    Hua,
}
