using System;
using System.Collections;
using System.Collections.Generic;
using SelraLin;

/// <summary>
/// What the player owns: the bits and the bikes bought with them, kept in an encrypted data file
/// under persistentDataPath. Bike 0 is owned from the start.
/// </summary>
public class Purchasables : AyDataFile.Member
{
	#region Constants

	const string fileName = "purchases.dat";

	#endregion

	#region Member Fields

	public AyObservable<int> bits;

	private List<int> bikesPurchased;
	private AyDataFile dataFile;

	#endregion

	#region Initialization

	public Purchasables()
	{
		bits = new AyObservable<int>(0);
		bikesPurchased = new List<int>();
		dataFile = new AyDataFile(fileName, true, this);
	}
	#endregion

	#region Methods

	public void Load()
	{
		dataFile.Load();
	}

	public void Save()
	{
		dataFile.Save();
	}

	public bool IsBikePurchased(int index)
	{
		return bikesPurchased.Contains(index);
	}

	/// <summary>
	/// Kept in memory until the next Save.
	/// </summary>
	public void PurchaseBike(int index)
	{
		if(!bikesPurchased.Contains(index))
		{
			bikesPurchased.Add(index);
		}
	}

	/// <summary>
	/// Counts the bike owned from the start too.
	/// </summary>
	public int CalculateNumberOfBikePurchased()
	{
		return bikesPurchased.Count;
	}
	#endregion

	#region AyDataFile.Member

	public void OnSave(JSObject obj)
	{
		obj.Set("bits", bits.val);
		obj.Set("bikes", new ArrayList(bikesPurchased));
	}

	public void OnLoad(JSObject obj)
	{
		bits.val = obj.Get<int>("bits");

		bikesPurchased.Clear();
		foreach(object bike in obj.Get<ArrayList>("bikes"))
		{
			bikesPurchased.Add(Convert.ToInt32(bike));
		}
	}

	/// <summary>
	/// A new player has no bits and only bike 0.
	/// </summary>
	public void SetDefault(JSObject obj)
	{
		obj.Set("bits", 0);
		obj.Set("bikes", new ArrayList { 0 });
	}
	#endregion
}
