/*
 * Runs one level of the aiming game: Awake takes the shared game state and settings and subscribes
 * to weapon, projectile and input callbacks, and StartGame loads the current level's data, resets
 * every counter and starts the wheel, layout, mouse, obstacles and input. Fires, hits and misses
 * arrive as events that update the counters and the HUD, then call ValidateCurrentGameState. That
 * method either ends the level as a win after a short delay, or pauses and opens a
 * purchase-confirm dialog. The dialog's handlers continue with inventory balls, send the player to
 * the store, play a rewarded ad, or end the game as lost. _isGameInProgress gates both input and
 * validation and is cleared by every pause, stop and finish path.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class GameController : MonoBehaviour, IInputDelegate
{
    /// <summary>
    /// Raised by OnGameOver after StopGame has run, carrying whether the level was completed.
    /// </summary>
    public event EventHandler<GameOverEventArgs> GameOver;
    /// <summary>
    /// Raised when the player picks the store, either from the dialog's store button or by
    /// confirming the dialog with no inventory balls left.
    /// </summary>
    public event EventHandler<EventArgs> StoreSelected;

    #region Private variables
    private GameState _gameState;
    private GameSettings _gameSettings;
    /// <summary>
    /// Not read anywhere in this class.
    /// </summary>
    private bool _isActive = true;
    private bool _isGameInProgress;
    /// <summary>
    /// Set once the player continues with inventory balls; from then on each shot also takes one
    /// from _gameState.PurchasedFish. StartGame clears it.
    /// </summary>
    private bool _isPurchasedFishUsed;
    private bool _isLazyScopePowerUpUsed;
    private bool _isSlowWheelPowerUpUsed;
    private GameLevel _currentGameLevel;
    private ObstacleType _currentLevelObstacle;
    private LayoutLevel _currentLayoutLevel = LayoutLevel.Level1;
    private float _currentGameLevelSpeed;
    /// <summary>
    /// The size of the current batch of balls: the level's allowance at first, then the inventory
    /// count when the player continues with purchased balls.
    /// </summary>
    private int _numberOfFishAvailable;
    private int _numberOfHitsRequired;
    private int _numberOfHits;
    /// <summary>
    /// Recomputed in ValidateCurrentGameState from hits and misses, so it counts resolved shots,
    /// while _numberOfFishFired counts shots as they leave the weapon.
    /// </summary>
    private int _numberOfFishUsed;
    private int _numberOfFishMiss;
    private int _numberOfFishFired;
    /// <summary>
    /// The hit count at the moment purchased balls were taken, so hits from the earlier batch do
    /// not count against the new batch.
    /// </summary>
    private int _numberOfHitsBeforeUsingPurchasedFish;
    private const int kRewardGoldCoinsForWatchingVideos = 5;
    #endregion

    #region Inspector Properties
    public ObstacleMasterController ObstacleMasterController;
    public ProjectileMasterController ProjectileMasterController;
    public WeaponController WeaponController;
    public SpinningWheelController SpinningWheelController;
    public InputController InputController;
    public HUDController HUDController;
    public LayoutMasterController LayoutMasterController;
    public MessageBoxController MessageBoxController;
    public MouseController MouseController;
    public AudioClip MouseHitSound;
    public AudioClip GunFireSound;
    public Text CurrentLevelText;
    #endregion

    #region Unity Functions
    private void Awake()
    {
        // Keeps the device screen from dimming or sleeping while the level runs.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        _gameState = AppController.GetSharedInstance().GameState;
        _gameSettings = AppController.GetSharedInstance().GameSettings;

        // The input controller reports through IInputDelegate, so this object receives aim and
        // fire input.
        this.InputController.InputDelegate = this;
        this.WeaponController.WeaponFired += WeaponController_WeaponFired;
        this.ProjectileMasterController.ProjectileFired += ProjectileMasterController_ProjectileFired;
        this.ProjectileMasterController.ProjectileTargetHit += ProjectileMasterController_ProjectileTargetHit;
        this.ProjectileMasterController.ProjectileTargetMiss += ProjectileMasterController_ProjectileTargetMiss;
    }

    // Update is called once per frame
    void Update()
    {
    }
    #endregion

    #region IInputDelegate Functions
    /// <summary>
    /// Ignores all input while no game is in progress, such as during a pause, a dialog or the
    /// delay before game over. Firing takes precedence over aiming when both flags are set.
    /// </summary>
    void IInputDelegate.HandleInput(bool isAiming, bool isFiring, int direction)
    {
        if (!_isGameInProgress)
            return;

        if (isFiring)
        {
            this.WeaponController.Fire();
        }
        else if (isAiming)
        {
            this.WeaponController.Aim(direction);
        }
    }
    #endregion

    #region Private functions
    void WeaponController_WeaponFired(object sender, WeaponFiredEventArgs e)
    {
        // Counts the shot first and then clamps it. Example: with 5 balls available, a sixth fire
        // raises the count to 6, which is set back to 5, so no projectile is launched and no sound
        // plays.
        this._numberOfFishFired++;
        if (this._numberOfFishFired > this._numberOfFishAvailable)
        {
            this._numberOfFishFired = this._numberOfFishAvailable;
        }
        else
        {
            if (!_gameSettings.IsMuteOn)
                AudioController.GetSharedInstance().PlaySFX(GunFireSound, false);

            this.ProjectileMasterController.FireProjectile(e.Position, e.Rotation);
            if (_isPurchasedFishUsed)
            {
                _gameState.PurchasedFish--;
            }

            // The HUD is disabled as soon as the last ball of the batch leaves the weapon, even
            // though that shot has not yet hit or missed.
            if (this._numberOfFishFired == this._numberOfFishAvailable)
            {
                this.HUDController.DisableHUD();
            }
        }
        this.HUDController.UpdateFishStatus(this._numberOfFishFired, this._numberOfFishAvailable);
    }

    void ProjectileMasterController_ProjectileTargetMiss(object sender, EventArgs e)
    {
        // The HUD hit display is refreshed with unchanged numbers. The miss only counts through
        // the balls-used check in ValidateCurrentGameState.
        this._numberOfFishMiss++;
        this.HUDController.UpdateHitStatus(this._numberOfHits, this._numberOfHitsRequired);
        this.ValidateCurrentGameState();
    }

    void ProjectileMasterController_ProjectileTargetHit(object sender, EventArgs e)
    {
        this._numberOfHits++;

        if (!_gameSettings.IsMuteOn)
            AudioController.GetSharedInstance().PlaySFX(MouseHitSound, false);

        this.MouseController.PlayHitAnimation();

        // Hits are capped at the required number, so the HUD never shows more than, for example,
        // 3/3.
        if (this._numberOfHits > this._numberOfHitsRequired)
        {
            this._numberOfHits = this._numberOfHitsRequired;
        }
        this.HUDController.UpdateHitStatus(this._numberOfHits, this._numberOfHitsRequired);
        this.ValidateCurrentGameState();
    }

    void ProjectileMasterController_ProjectileFired(object sender, EventArgs e)
    {
        this.HUDController.UpdateFishStatus(this._numberOfFishFired, this._numberOfFishAvailable);
    }

    /// <summary>
    /// Each dialog handler removes all three subscriptions before acting. ValidateCurrentGameState
    /// and UsePurchasedFishAndResume add them again every time they open the dialog, and leaving
    /// them attached would make later dialogs call these handlers more than once.
    /// </summary>
    void MessageBoxController_StoreSelected(object sender, EventArgs e)
    {
        MessageBoxController.DialogClosed -= MessageBoxController_DialogClosed;
        MessageBoxController.StoreSelected -= MessageBoxController_StoreSelected;
        MessageBoxController.UnityAdsSelected -= MessageBoxController_UnityAdsSelected;
        MessageBoxController.Hide();
        this.OnStoreSelected();
    }

    void MessageBoxController_UnityAdsSelected(object sender, EventArgs e)
    {
        MessageBoxController.DialogClosed -= MessageBoxController_DialogClosed;
        MessageBoxController.StoreSelected -= MessageBoxController_StoreSelected;
        MessageBoxController.UnityAdsSelected -= MessageBoxController_UnityAdsSelected;
        MessageBoxController.Hide();
        ShowUnityAds();
    }

    void MessageBoxController_DialogClosed(object sender, MessageBoxEventArgs e)
    {
        MessageBoxController.DialogClosed -= MessageBoxController_DialogClosed;
        MessageBoxController.StoreSelected -= MessageBoxController_StoreSelected;
        MessageBoxController.UnityAdsSelected -= MessageBoxController_UnityAdsSelected;
        MessageBoxController.Hide();

        // OK with inventory balls starts a fresh batch. Misses and fired counts are reset, the
        // current hit total is recorded as the baseline, and the whole inventory becomes the new
        // allowance before the game resumes. OK with no inventory opens the store instead, and
        // cancel ends the game as lost.
        if (e.IsOKSelected)
        {
            if (this._gameState.PurchasedFish > 0)
            {
                this._isPurchasedFishUsed = true;
                this._numberOfFishUsed = 0;
                this._numberOfFishMiss = 0;
                this._numberOfFishFired = 0;
                this._numberOfHitsBeforeUsingPurchasedFish = this._numberOfHits;
                this._numberOfFishAvailable = this._gameState.PurchasedFish;

                this.HUDController.UpdateFishStatus(this._numberOfFishUsed, this._numberOfFishAvailable);

                this.ResumeGame();
            }
            else
            {
                this.OnStoreSelected();
            }
        }
        else
        {
            this.OnGameOver(false);
        }
    }

    /// <summary>
    /// Closing the "not available" information box opens the purchase-confirm dialog again, so the
    /// player can choose another option.
    /// </summary>
    void MessageBoxController_InfoDialogClosed(object sender, MessageBoxEventArgs e)
    {
        MessageBoxController.DialogClosed -= MessageBoxController_InfoDialogClosed;
        MessageBoxController.Hide();
        this.UsePurchasedFishAndResume();
    }

    void ValidateCurrentGameState()
    {
        // This is a no-op while paused or finished, so events that arrive after a win or during a
        // dialog cannot trigger a second game over or another dialog.
        if (!_isGameInProgress)
            return;

        // Example: 5 balls and 3 hits required. After 2 hits and 3 misses, used = (2 - 0) + 3 = 5,
        // which meets the allowance, so the dialog opens. If the player continues with 4 inventory
        // balls, the baseline becomes 2 and misses go back to 0. One more hit then gives 3 hits in
        // total and wins the level.
        this._numberOfFishUsed = (this._numberOfHits - this._numberOfHitsBeforeUsingPurchasedFish) + this._numberOfFishMiss;

        if (this._numberOfHits >= this._numberOfHitsRequired)
        {
            // Game Completed
            _isGameInProgress = false;
            this.HUDController.DisableHUD();
            // The level counts as won here, but GameOver is raised only after DelayedGameOver's
            // 0.75 second wait.
            StartCoroutine(DelayedGameOver());
        }
        else if (this._numberOfFishUsed >= this._numberOfFishAvailable)
        {
            // Stops a second dialog from opening when several misses arrive while one is already
            // showing.
            if (this.MessageBoxController.IsVisible)
                return;

            this.PauseGame();

            if (this._gameState.PurchasedFish > 0)
            {
                this.MessageBoxController.Message = "DON'T GIVE UP" + Environment.NewLine + Environment.NewLine + "CONTINUE USING YOUR INVENTORY BALLS = " + this._gameState.PurchasedFish.ToString() + Environment.NewLine;
            }
            else
            {
                // The game state is saved only in the branch where no inventory balls remain.
                PersistenceManager.SaveGameState(_gameState);
                this.MessageBoxController.Message = "DON'T GIVE UP" + Environment.NewLine + Environment.NewLine + "GET MORE BALLS TO CONTINUE" + Environment.NewLine +
                                                    "YOU CAN WATCH A VIDEO FOR FREE COINS" + Environment.NewLine;
            }

            MessageBoxController.DialogClosed += MessageBoxController_DialogClosed;
            MessageBoxController.StoreSelected += MessageBoxController_StoreSelected;
            MessageBoxController.UnityAdsSelected += MessageBoxController_UnityAdsSelected;
            // The dialog's outcome goes to DialogClosed (OK or cancel), StoreSelected or
            // UnityAdsSelected, and each of these unsubscribes all three.
            MessageBoxController.Show(MessageBoxType.PurchaseConfirm);
        }
    }

    IEnumerator DelayedGameOver()
    {
        yield return new WaitForSeconds(0.75f);
        OnGameOver(true);
    }

    private void OnStoreSelected()
    {
        if (StoreSelected != null)
        {
            StoreSelected(this, EventArgs.Empty);
        }
    }

    private void OnGameOver(bool isCompleted)
    {
        this._isGameInProgress = false;
        // StopGame runs before listeners are told, so the scene is already halted when GameOver
        // handlers run.
        this.StopGame();

        if (isCompleted == true)
        {
            // Only a completed level updates its stored status. A loss leaves it unchanged.
            GameLevelDataHelper.UpdateLevelStatus(this._currentGameLevel, isCompleted);
        }

        if (GameOver != null)
        {
            GameOverEventArgs eventArgs = new GameOverEventArgs(isCompleted);
            GameOver(this, eventArgs);
        }
    }

    private void ShowUnityAds()
    {
        if (Advertisement.IsReady())
        {
            // Shows an ad with no placement id. The outcome comes back asynchronously in
            // HandleShowResult.
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show(null, options);
        }
        else
        {
            // When no ad is ready, an information box is shown instead. Closing it leads to
            // MessageBoxController_InfoDialogClosed, which reopens the purchase dialog.
            this.MessageBoxController.Message = "THIS OPTION IS NOT AVAILABLE NOW. TRY AFTER SOME TIME.";
            MessageBoxController.DialogClosed += MessageBoxController_InfoDialogClosed;
            MessageBoxController.Show(MessageBoxType.Information);
        }
    }

    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                // Only a fully watched ad adds the gold reward, which is saved immediately. Both
                // Finished and Skipped then reopen the purchase-confirm dialog.
                this._gameState.GoldenFish += kRewardGoldCoinsForWatchingVideos;
                PersistenceManager.SaveGameState(_gameState);
                this.UsePurchasedFishAndResume();
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                this.UsePurchasedFishAndResume();
                break;
            case ShowResult.Failed:
                this.MessageBoxController.Message = "THIS OPTION IS NOT AVAILABLE NOW. TRY AFTER SOME TIME.";
                MessageBoxController.DialogClosed += MessageBoxController_InfoDialogClosed;
                MessageBoxController.Show(MessageBoxType.Information);
                break;
        }
    }
    #endregion

    #region Public functions
    public void StartGame()
    {
        GameLevelData levelData = GameLevelDataHelper.GetItemData(_gameState.CurrentGameLevel);
        // If no data exists for the stored level, nothing is started and the previous state is
        // left as it was.
        if (levelData != null)
        {
            // Every counter, the purchased-ball flag and both once-per-level power-up flags are
            // reset here, so ReStartGame gives a clean level.
            this._isPurchasedFishUsed = false;
            this._currentGameLevel = levelData.Level;
            CurrentLevelText.text = "LEVEL " + ((int)this._currentGameLevel).ToString();
            this._currentGameLevelSpeed = levelData.Speed;
            this._currentLayoutLevel = levelData.Layout;
            this._currentLevelObstacle = levelData.LevelObstacle;
            this._numberOfFishAvailable = levelData.NumberOfFishAvailable;
            this._numberOfHitsRequired = levelData.NumberOfHitsRequired;
            this._numberOfFishUsed = 0;
            this._numberOfHits = 0;
            this._numberOfHitsBeforeUsingPurchasedFish = 0;
            this._numberOfFishMiss = 0;
            this._numberOfFishFired = 0;
            this._isLazyScopePowerUpUsed = false;
            this._isSlowWheelPowerUpUsed = false;

            //Apply Game Level Speed
            this.SpinningWheelController.Speed = this._currentGameLevelSpeed;
            this.LayoutMasterController.MovementSpeed = levelData.Speed;

            this.LayoutMasterController.Show(levelData.Layout);
            this.HUDController.UpdateHitStatus(this._numberOfHits, this._numberOfHitsRequired);
            this.HUDController.UpdateFishStatus(this._numberOfFishUsed, this._numberOfFishAvailable);
            this.HUDController.EnableHUD();
            this.HUDController.EnablePowerups();

            //Wheel
            this.SpinningWheelController.DisableSlowWheel();
            this.SpinningWheelController.StartSpin();

            //Mouse
            this.MouseController.AnimationSpeed = this._currentGameLevelSpeed;
            this.MouseController.StartAnimation();

            //Obstacles
            if (this._currentLevelObstacle != ObstacleType.None)
            {
                this.ObstacleMasterController.StartSpawning(this._currentLevelObstacle);
            }

            //Disable LazyScope
            this.WeaponController.DisableLazyScope();
            // Input is enabled and _isGameInProgress is set only after the wheel, layout, mouse,
            // obstacles and weapon are configured, so no shot is handled against a
            // half-initialised level.
            this.WeaponController.Reset();

            //Finish up
            this.InputController.EnableInput();
            this._isGameInProgress = true;
        }
    }

    public void PauseGame()
    {
        // Clearing the flag makes HandleInput and ValidateCurrentGameState ignore events while
        // paused.
        this._isGameInProgress = false;
        this.LayoutMasterController.Pause();
        this.MouseController.PauseAnimation();
        this.SpinningWheelController.StopSpin();
        this.ObstacleMasterController.Pause();
        this.HUDController.DisableHUD();
        this.InputController.DisableInput();
        this.ProjectileMasterController.Pause();
    }

    public void ResumeGame()
    {
        this.InputController.EnableInput();
        this.ProjectileMasterController.Resume();
        this.LayoutMasterController.Resume();
        this.MouseController.ResumeAnimation();
        this.SpinningWheelController.StartSpin();
        this.ObstacleMasterController.Resume();
        // The flag must be set before ValidateCurrentGameState, which returns at once when no game
        // is in progress. Validating right away re-checks the counters against the new batch.
        this._isGameInProgress = true;
        this.HUDController.EnableHUD();
        this.ValidateCurrentGameState();
    }

    public void StopGame()
    {
        this._isGameInProgress = false;
        this.ProjectileMasterController.Stop();
        this.InputController.DisableInput();
        this.HUDController.DisableHUD();
        this.MouseController.StopAnimation();
        this.SpinningWheelController.StopSpin();
        this.ObstacleMasterController.StopSpawning();
        this.LayoutMasterController.Hide();
        this.WeaponController.DisableLazyScope();
        this._isGameInProgress = false;
    }

    public void ReStartGame()
    {
        this.StopGame();
        this.StartGame();
    }

    /// <summary>
    /// Despite its name, this method does not take any balls. It reopens the purchase-confirm
    /// dialog with the same wording as ValidateCurrentGameState, and the balls are taken only if
    /// the player presses OK.
    /// </summary>
    public void UsePurchasedFishAndResume()
    {

        if (this._gameState.PurchasedFish > 0)
        {
            
            this.MessageBoxController.Message = "DON'T GIVE UP" + Environment.NewLine + Environment.NewLine + "CONTINUE USING YOUR INVENTORY" + Environment.NewLine +
                                                 "BALLS = " + this._gameState.PurchasedFish.ToString() + Environment.NewLine;
        }
        else
        {
            this.MessageBoxController.Message = "DON'T GIVE UP" + Environment.NewLine + Environment.NewLine + "GET MORE BALLS TO CONTINUE" + Environment.NewLine +
                                                "YOU CAN WATCH A VIDEO FOR FREE COINS" + Environment.NewLine;
        }

        MessageBoxController.DialogClosed += MessageBoxController_DialogClosed;
        MessageBoxController.StoreSelected += MessageBoxController_StoreSelected;
        MessageBoxController.UnityAdsSelected += MessageBoxController_UnityAdsSelected;
        MessageBoxController.Show(MessageBoxType.PurchaseConfirm);
    }

    public void ActivateLazyScopePowerUp()
    {
        // Each power-up can be used once per level. StartGame resets the flag, and each use takes
        // one item from the inventory and saves the state before the effect is applied.
        if (!_isLazyScopePowerUpUsed)
        {
            _isLazyScopePowerUpUsed = true;
            this._gameState.LazyScope--;
            PersistenceManager.SaveGameState(_gameState);
            this.WeaponController.EnableLazyScope();
        }
    }

    public void ActivateSlowWheelPowerUp()
    {
        if (!_isSlowWheelPowerUpUsed)
        {
            _isSlowWheelPowerUpUsed = true;
            this._gameState.SlowWheel--;
            PersistenceManager.SaveGameState(_gameState);
            // The slow-wheel effect is applied both to the wheel and to the mouse animation.
            this.SpinningWheelController.EnableSlowWheel();
            this.MouseController.ApplySlowWheelEffect();
        }
    }

    public void UpdateSpeedValuesTemp()
    {

    }
    #endregion
}
