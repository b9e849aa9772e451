/*
 * Converts the game's level records, settings and state to and from JSON strings kept in Unity
 * PlayerPrefs, with one key per kind of data. Each Get method reads its key, deserializes it with
 * LitJson into a P-prefixed shape and copies the fields into the runtime type. Each Save method
 * copies the other way, serializes the shape and calls PlayerPrefs.Save so the write is flushed at
 * once. All members are static, and the three keys are the only shared state. In the stored
 * shapes, enums travel as Int32 and floats as double.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using LitJson;

public class PersistenceManager
{
	#region Private properties
	/// <summary>
	/// PlayerPrefs keys; changing one leaves data already stored under the old key unread.
	/// </summary>
	private static String GameLevelId = "GameLevel";
	private static String GameSettingsId = "GameSettings";
	private static String GameStateId = "GameState";

	#endregion
	#region Construction
	public PersistenceManager() 
	{

	}
	#endregion
	#region Public methods
	/// <summary>
	/// Returns null, not an empty list, when the key is missing, holds an empty string or decodes
	/// to an empty array, so callers must test for null. Malformed JSON is not caught here, so any
	/// exception from JsonMapper reaches the caller.
	/// </summary>
	public static List<GameLevelData> GetGameLevelData()
	{
		List<GameLevelData> gameLevelData = null;

		String jsonString = PlayerPrefs.GetString(PersistenceManager.GameLevelId);
		// PlayerPrefs.GetString yields an empty string for a missing key, so this test is what
		// separates a first launch from saved data.
		if((jsonString != null) && (jsonString != string.Empty))
		{
			PGameLevelData[] pGameLevelArray = JsonMapper.ToObject<PGameLevelData[]>(jsonString);
			if((pGameLevelArray != null) && (pGameLevelArray.Length > 0))
			{
				gameLevelData = new List<GameLevelData>();

				for(Int32 i = 0; i < pGameLevelArray.Length; i++)
				{
					GameLevelData gameLevelRecord = new GameLevelData();
					gameLevelRecord.Level = pGameLevelArray[i].Level;
					gameLevelRecord.IsLocked = pGameLevelArray[i].IsLocked;
					gameLevelRecord.IsCompleted = pGameLevelArray[i].IsCompleted;
					gameLevelRecord.NumberOfAttempts = pGameLevelArray[i].NumberOfAttempts;
					gameLevelRecord.NumberOfFishUsed = pGameLevelArray[i].NumberOfFishUsed;
					// The P-shapes hold these as double, which LitJson maps natively; the values
					// are narrowed back to float here.
					gameLevelRecord.RewardPoints = (float)pGameLevelArray[i].RewardPoints;
					gameLevelRecord.BonusPoints = (float)pGameLevelArray[i].BonusPoints;
					gameLevelRecord.TotalPoints = (float)pGameLevelArray[i].TotalPoints;
					gameLevelRecord.Rating = (float)pGameLevelArray[i].Rating;
					gameLevelData.Add(gameLevelRecord);
				}
			}
		}

		return gameLevelData;
	}
	/// <summary>
	/// Takes its input from GameLevelDataHelper rather than from a parameter and writes one JSON
	/// array of all its records. The dictionary keys are dropped, so each record's Level field is
	/// what identifies it on reload.
	/// </summary>
	public static void SaveGameLevelData()
	{
		Dictionary<GameLevel,GameLevelData> gameLevelData = GameLevelDataHelper.GetItemList();
		List<PGameLevelData> gameLevelArray = new List<PGameLevelData>();
		
		foreach(GameLevelData gameLevelRecord in gameLevelData.Values)
		{
			PGameLevelData pGameLevelData = new PGameLevelData();
			pGameLevelData.Level = gameLevelRecord.Level;
			pGameLevelData.IsLocked = gameLevelRecord.IsLocked;
			pGameLevelData.IsCompleted = gameLevelRecord.IsCompleted;
			pGameLevelData.NumberOfAttempts = gameLevelRecord.NumberOfAttempts;
			pGameLevelData.NumberOfFishUsed = gameLevelRecord.NumberOfFishUsed;
			pGameLevelData.RewardPoints = gameLevelRecord.RewardPoints;
			pGameLevelData.BonusPoints = gameLevelRecord.BonusPoints;
			pGameLevelData.TotalPoints = gameLevelRecord.TotalPoints;
			pGameLevelData.Rating = gameLevelRecord.Rating;
			gameLevelArray.Add(pGameLevelData);
		}
		
		// With no records nothing is written, so an earlier save stays in place instead of being
		// replaced by an empty array.
		if(gameLevelArray.Count > 0)
		{
			String jsonString = JsonMapper.ToJson(gameLevelArray.ToArray());
			PlayerPrefs.SetString(PersistenceManager.GameLevelId, jsonString);
			PlayerPrefs.Save();
		}
	}
	/// <summary>
	/// With nothing stored, the caller gets a freshly constructed GameSettings carrying that type's
	/// own defaults.
	/// </summary>
	public static GameSettings GetGameSettings()
	{
		GameSettings gameSettings = new GameSettings();

		String jsonString = PlayerPrefs.GetString(PersistenceManager.GameSettingsId);
		if((jsonString != null) && (jsonString != string.Empty))
		{
			PGameSettings pGameSettings = JsonMapper.ToObject<PGameSettings>(jsonString);
			gameSettings.MusicVolume = (float)pGameSettings.MusicVolume;
			gameSettings.SfxVolume = (float)pGameSettings.SfxVolume;
			gameSettings.IsMuteOn = pGameSettings.IsMuteOn;
		}

		return gameSettings;
	}
	/// <summary>
	/// A null argument is ignored and leaves the stored settings untouched.
	/// </summary>
	public static void SaveGameSettings(GameSettings gameSettings)
	{
		if (gameSettings != null)
		{
			PGameSettings pGameSettings = new PGameSettings();
			pGameSettings.MusicVolume = gameSettings.MusicVolume;
			pGameSettings.SfxVolume = gameSettings.SfxVolume;
			pGameSettings.IsMuteOn = gameSettings.IsMuteOn;
			
			String jsonString = JsonMapper.ToJson(pGameSettings);
			PlayerPrefs.SetString(PersistenceManager.GameSettingsId, jsonString);
			PlayerPrefs.Save();
		}
	}
	public static GameState GetGameState()
	{
		GameState gameState = new GameState();
		
		String jsonString = PlayerPrefs.GetString(PersistenceManager.GameStateId);
		if((jsonString != null) && (jsonString != string.Empty))
		{
			PGameState pGameState = JsonMapper.ToObject<PGameState>(jsonString);
			// The stored integer is cast straight back to GameLevel, so saved data depends on the
			// enum keeping the same numbering.
			gameState.CurrentGameLevel = (GameLevel)pGameState.CurrentGameLevel;
			gameState.GoldenFish = pGameState.GoldenFish;
			gameState.PurchasedFish = pGameState.PurchasedFish;
			gameState.SlowWheel = pGameState.SlowWheel;
			gameState.LazyScope = pGameState.LazyScope;
			DateTime lastReceivedDate;
			// If the text does not parse, the date keeps whatever value the new GameState gave it,
			// and no exception is thrown.
			if(DateTime.TryParse(pGameState.LastFreeFishRecievedDate,out lastReceivedDate))
			{
				gameState.LastFreeFishRecievedDate = lastReceivedDate;
			}
			gameState.LastFreeCoinsReceivedLevel = (GameLevel)pGameState.LastFreeCoinsReceivedLevel;
		}
		
		return gameState;
	}
	public static void SaveGameState(GameState gameState)
	{
		if (gameState != null)
		{
			PGameState pGameState = new PGameState();
			pGameState.CurrentGameLevel = (Int32)gameState.CurrentGameLevel;
			pGameState.GoldenFish = gameState.GoldenFish;
			pGameState.PurchasedFish = gameState.PurchasedFish;
			pGameState.SlowWheel = gameState.SlowWheel;
			pGameState.LazyScope = gameState.LazyScope;
			// The text comes from DateTime.ToString in the current culture, and GetGameState reads
			// it back with TryParse in the current culture. A change of culture between save and
			// load can leave the date unparsed and at its default.
			pGameState.LastFreeFishRecievedDate = gameState.LastFreeFishRecievedDate.ToString();
			pGameState.LastFreeCoinsReceivedLevel = (Int32)gameState.LastFreeCoinsReceivedLevel; 
			
			String jsonString = JsonMapper.ToJson(pGameState);
			PlayerPrefs.SetString(PersistenceManager.GameStateId, jsonString);
			PlayerPrefs.Save();
		}
	}
	#endregion
}
