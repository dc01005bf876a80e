/*
 * Adapts the IABAndroidManager and IABAndroid billing events to the PaymentMethod base class.
 * Activate creates the manager GameObject, subscribes the handlers and starts a
 * billing-availability check. SendItemRequest starts a purchase only after billing has been
 * reported as supported and while no earlier purchase is pending. The waitingForPurchaseResponse
 * flag is the shared state: it is set when a purchase starts and cleared by the verified,
 * cancelled and failed handlers, so at most one purchase is in flight. A verified purchase is
 * reported through OnPurchaseSuccess with a Verification that carries the raw JSON and signature
 * into a later Request.
 */
using UnityEngine;

using SelraLin;


public class AndroidPaymentMethod : PaymentMethod
{
	/// <summary>
	/// Keeps the JSON and signature exactly as the billing event delivered them, so they can be
	/// added to a request unchanged as the "sig" and "data" fields.
	/// </summary>
	private class Verification : PaymentResponse.PurchaseVerification
	{
		private string data;
		private string sig;

		public Verification(string json, string signature)
		{
			data = json;
			sig = signature;
		}

		// PaymentResponse.PurchaseVerification

		public void AppendVerificationToRequest(Request req)
		{
			req.Add("sig", sig);
			req.Add("data", data);
		}
	}

	/// <summary>
	/// Stays false until billingSupportedEvent reports support, so purchases requested right after
	/// Activate are refused.
	/// </summary>
	bool canBuyThings = false;
	GameObject androidManagerObject = null;
	private bool waitingForPurchaseResponse = false;
	
	public AndroidPaymentMethod() : base() {}

	// PaymentMethod

	public override void Activate()
	{
        androidManagerObject = new GameObject("IABAndroidManager", typeof(IABAndroidManager));

		// Listen to all IABAndroidManager events
		IABAndroidManager.billingSupportedEvent += billingSupportedEvent;
		IABAndroidManager.purchaseSignatureVerifiedEvent += purchaseSignatureVerifiedEvent;
		IABAndroidManager.purchaseSucceededEvent += purchaseSucceededEvent;
		IABAndroidManager.purchaseCancelledEvent += purchaseCancelledEvent;
		IABAndroidManager.purchaseRefundedEvent += purchaseRefundedEvent;
		IABAndroidManager.purchaseFailedEvent += purchaseFailedEvent;
		IABAndroidManager.transactionsRestoredEvent += transactionsRestoredEvent;
		IABAndroidManager.transactionRestoreFailedEvent += transactionRestoreFailedEvent;

		// LightSpeeder Public Key
		IABAndroid.init("GOOGLE_PLAY_PUBLIC_KEY_PLACEHOLDER");

		// starts a check for billing availability
		IABAndroid.startCheckBillingAvailableRequest();

		Debug.Log("Android store init");
	}

	/// <summary>
	/// Removes each of the eight handlers that Activate added; calling Activate twice without
	/// Deactivate in between would subscribe every handler twice.
	/// </summary>
	public override void Deactivate()
	{
		IABAndroidManager.billingSupportedEvent -= billingSupportedEvent;
		IABAndroidManager.purchaseSignatureVerifiedEvent -= purchaseSignatureVerifiedEvent;
		IABAndroidManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		IABAndroidManager.purchaseCancelledEvent -= purchaseCancelledEvent;
		IABAndroidManager.purchaseRefundedEvent -= purchaseRefundedEvent;
		IABAndroidManager.purchaseFailedEvent -= purchaseFailedEvent;
		IABAndroidManager.transactionsRestoredEvent -= transactionsRestoredEvent;
		IABAndroidManager.transactionRestoreFailedEvent -= transactionRestoreFailedEvent;
	}

	/// <summary>
	/// Returns false without contacting the store when billing is unsupported or a purchase is
	/// pending. Otherwise it starts the purchase and marks it pending until one of the result
	/// handlers clears the flag.
	/// </summary>
	protected override bool SendItemRequest(ItemInfo item)
	{
		bool requestSent = false;
		if (canBuyThings && !waitingForPurchaseResponse)
		{
			IABAndroid.purchaseProduct(item.storeIdentifier);
			waitingForPurchaseResponse = true;
			requestSent = true;
		}

		return requestSent;
	}

	void billingSupportedEvent(bool isSupported)
	{
		Debug.Log("P31EL:: billingSupportedEvent: "+isSupported);
		canBuyThings = isSupported;
	}

	// fires for each purchase
	void purchaseSignatureVerifiedEvent(string jsonString, string signature)
	{
		Debug.Log("P31EL:: purchaseSignatureVerifiedEvent. json: " + jsonString + ", signature: " + signature);
		JSObject order = JSObject.FromJSON(jsonString);
		// Only the first entry of the "orders" array is read, so its productId is the one reported
		// as purchased.
		JSObject item = order["orders"][0];
		string iapId = item.Get<string>("productId");
		OnPurchaseSuccess(iapId, new Verification(jsonString, signature));
		waitingForPurchaseResponse = false;
	}

	/// <summary>
	/// Only logs; success is reported from purchaseSignatureVerifiedEvent instead, which is also
	/// where the pending flag is cleared.
	/// </summary>
	void purchaseSucceededEvent(string productId)
	{
		Debug.Log("P31EL:: purchaseSucceededEvent: " + productId);
	}

	void purchaseCancelledEvent(string productId)
	{
		Debug.Log("P31EL:: purchaseCancelledEvent: " + productId);
		OnPurchaseCancel(productId);
		waitingForPurchaseResponse = false;
	}

	void purchaseRefundedEvent(string productId)
	{
		Debug.Log("P31EL:: purchaseRefundedEvent: " + productId);
	}

	void purchaseFailedEvent(string productId)
	{
		Debug.Log("P31EL:: purchaseFailedEvent: " + productId);
		OnPurchaseFail(productId);
		waitingForPurchaseResponse = false;
	}

	void transactionsRestoredEvent()
	{
		Debug.Log("P31EL:: transactionsRestoredEvent");
	}

	void transactionRestoreFailedEvent(string error)
	{
		Debug.Log("P31EL:: transactionRestoreFailedEvent: " + error);
	}
}
