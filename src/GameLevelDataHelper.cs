/*
 * Keeps one in-memory table of all twenty levels, built from fixed defaults the first time any
 * static accessor needs it. RestoreGameLevelStatusFromDB merges saved progress into that table.
 * UpdateLevelStatus marks a level completed, unlocks the next one and asks PersistenceManager to
 * save. Lookups hand back the table's own GameLevelData objects, so a change made by one caller is
 * seen by every later reader. Levels missing from the table read as not completed and locked.
 */
using System.Collections.Generic;

public class GameLevelDataHelper
{
	/// <summary>
	/// Created on first use by the static methods; nothing in this class resets it, so one table
	/// serves the whole run.
	/// </summary>
	private static GameLevelDataHelper	_sharedInstance = null;

	/// <summary>
	/// Starting fish ball count given to every level in the default table.
	/// </summary>
	private const int kDefaultNumberOfFishBallsAvailablePerLevel = 5;

	/// <summary>
	/// Keyed by level; each value is the live record that other code reads and changes.
	/// </summary>
	Dictionary<GameLevel,GameLevelData> ItemList;

	/// <summary>
	/// Builds the default table, where only Level1 starts unlocked, nothing is completed and all
	/// attempts and scores are zero. Every level needs 3 hits and starts with 5 fish balls. Speed
	/// climbs from 1.5 at Level1 to 3.8 at Level20, and a few neighbours share a value.
	/// </summary>
	public GameLevelDataHelper()
	{
		Dictionary<GameLevel,GameLevelData> dict = new Dictionary<GameLevel,GameLevelData>();
		// Levels 1 to 4 use no layout and cycle through no obstacle, Ballon, Ball and Copter.
		// Later groups use layouts Level1 to Level7, with one to four levels per layout.
		dict.Add(GameLevel.Level1,new GameLevelData() { Level = GameLevel.Level1, Layout = LayoutLevel.None, LevelObstacle = ObstacleType.None, Name = "Level1", IsLocked = false, IsCompleted = false, NumberOfAttempts = 0, NumberOfFishAvailable = kDefaultNumberOfFishBallsAvailablePerLevel, NumberOfFishUsed = 0, NumberOfHitsRequired = 3, RewardPoints = 0, BonusPoints = 0, TotalPoints = 0, Rating = 0, Speed = 1.5f});

		dict.Add(GameLevel.Level2,new GameLevelData() { Level = GameLevel.Level2, Layout = LayoutLevel.None, LevelObstacle = ObstacleType.Ballon, Name = "Level2", IsLocked = true, IsCompleted = false, NumberOfAttempts = 0, NumberOfFishAvailable = kDefaultNumberOfFishBallsAvailablePerLevel, NumberOfFishUsed = 0, NumberOfHitsRequired = 3, RewardPoints = 0, BonusPoints = 0, TotalPoints = 0, Rating = 0, Speed = 1.7f});
		dict.Add(GameLevel.Level3,new GameLevelData() { Level = GameLevel.Level3, Layout = LayoutLevel.None, LevelObstacle = ObstacleType.Ball, Name = "Level3", IsLocked = true, IsCompleted = false, NumberOfAttempts = 0, NumberOfFishAvailable = kDefaultNumberOfFishBallsAvailablePerLevel, NumberOfFishUsed = 0, NumberOfHitsRequired = 3, RewardPoints = 0, BonusPoints = 0, TotalPoints = 0, Rating = 0, Speed = 1.9f});
		dict.Add(GameLevel.Level4,new GameLevelData() { Level = GameLevel.Level4, Layout = LayoutLevel.None, LevelObstacle = ObstacleType.Copter, Name = "Level4", IsLocked = true, IsCompleted = false, NumberOfAttempts = 0, NumberOfFishAvailable = kDefaultNumberOfFishBallsAvailablePerLevel, NumberOfFishUsed = 0, NumberOfHitsRequired = 3, RewardPoints = 0, BonusPoints = 0, TotalPoints = 0, Rating = 0, Speed = 2.1f});

		dict.Add(GameLevel.Level5,new GameLevelData() { Level = GameLevel.Level5, Layout = LayoutLevel.Level1, LevelObstacle = ObstacleType.None, Name = "Level5", IsLocked = true, IsCompleted = false, NumberOfAttempts = 0, NumberOfFishAvailable = kDefaultNumberOfFishBallsAvailablePerLevel, NumberOfFishUsed = 0, NumberOfHitsRequired = 3, RewardPoints = 0, BonusPoints = 0, TotalPoints = 0, Rating = 0, Speed = 2.3f});
		dict.Add(GameLevel.Level6,new GameLevelData() { Level = GameLevel.Level6, Layout = LayoutLevel.Level1, LevelObstacle = ObstacleType.Ballon, Name = "Level6", IsLocked = true, IsCompleted = false, NumberOfAttempts = 0, NumberOfFishAvailable = kDefaultNumberOfFishBallsAvailablePerLevel, NumberOfFishUsed = 0, NumberOfHitsRequired = 3, RewardPoints = 0, BonusPoints = 0, TotalPoints = 0, Rating = 0, Speed = 2.5f});
		dict.Add(GameLevel.Level7,new GameLevelData() { Level = GameLevel.Level7, Layout = LayoutLevel.Level1, LevelObstacle = ObstacleType.Ball, Name = "Level7", IsLocked = true, IsCompleted = false, NumberOfAttempts = 0, NumberOfFishAvailable = kDefaultNumberOfFishBallsAvailablePerLevel, NumberOfFishUsed = 0, NumberOfHitsRequired = 3, RewardPoints = 0, BonusPoints = 0, TotalPoints = 0, Rating = 0, Speed = 2.7f});
		dict.Add(GameLevel.Level8,new GameLevelData() { Level = GameLevel.Level8, Layout = LayoutLevel.Level1, LevelObstacle = ObstacleType.Copter, Name = "Level8", IsLocked = true, IsCompleted = false, NumberOfAttempts = 0, NumberOfFishAvailable = kDefaultNumberOfFishBallsAvailablePerLevel, NumberOfFishUsed = 0, NumberOfHitsRequired = 3, RewardPoints = 0, BonusPoints = 0, TotalPoints = 0, Rating = 0, Speed = 2.9f});

		// Layout Level2 is used by this level alone.
		dict.Add(GameLevel.Level9,new GameLevelData() { Level = GameLevel.Level9, Layout = LayoutLevel.Level2, LevelObstacle = ObstacleType.Ballon, Name = "Level9", IsLocked = true, IsCompleted = false, NumberOfAttempts = 0, NumberOfFishAvailable = kDefaultNumberOfFishBallsAvailablePerLevel, NumberOfFishUsed = 0, NumberOfHitsRequired = 3, RewardPoints = 0, BonusPoints = 0, TotalPoints = 0, Rating = 0, Speed = 3f});

		dict.Add(GameLevel.Level10,new GameLevelData() { Level = GameLevel.Level10, Layout = LayoutLevel.Level3, LevelObstacle = ObstacleType.Ball, Name = "Level10", IsLocked = true, IsCompleted = false, NumberOfAttempts = 0, NumberOfFishAvailable = kDefaultNumberOfFishBallsAvailablePerLevel, NumberOfFishUsed = 0, NumberOfHitsRequired = 3, RewardPoints = 0, BonusPoints = 0, TotalPoints = 0, Rating = 0, Speed = 3.1f});
		dict.Add(GameLevel.Level11,new GameLevelData() { Level = GameLevel.Level11, Layout = LayoutLevel.Level3, LevelObstacle = ObstacleType.Copter, Name = "Level11", IsLocked = true, IsCompleted = false, NumberOfAttempts = 0, NumberOfFishAvailable = kDefaultNumberOfFishBallsAvailablePerLevel, NumberOfFishUsed = 0, NumberOfHitsRequired = 3, RewardPoints = 0, BonusPoints = 0, TotalPoints = 0, Rating = 0, Speed = 3.2f});

		dict.Add(GameLevel.Level12,new GameLevelData() { Level = GameLevel.Level12, Layout = LayoutLevel.Level4, LevelObstacle = ObstacleType.Ballon, Name = "Level12", IsLocked = true, IsCompleted = false, NumberOfAttempts = 0, NumberOfFishAvailable = kDefaultNumberOfFishBallsAvailablePerLevel, NumberOfFishUsed = 0, NumberOfHitsRequired = 3, RewardPoints = 0, BonusPoints = 0, TotalPoints = 0, Rating = 0, Speed = 3.3f});
		dict.Add(GameLevel.Level13,new GameLevelData() { Level = GameLevel.Level13, Layout = LayoutLevel.Level4, LevelObstacle = ObstacleType.Ball, Name = "Level13", IsLocked = true, IsCompleted = false, NumberOfAttempts = 0, NumberOfFishAvailable = kDefaultNumberOfFishBallsAvailablePerLevel, NumberOfFishUsed = 0, NumberOfHitsRequired = 3, RewardPoints = 0, BonusPoints = 0, TotalPoints = 0, Rating = 0, Speed = 3.4f});

		dict.Add(GameLevel.Level14,new GameLevelData() { Level = GameLevel.Level14, Layout = LayoutLevel.Level5, LevelObstacle = ObstacleType.Ballon, Name = "Level14", IsLocked = true, IsCompleted = false, NumberOfAttempts = 0, NumberOfFishAvailable = kDefaultNumberOfFishBallsAvailablePerLevel, NumberOfFishUsed = 0, NumberOfHitsRequired = 3, RewardPoints = 0, BonusPoints = 0, TotalPoints = 0, Rating = 0, Speed = 3.5f});
		dict.Add(GameLevel.Level15,new GameLevelData() { Level = GameLevel.Level15, Layout = LayoutLevel.Level5, LevelObstacle = ObstacleType.Ball, Name = "Level15", IsLocked = true, IsCompleted = false, NumberOfAttempts = 0, NumberOfFishAvailable = kDefaultNumberOfFishBallsAvailablePerLevel, NumberOfFishUsed = 0, NumberOfHitsRequired = 3, RewardPoints = 0, BonusPoints = 0, TotalPoints = 0, Rating = 0, Speed = 3.6f});
		dict.Add(GameLevel.Level16,new GameLevelData() { Level = GameLevel.Level16, Layout = LayoutLevel.Level5, LevelObstacle = ObstacleType.Copter, Name = "Level16", IsLocked = true, IsCompleted = false, NumberOfAttempts = 0, NumberOfFishAvailable = kDefaultNumberOfFishBallsAvailablePerLevel, NumberOfFishUsed = 0, NumberOfHitsRequired = 3, RewardPoints = 0, BonusPoints = 0, TotalPoints = 0, Rating = 0, Speed = 3.7f});

		dict.Add(GameLevel.Level17,new GameLevelData() { Level = GameLevel.Level17, Layout = LayoutLevel.Level6, LevelObstacle = ObstacleType.Ballon, Name = "Level17", IsLocked = true, IsCompleted = false, NumberOfAttempts = 0, NumberOfFishAvailable = kDefaultNumberOfFishBallsAvailablePerLevel, NumberOfFishUsed = 0, NumberOfHitsRequired = 3, RewardPoints = 0, BonusPoints = 0, TotalPoints = 0, Rating = 0, Speed = 3.75f});
		dict.Add(GameLevel.Level18,new GameLevelData() { Level = GameLevel.Level18, Layout = LayoutLevel.Level6, LevelObstacle = ObstacleType.Ball, Name = "Level18", IsLocked = true, IsCompleted = false, NumberOfAttempts = 0, NumberOfFishAvailable = kDefaultNumberOfFishBallsAvailablePerLevel, NumberOfFishUsed = 0, NumberOfHitsRequired = 3, RewardPoints = 0, BonusPoints = 0, TotalPoints = 0, Rating = 0, Speed = 3.75f});

		dict.Add(GameLevel.Level19,new GameLevelData() { Level = GameLevel.Level19, Layout = LayoutLevel.Level7, LevelObstacle = ObstacleType.Ballon, Name = "Level19", IsLocked = true, IsCompleted = false, NumberOfAttempts = 0, NumberOfFishAvailable = kDefaultNumberOfFishBallsAvailablePerLevel, NumberOfFishUsed = 0, NumberOfHitsRequired = 3, RewardPoints = 0, BonusPoints = 0, TotalPoints = 0, Rating = 0, Speed = 3.8f});
		dict.Add(GameLevel.Level20,new GameLevelData() { Level = GameLevel.Level20, Layout = LayoutLevel.Level7, LevelObstacle = ObstacleType.Copter, Name = "Level20", IsLocked = true, IsCompleted = false, NumberOfAttempts = 0, NumberOfFishAvailable = kDefaultNumberOfFishBallsAvailablePerLevel, NumberOfFishUsed = 0, NumberOfHitsRequired = 3, RewardPoints = 0, BonusPoints = 0, TotalPoints = 0, Rating = 0, Speed = 3.8f});

		ItemList = dict;
	}

