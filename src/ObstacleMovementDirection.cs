/// <summary>
/// Which way an obstacle travels; ObstacleMasterController picks one with Random.Range(1, 3).
/// </summary>
public enum ObstacleMovementDirection
{
    LeftRight = 1,
    RightLeft = 2
}
