/*
 * Plain holder for the current level, fish and item counts, the last free-fish date string and the
 * level of the last free coins.
 */
using UnityEngine;

public class PGameState
{
    public int CurrentGameLevel;
    public int PurchasedFish;
    public int GoldenFish;
    public int SlowWheel;
    public int LazyScope;
    public string LastFreeFishRecievedDate;
    public int LastFreeCoinsReceivedLevel;
}
