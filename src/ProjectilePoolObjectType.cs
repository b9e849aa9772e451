/// <summary>
/// The kinds of pooled projectiles; the values run 0..n-1, as ProjectilePool.ClearAll walks them by index.
/// </summary>
public enum ProjectilePoolObjectType
{
    Fish
}
