using UnityEngine;

/// <summary>
/// The bits store panel: a pack's button buys it through the store, the backend verifies the
/// purchase, and only then are the pack's bits added, saved and reported. The message box tells of
/// the purchase being verified and of one that failed.
/// </summary>
public class PurchaseBitsScreen : AyPanel
{
	#region Member Fields

	// One per pack, in LSInAppPurchasesStore.ItemName order.
	public UIButton[] packButtons;

	#endregion

	#region Unity Callbacks

	void Start()
	{
		for(int i = 0; i < packButtons.Length; i++)
		{
			LSInAppPurchasesStore.ItemName item = (LSInAppPurchasesStore.ItemName)i;
			packButtons[i].SetInputDelegate((ref POINTER_INFO ptr) =>
			{
				if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
				{
					BuyPack(item);
				}
			});
		}
	}
	#endregion

	#region IPanel

	public override void OnPanelDeactivate()
	{
		AySingleton<LSApplication>.instance.messageBoxContents = string.Empty;
	}
	#endregion

	#region Methods

	/// <summary>
	/// The store refuses at once when billing is unsupported or a purchase is still waiting.
	/// </summary>
	private void BuyPack(LSInAppPurchasesStore.ItemName item)
	{
		LSApplication app = AySingleton<LSApplication>.instance;
		app.messageBoxContents = "Verifying purchase...";
		bool sent = app.store.BuyItem(item, (PaymentResponse response) =>
		{
			if(response.succeeded)
			{
				AySingleton<BackendDispatcher>.instance.Dispatch(new ConfirmBitsPurchase(item, response, (bool verified) => OnVerified(item, verified)));
			}
			else
			{
				app.messageBoxContents = "Purchase failed";
			}
		});
		if(!sent)
		{
			app.messageBoxContents = "Purchase failed";
		}
	}

	private void OnVerified(LSInAppPurchasesStore.ItemName item, bool verified)
	{
		LSApplication app = AySingleton<LSApplication>.instance;
		if(verified)
		{
			// The pack's name tells its bits: BITS_5000 holds 5000.
			app.purchases.bits.val += int.Parse(item.ToString().Substring(5));
			app.purchases.Save();
			AySingleton<LSAnalytics>.instance.BitsPurchase(item);
		}
		app.messageBoxContents = verified ? string.Empty : "Purchase not verified";
	}
	#endregion
}