	/// <summary>
	/// Creates the table on first call; the other static methods do the same, so none of them needs
	/// this to run first.
	/// </summary>
	public static GameLevelDataHelper GetSharedInstance()
	{
		if(_sharedInstance == null) {
			_sharedInstance = new GameLevelDataHelper();
		}
		return _sharedInstance;
	}

	/// <summary>
	/// Returns the stored record itself, not a copy, or null for a level missing from the table, so
	/// callers must check for null.
	/// </summary>
	public static GameLevelData GetItemData (GameLevel level)
	{
		if(_sharedInstance == null) {
			_sharedInstance = new GameLevelDataHelper();
		}
		// ContainsKey guards the indexer, which would throw KeyNotFoundException for a missing
		// key.
		if(_sharedInstance.ItemList.ContainsKey(level)) {
			return _sharedInstance.ItemList[level];
		}

		return null;
	}

	/// <summary>
	/// Exposes the dictionary itself; adding, removing or editing entries through it changes the
	/// shared table.
	/// </summary>
	public static Dictionary<GameLevel,GameLevelData> GetItemList ()
	{
		if(_sharedInstance == null) {
			_sharedInstance = new GameLevelDataHelper();
		}
		return _sharedInstance.ItemList;
	}

	public static bool GetLevelCompletedStatus (GameLevel level)
	{
		if(_sharedInstance == null) {
			_sharedInstance = new GameLevelDataHelper();
		}
		if(_sharedInstance.ItemList.ContainsKey(level)) {
			return _sharedInstance.ItemList[level].IsCompleted;
		}

		// A level not in the table counts as not completed.
		return false;
	}

