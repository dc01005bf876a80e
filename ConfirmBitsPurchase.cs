/*
 * Asks the backend to verify a purchase by sending the lowercased platform name and the payment
 * response's verification data. It reports true on success or false on error to the optional
 * callback.
 */
using System;
using SelraLin;

public class ConfirmBitsPurchase : Command
{
	/// <summary>
	/// Used as a case label when LocalBackend picks a handler by command URL.
	/// </summary>
	public const string URL = "verify_purchase.php";

	LSInAppPurchasesStore.ItemName itemName;
	PaymentResponse response;
	Action<bool> responseCallback;

	public ConfirmBitsPurchase(LSInAppPurchasesStore.ItemName name, PaymentResponse resp, Action<bool> callback ) : base("http://prod.backend.example/verify_purchase.php")
	{
		this.itemName = name;
		this.response = resp;
		this.responseCallback = callback;
	}

	internal override void OnSuccess(JSObject data)
	{
		if(responseCallback != null)
		{
			responseCallback(true);
		}
	}

	internal override void OnError(string errorMsg)
	{
		// This override does not call the base, so failures are not logged.
		if(responseCallback != null)
		{
			responseCallback(false);
		}
	}

	protected override void AddParametersToRequest(Request req)
	{
		req.Add("platform", AyUtil.platform.ToString().ToLower());
		response.verification.AppendVerificationToRequest(req);
	}
}
