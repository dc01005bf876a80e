/*
 * Generic catalog that maps enum values to PaymentMethod.ItemInfo and forwards purchases to a
 * single payment method. The constructor builds and activates that method, then calls the
 * subclass's BuildItems, which fills the dictionary through AddItem. OnApplicationExit deactivates
 * the method and drops the reference.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


using SelraLin;


public abstract class InAppPurchasesStore<TItemEnum> where TItemEnum : struct
{
	private PaymentMethod method;
	private Dictionary<TItemEnum, PaymentMethod.ItemInfo> itemDictionary;

    protected abstract void BuildItems();

	/// <summary>
	/// BuildItems runs from this base constructor after the dictionary exists, so the subclass's
	/// AddItem calls land in it before the subclass constructor body has run.
	/// </summary>
	public InAppPurchasesStore()
    {
        method = BuildPaymentMethod();
        method.Activate();
        
        itemDictionary = new Dictionary<TItemEnum, PaymentMethod.ItemInfo>(6);

        BuildItems();
    }

    /// <summary>
    /// Items that were never added cost 0.0f instead of throwing.
    /// </summary>
    public float GetCost(TItemEnum item)
    {
        if (itemDictionary.ContainsKey(item))
        {
            return itemDictionary[item].cost;
        }
        return 0.0f;
    }

    protected void AddItem(TItemEnum itemName, float cost, string iosId, string androidId)
    {
        // Adding the same enum value twice replaces the earlier entry; the value's ToString() name
        // is stored in the ItemInfo.
        itemDictionary[itemName] = new PaymentMethod.ItemInfo(cost, iosId, androidId, itemName.ToString());
    }

    public bool BuyItem(TItemEnum itemToBuy, Action<PaymentResponse> callback)
    {
		// Returns false for an item that was never added, without calling the payment method.
		if (!itemDictionary.ContainsKey(itemToBuy))
		{
			return false;
		}

		PaymentMethod.ItemInfo info = itemDictionary[itemToBuy];
        return method.BuyItem(info, callback);
    }

    private static PaymentMethod BuildPaymentMethod()
    {
        PaymentMethod method = null;

        method = new AndroidPaymentMethod();

        return method;
    }

    private void OnTestReturn(bool result)
    {
        Debug.Log("purchase test result: " + result);
    }

    public void OnApplicationExit()
    {
        method.Deactivate();
        method = null;
    }
}
