/// <summary>
/// The block layouts; None shows no layout.
/// </summary>
public enum LayoutLevel
{
    None,
    Level1,
    Level2,
    Level3,
    Level4,
    Level5,
    Level6,
    Level7
}
