/// <summary>
/// Which image FBManager.Share attaches: the artwork URL, or else the icon URL.
/// </summary>
public enum EShareImageType
{
    ArtWork,
    Icon
}
