using UnityEngine;

/// <summary>
/// This class is used to make a scalable window that resizes depending on user's screen width
/// </summary>
public class ResizeableWindow : MonoBehaviour
{
	public UIButton buttonWindow;
	/// <summary>
	/// _% of screen width
	/// </summary>
	public float screenWidthPercentage = 0.8f;

	#region Methods

	/// <summary>
	/// Scales only x so the window spans screenWidthPercentage of the full screen. The button width
	/// must not be zero.
	/// </summary>
	public void Start()
	{
		float halfScreenWidth = AySingleton<AyEZGUI>.instance.GetScreenHalfWidth();
		
		float newWidth = (halfScreenWidth * 2) * screenWidthPercentage;

		Transform t = transform;
		float popUpWindowWidth = buttonWindow.width * t.localScale.x;
		
		float resizeMul = newWidth / popUpWindowWidth;

		Vector3 newScale = t.localScale;
		newScale.x *= resizeMul;

		t.localScale = newScale;
	}
	#endregion
}
