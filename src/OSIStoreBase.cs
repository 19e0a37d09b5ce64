/*
 * Abstract store base: concrete subclasses must implement purchase restoring and buying by
 * identifier.
 */
using UnityEngine;

public abstract class OSIStoreBase : OSIControllerBase
{
    public abstract void RequestRestorePurchases();
    public abstract void RequestBuy(string _id);
}
