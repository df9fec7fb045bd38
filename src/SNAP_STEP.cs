/// <summary>
/// Steps of a snap flow with explicit values zero through three.
/// </summary>
public enum SNAP_STEP
{
    INFORMATION = 0,
    TAKING_PHOTO = 1,
    REVIEW_PHOTO = 2,
    SKIP = 3
}
