/// <summary>
/// Receives the aim steps and the release that InputController reads from touches.
/// </summary>
public interface IInputDelegate
{
    void HandleInput(bool isAiming, bool isFiring, int direction);
}
