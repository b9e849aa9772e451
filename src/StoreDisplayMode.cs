/// <summary>
/// The tab the store opens on.
/// </summary>
public enum StoreDisplayMode
{
    InAppStore,
    FishAndPowerups
}
