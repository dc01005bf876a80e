using UnityEngine;

/// <summary>
/// Shows the message of the powerup the first player picked up for a moment, then hides. Its object
/// starts hidden.
/// </summary>
public class PowerupIndicator : MonoBehaviour
{
	#region Constants

	// How long the message shows is a choice.
	const float showTime = 2.0f;

	#endregion

	#region Member Fields

	public SpriteText message;

	#endregion

	#region Methods

	/// <summary>
	/// A new pickup shows at once and restarts the time.
	/// </summary>
	public void StartAnimation(PowerupData data)
	{
		message.Text = data.message;
		gameObject.active = true;
		CancelInvoke("Hide");
		Invoke("Hide", showTime);
	}

	private void Hide()
	{
		gameObject.active = false;
	}
	#endregion
}
