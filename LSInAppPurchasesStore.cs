/// <summary>
/// The bits packs sold for money.
/// </summary>
public class LSInAppPurchasesStore : InAppPurchasesStore<LSInAppPurchasesStore.ItemName>
{
	#region Classes

	/// <summary>
	/// Each pack's name tells the bits it holds.
	/// </summary>
	public enum ItemName
	{
		BITS_1000,
		BITS_5000,
		BITS_12000
	}
	#endregion

	#region Inherited

	/// <summary>
	/// The packs, their prices and their store identifiers are a choice: nothing in the code fixes
	/// them. A bike costs up to 4000 bits (LSPrices).
	/// </summary>
	protected override void BuildItems()
	{
		AddItem(ItemName.BITS_1000, 0.99f, "bits_1000", "bits_1000");
		AddItem(ItemName.BITS_5000, 2.99f, "bits_5000", "bits_5000");
		AddItem(ItemName.BITS_12000, 4.99f, "bits_12000", "bits_12000");
	}
	#endregion
}
