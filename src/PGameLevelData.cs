/*
 * Plain per-level record of lock and completion state, attempt and fish counts, point totals and
 * rating, with no behavior.
 */
using UnityEngine;

public class PGameLevelData
{
    public GameLevel Level;
    public bool IsLocked;
    public bool IsCompleted;
    public int NumberOfAttempts;
    public int NumberOfFishUsed;
    public double RewardPoints;
    public double BonusPoints;
    public double TotalPoints;
    public double Rating;
}
