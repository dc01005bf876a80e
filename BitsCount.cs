using UnityEngine;

/// <summary>
/// This class is justused to display the number of bits the player has realtime
/// </summary>
public class BitsCount : MonoBehaviour
{
	#region Unity Callbacks

	/// <summary>
	/// Registers the observer and also sets the label to the current value straight away.
	/// </summary>
	void Start()
	{
		AySingleton<LSApplication>.instance.purchases.bits.AddObserverAndInit(OnBitsChange);
	}
	
	/// <summary>
	/// Removes the observer so the bits value does not keep calling into a destroyed object.
	/// </summary>
	void OnDestroy()
	{
		AySingleton<LSApplication>.instance.purchases.bits.RemoveObserver(OnBitsChange);
	}
	#endregion

	public SpriteText bitsCount;

	private void OnBitsChange(int newBits)
	{
		bitsCount.Text = newBits.ToString();
	}
}
