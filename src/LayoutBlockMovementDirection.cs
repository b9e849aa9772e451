/// <summary>
/// The axis a layout block moves along.
/// </summary>
public enum LayoutBlockMovementDirection
{
    LeftRight,
    UpDown
}