	public static bool GetLevelLockedStatus (GameLevel level)
	{
		if(_sharedInstance == null) {
			_sharedInstance = new GameLevelDataHelper();
		}
		if(_sharedInstance.ItemList.ContainsKey(level)) {
			return _sharedInstance.ItemList[level].IsLocked;
		}
		
		// A level not in the table counts as locked.
		return true;
	}

	/// <summary>
	/// Only a completion changes anything: a call with false returns before the table is built,
	/// touched or saved. A true call marks the level completed, unlocks the following level if it
	/// exists and then saves.
	/// </summary>
	public static void UpdateLevelStatus (GameLevel level, bool isCompleted)
	{
		//Only in case of level completion - need to unlock next level - sequential unlocking is assumed
		if(!isCompleted)
			return;

		if(_sharedInstance == null) {
			_sharedInstance = new GameLevelDataHelper();
		}
		if(_sharedInstance.ItemList.ContainsKey(level)) {
			_sharedInstance.ItemList[level].IsCompleted = isCompleted;
		}

		// The next level is the enum value one higher. A next value of 21 or more is skipped;
		// otherwise, completing the level with value 7 unlocks value 8 if the table has it.
		int nextLevel = ((int)level + 1);
		if(nextLevel < 21) {
			GameLevel levelKey = (GameLevel)nextLevel;
			if(_sharedInstance.ItemList.ContainsKey(levelKey)) {
				// Reached only with isCompleted true, so this always writes false and unlocks the
				// level; nothing here locks a level again.
				_sharedInstance.ItemList[levelKey].IsLocked = !isCompleted;
			}
		}

		// Saves after every completion, including a repeat of an already completed level.
		PersistenceManager.SaveGameLevelData(); 
	}

