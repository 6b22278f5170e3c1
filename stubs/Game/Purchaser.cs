/*
 * Stand-in for the in-app store (Purchaser; not its code), with only what the game calls. It sits
 * on the GameController object. No store can be reached here: every purchase answers unpaid and a
 * restore finds nothing.
 */
using System;
using UnityEngine;

public class Purchaser : MonoBehaviour
{
    /// <summary>Buys a product; onResult gets 1 when it was paid and 0 when not. Here it never is.</summary>
    public void DoIapPurchase(int productIndex, Action<int> onResult)
    {
        onResult(0);
    }

    /// <summary>Restores the earlier purchases; onFinished, if given, gets whether any was found.
    /// None is.</summary>
    public void RestorePurchases(Action<bool> onFinished)
    {
        if (onFinished != null)
        {
            onFinished(false);
        }
    }
}
