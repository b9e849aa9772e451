using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PersistenceTests
{
    [Fact]
    public void GameStateSavedThroughPlayerPrefsReadsBackTheSameValues()
    {
        Engine.Reset();
        GameState saved = new GameState { CurrentGameLevel = GameLevel.Level7, GoldenFish = 42, PurchasedFish = 3, SlowWheel = 1, LazyScope = 2, LastFreeCoinsReceivedLevel = GameLevel.Level6 };

        PersistenceManager.SaveGameState(saved);
        GameState read = PersistenceManager.GetGameState();

        Assert.Equal(GameLevel.Level7, read.CurrentGameLevel);
        Assert.Equal(42, read.GoldenFish);
        Assert.Equal(3, read.PurchasedFish);
        Assert.Equal(1, read.SlowWheel);
        Assert.Equal(2, read.LazyScope);
        Assert.Equal(GameLevel.Level6, read.LastFreeCoinsReceivedLevel);
    }
}
