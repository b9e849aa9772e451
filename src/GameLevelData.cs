/* GameLevelData Class is used to store the game level related info */
using UnityEngine;

/// <summary>
/// Mutable record; GameLevelDataHelper hands out shared instances, so edits change the live level
/// table.
/// </summary>
public class GameLevelData {

	public GameLevel	Level;				// the game level
	public LayoutLevel	Layout;				// the layout number 
	public ObstacleType	LevelObstacle;		// the obstacle type
	public string 		Name;				// the level name - currently not used
	public bool			IsLocked;			// if the level is locked
	public bool			IsCompleted;		// if the level is completed

	/// <summary>
	/// Only progress fields from here down are restored from storage. NumberOfFishAvailable,
	/// NumberOfHitsRequired, Speed and the fields above come from code defaults.
	/// </summary>
	public int			NumberOfAttempts;	// the number of attempts to complete the level
	public int			NumberOfFishAvailable; // the number of fish balls available for the level - cumulative
	public int			NumberOfFishUsed;	// the number of fish balls used to complete the level
	public int			NumberOfHitsRequired; // the number of hits required to defeat a cat(1-4 cats)
	public float		RewardPoints;		// the points for completing the level
	public float		BonusPoints;		// the bonus points for accuracy and completing the level with less fish balls used
	public float		TotalPoints;		// the total points available for the level = reward + bonus
	public float		Rating;				// the accuracy of defeating cats * 100 / number of attempts
	public float		Speed;				// used to control extent of speed of bullet

}
