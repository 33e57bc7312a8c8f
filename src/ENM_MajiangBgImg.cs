// Texture key of the blank face a reset tile shows: 白板 (7, one of ResHelper.mjkey).
public enum ENM_MajiangBgImg
{
    JIA = 7,
}
