/// <summary>
/// Plain record pairing an integer index and a path with a WCtrIconSize.
/// </summary>
public class IconPath
{
    public int mIdx;
    public string mPath; 
    public WCtrIconSize mSize;
}
