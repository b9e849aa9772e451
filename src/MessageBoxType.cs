/// <summary>
/// The button set a message box shows.
/// </summary>
public enum MessageBoxType
{
    Information,
    Confirm,
    PurchaseConfirm
}
