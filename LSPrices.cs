/*
 * Static price lookups: a bike's cost depends on how many bikes the player already owns, and a
 * powerup's cost depends on its type.
 */
using UnityEngine;

static public class LSPrices
{
	public const int powerupCost = 500;
	public const int powerupQty = 1;
	public const int oneMoreTryCost = 1500;
	static private Purchasables purchases = null;
    static private int[] bikeCosts = null;
	/// <summary>
	/// The purchases reference and the cost table are both filled on the first call. Example: with
	/// 2 bikes purchased, the next one costs bikeCosts[2] = oneMoreTryCost = 1500; with 4 or more,
	/// the cost is 0.
	/// </summary>
	static public int GetBikeCost(int index)
	{
		if (purchases == null)
		{
			purchases = AySingleton<LSApplication>.instance.purchases;
		}
        if (bikeCosts == null)
        {
            bikeCosts = new int[4];
            bikeCosts[0] = 0;
            bikeCosts[1] = powerupCost;
            bikeCosts[2] = oneMoreTryCost;
            bikeCosts[3] = 4000;
        }
        int bikesPurchased = purchases.CalculateNumberOfBikePurchased();
        if (bikesPurchased < 4)
        {
            return bikeCosts[bikesPurchased];
        }

        return 0;
	}

    static public int GetPowerupCost(PowerupType type)
    {
        int cost = 0;
        // Types without a case cost 0.
        switch (type)
        {
            case PowerupType.Acceleration:
                {
                    cost = 200;
                    break;
                }
            case PowerupType.Jump:
                {
                    cost = 100;
                    break;
                }
            case PowerupType.NumOf:
                {
                    cost = 400;
                    break;
                }
            case PowerupType.Juggernaut:
                {
                    cost = powerupCost;
                    break;
                }
        }

        return cost;
    }
};
