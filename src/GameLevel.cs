/// <summary>
/// The game levels; LevelN has the value N, and None (0) means no level has been chosen yet.
/// </summary>
public enum GameLevel
{
    None = 0,
    Level1, Level2, Level3, Level4, Level5, Level6, Level7, Level8, Level9, Level10,
    Level11, Level12, Level13, Level14, Level15, Level16, Level17, Level18, Level19, Level20
}
