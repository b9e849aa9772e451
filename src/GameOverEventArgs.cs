/*
 * Event data for game over: IsCompleted tells handlers whether the level was won or lost.
 */
using System;

public class GameOverEventArgs : EventArgs
{
    bool _isCompleted;

    public GameOverEventArgs(bool isCompleted)
    {
        _isCompleted = isCompleted;
    }

    public bool IsCompleted
    {
        get
        {
            return _isCompleted;
        }
        set
        {
            _isCompleted = value;
        }
    }
}
