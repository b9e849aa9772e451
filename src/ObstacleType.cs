/// <summary>
/// The obstacle kinds; the values run 0..n-1 with no gaps, as ObstaclePool.ClearAll walks them by index.
/// </summary>
public enum ObstacleType
{
    None,
    Ballon,
    Ball,
    BallonCopter,
    Copter
}
