/// <summary>
/// What a store item sells.
/// </summary>
public enum StoreItemType
{
    GoldenFish,
    FishPack,
    LazyScope,
    SlowWheel
}