	/// <summary>
	/// Merges saved progress into the default table by level. Lock and completion flags, attempts,
	/// fish used, points and rating are copied from the saved data. Layout, obstacle, name, fish
	/// available, hits required and speed keep their built-in values. Saved levels missing from the
	/// table are ignored, a null list leaves the defaults untouched, and if a level appears twice
	/// the later entry wins.
	/// </summary>
	public static void RestoreGameLevelStatusFromDB (List<GameLevelData> gameLevelDataFromDB)
	{
		if(_sharedInstance == null) {
			_sharedInstance = new GameLevelDataHelper();
		}
		if(gameLevelDataFromDB != null) {
			foreach(GameLevelData gameLevelData in gameLevelDataFromDB) {
				if(_sharedInstance.ItemList.ContainsKey(gameLevelData.Level)) {
					// Fields are copied into the existing record rather than replacing it, so
					// references already handed out stay current.
					GameLevelData levelData = _sharedInstance.ItemList[gameLevelData.Level];
					levelData.IsLocked = gameLevelData.IsLocked;
					levelData.IsCompleted = gameLevelData.IsCompleted;
					levelData.NumberOfAttempts = gameLevelData.NumberOfAttempts;
					levelData.NumberOfFishUsed = gameLevelData.NumberOfFishUsed;
					levelData.RewardPoints = gameLevelData.RewardPoints;
					levelData.BonusPoints = gameLevelData.BonusPoints;
					levelData.TotalPoints = gameLevelData.TotalPoints;
					levelData.Rating = gameLevelData.Rating;
				}
			}
		}
	}
}
