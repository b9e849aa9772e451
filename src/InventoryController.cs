/*
 * Shows the inventory dialog and checks the fish count the player enters against stock. Show
 * resets the entry to "0" and reveals the count section only when play is in progress; OK then
 * compares the entry with the purchased-fish count in the shared GameState. Too high an entry
 * shows a message box, whose close handler detaches itself and hides the box; otherwise
 * DialogClosed is raised for the caller.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class InventoryController : MonoBehaviour
{
    // PRIVATE MEMBERS
    private GameState _gameState;
    private bool _isGamePlayInProgress;

    // PUBLIC MEMBERS

    public MessageBoxController MessageBoxController;

    public GameObject InventoryScreenGameObject;
    public GameObject FishCountInputSectionGameObject;
    public GameObject StoreButtonGameObject;
    public InputField FishCountInputField;

    public int SelectedFishCount
    {
        get
        {
            int fishCount;
            // Text that is not a whole int, such as an empty field or "abc", counts as 0.
            return int.TryParse(FishCountInputField.text, out fishCount) ? fishCount : 0;
        }
    }

    // DELEGATES AND EVENTS

    public event EventHandler<EventArgs> DialogClosed;
    public event EventHandler<EventArgs> StoreSelected;

    // MONOBHEAVIOUR

    // Start is called before the first frame update
    void Start()
    {
        _gameState = AppController.GetSharedInstance().GameState;
    }

    // Update is called once per frame
    void Update()
    {
    }

    // EVENT HANDLERS

    private void MessageBoxController_DialogClosed(object sender, MessageBoxEventArgs e)
    {
        // Removed here on close, pairing with the add made when the box is shown.
        MessageBoxController.DialogClosed -= MessageBoxController_DialogClosed;
        MessageBoxController.Hide();
    }

    private void OnOKSelected()
    {
        if (DialogClosed != null)
        {
            DialogClosed(this, EventArgs.Empty);
        }
    }

    private void OnStoreSelected()
    {
        if (StoreSelected != null)
        {
            StoreSelected(this, EventArgs.Empty);
        }
    }

    // PUBLIC METHODS

    public void Show(bool isGamePlayInProgress = false)
    {
        _isGamePlayInProgress = isGamePlayInProgress;
        // The entry resets to "0" on every show, and the count section is visible only during
        // play.
        FishCountInputField.text = "0";

        if (_isGamePlayInProgress == true)
        {
            FishCountInputSectionGameObject.SetActive(true);
        }
        else
        {
            FishCountInputSectionGameObject.SetActive(false);
        }

        InventoryScreenGameObject.SetActive(true);
    }

    public void Hide()
    {
        InventoryScreenGameObject.SetActive(false);
    }

    // UI CONTROL EVENT HANDLERS

    public void OKButtonSelected()
    {
        if (_isGamePlayInProgress == true)
        {
            // Example: with 3 purchased fish, an entry of 5 shows the warning and keeps the dialog
            // open, while an entry of 3 raises DialogClosed. This uses _gameState from Start.
            if (_gameState.PurchasedFish < SelectedFishCount)
            {
                MessageBoxController.DialogClosed += MessageBoxController_DialogClosed;
                MessageBoxController.Message = "NOT ENOUGH FISH BALLS IN STOCK! ENTER A LOWER NUMBER.";
                MessageBoxController.Show(MessageBoxType.Information);
            }
            else
            {
                OnOKSelected();
            }
        }
        else
        {
            // Outside play, OK closes without checking stock.
            OnOKSelected();
        }
    }

    public void StoreButtonSelected()
    {
        OnStoreSelected();
    }
}
