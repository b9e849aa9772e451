/// <summary>
/// Takes back an obstacle that has finished its run.
/// </summary>
public interface IObstacleDelegate
{
    void OnNeedsReset(ObstacleController obstacle);
}
