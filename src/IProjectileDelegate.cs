/// <summary>
/// Told once per fired fish whether it hit the target or missed.
/// </summary>
public interface IProjectileDelegate
{
    void OnHitTarget(ProjectileController projectile);
    void OnMissTarget(ProjectileController projectile);
}
