/// <summary>
/// Kind of mask a MaskData asset describes.
/// </summary>
public enum MaskType
{
    None,
    Assassin,
    Hunter
}
