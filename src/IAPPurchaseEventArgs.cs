/*
 * Event data carrying a product id and a message string.
 */
using System;

public class IAPPurchaseEventArgs : EventArgs
{
    public string ProductId;
    public string Message;

    public IAPPurchaseEventArgs()
    {
    }
}
