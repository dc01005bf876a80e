using UnityEngine;

/// <summary>
/// The powerups store shown before a level is played again: a powerup's button buys it with bits
/// for a slot of the next round (its play button is a PanelButton to the game).
/// </summary>
public class PowerupScreen : MonoBehaviour
{
	#region Member Fields

	// Indexed by PowerupType, the fire ring at NumOf; a powerup with no button is not sold.
	public UIButton[] powerupButtons;

	#endregion

	#region Unity Callbacks

	void Start()
	{
		for(int i = 0; i < powerupButtons.Length; i++)
		{
			PowerupType type = (PowerupType)i;
			if(powerupButtons[i] != null)
			{
				powerupButtons[i].SetInputDelegate((ref POINTER_INFO ptr) =>
				{
					if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
					{
						BuyPowerup(type);
					}
				});
			}
		}
	}
	#endregion

	#region Methods

	/// <summary>
	/// Nothing is bought with too few bits or with every slot of the next round filled.
	/// </summary>
	private void BuyPowerup(PowerupType type)
	{
		Purchasables purchases = AySingleton<LSApplication>.instance.purchases;
		TelvetroGameMode gameMode = AySingleton<GameMode>.instance as TelvetroGameMode;
		int cost = LSPrices.GetPowerupCost(type);
		if(purchases.bits.val >= cost && gameMode.FillSlot(type, purchases.CalculateNumberOfBikePurchased()))
		{
			purchases.bits.val -= cost;
			purchases.Save();
			AySingleton<LSAnalytics>.instance.PowerupPurchase(type);
		}
	}
	#endregion
}
