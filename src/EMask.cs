/// <summary>
/// The three masks the player cycles through and an enemy wears; NONE is no mask.
/// </summary>
public enum EMask
{
    NONE,
    MASK1,
    MASK2,
    MASK3
}
