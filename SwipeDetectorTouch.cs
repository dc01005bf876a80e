using UnityEngine;

/// <summary>
/// A SwipeDetector fed by the first touch instead of the mouse: the swipe starts when the touch
/// begins and is reported when it ends.
/// </summary>
public class SwipeDetectorTouch : SwipeDetector
{
	#region Unity Methods

	public override void Update()
	{
		if(Input.touches.Length == 0)
		{
			return;
		}

		Touch touch = Input.touches[0];

		if(touch.phase == TouchPhase.Began)
		{
			SwipeBegan(touch.position);
		}
		else if(touch.phase == TouchPhase.Ended)
		{
			SwipeEnded(touch.position);
		}
	}

	#endregion
}
