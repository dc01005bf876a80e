using System;

/// <summary>
/// A store's way of taking payment: a subclass sends the item request to its store and hands the
/// store's answer to OnPurchaseSuccess, OnPurchaseCancel or OnPurchaseFail, which pass it on to the
/// buyer.
/// </summary>
public abstract class PaymentMethod
{
	#region Classes

	public class ItemInfo
	{
		public float cost;
		public string storeIdentifier;

		/// <summary>
		/// The store identifier is the one of the platform the app runs on; the stores know the item
		/// by it, not by its name.
		/// </summary>
		public ItemInfo(float cost_, string iosId, string androidId, string name)
		{
			cost = cost_;
			storeIdentifier = (AyUtil.platform == AyUtil.AyPlatform.IOS)? iosId : androidId;
		}
	}
	#endregion

	#region Member Fields

	private Action<PaymentResponse> purchaseCallback;

	#endregion

	#region Methods

	public abstract void Activate();

	public abstract void Deactivate();

	/// <summary>
	/// False when the store takes no request now.
	/// </summary>
	protected abstract bool SendItemRequest(ItemInfo item);

	/// <summary>
	/// False when the store refuses the request (billing unsupported, or a purchase still waiting
	/// for its answer); otherwise the callback gets the store's answer. The callback is kept before
	/// the request goes out, since a store may answer at once.
	/// </summary>
	public bool BuyItem(ItemInfo item, Action<PaymentResponse> callback)
	{
		Action<PaymentResponse> waitingCallback = purchaseCallback;
		purchaseCallback = callback;

		bool requestSent = SendItemRequest(item);
		if(!requestSent)
		{
			purchaseCallback = waitingCallback;
		}
		return requestSent;
	}

	protected void OnPurchaseSuccess(string productId, PaymentResponse.PurchaseVerification verification)
	{
		Respond(new PaymentResponse(true, verification));
	}

	protected void OnPurchaseCancel(string productId)
	{
		Respond(new PaymentResponse(false, null));
	}

	protected void OnPurchaseFail(string productId)
	{
		Respond(new PaymentResponse(false, null));
	}

	/// <summary>
	/// An answer with no purchase waiting for it (such as a restored one) goes nowhere.
	/// </summary>
	private void Respond(PaymentResponse response)
	{
		Action<PaymentResponse> callback = purchaseCallback;
		purchaseCallback = null;

		if(callback != null)
		{
			callback(response);
		}
	}
	#endregion
}
