/*
 * Plain mutable record of the player's progress, item counts and free-reward markers, with getters
 * and setters only and no checks on any value. The game scene shares one instance through
 * AppController, reads the power-up and purchased-fish counts before acting, and saves it after
 * advancing a level.
 */
using System;

public class GameState
{
    private GameLevel _currentGameLevel;
    private int _purchasedFish;
    private int _goldenFish;
    private int _slowWheel;
    private int _lazyScope;
    private DateTime _lastFreeFishRecievedDate;
    private GameLevel _lastFreeCoinsReceivedLevel;

    public GameState()
    {
        // A new state starts at GameLevel.None with every count at zero, so a power-up button
        // sends the player to the store until items are added.
        _currentGameLevel = GameLevel.None;
        _purchasedFish = 0;
        _goldenFish = 0;
        _lazyScope = 0;
        _slowWheel = 0;
        // DateTime.MinValue is earlier than any real date, so it serves as the "not yet received"
        // starting value.
        _lastFreeFishRecievedDate = DateTime.MinValue;
        _lastFreeCoinsReceivedLevel = GameLevel.None;
    }

    public GameLevel CurrentGameLevel
    {
        get
        {
            return _currentGameLevel;
        }
        set
        {
            _currentGameLevel = value;
        }
    }

    /// <summary>
    /// Any int is accepted; callers decide the range of every count.
    /// </summary>
    public int PurchasedFish
    {
        get
        {
            return _purchasedFish;
        }
        set
        {
            _purchasedFish = value;
        }
    }

    public int GoldenFish
    {
        get
        {
            return _goldenFish;
        }
        set
        {
            _goldenFish = value;
        }
    }

    public int SlowWheel
    {
        get
        {
            return _slowWheel;
        }
        set
        {
            _slowWheel = value;
        }
    }

    public int LazyScope
    {
        get
        {
            return _lazyScope;
        }
        set
        {
            _lazyScope = value;
        }
    }

    public DateTime LastFreeFishRecievedDate
    {
        get
        {
            return _lastFreeFishRecievedDate;
        }
        set
        {
            _lastFreeFishRecievedDate = value;
        }
    }

    public GameLevel LastFreeCoinsReceivedLevel
    {
        get
        {
            return _lastFreeCoinsReceivedLevel;
        }
        set
        {
            _lastFreeCoinsReceivedLevel = value;
        }
    }
}
