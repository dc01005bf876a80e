using System;
using UnityEngine;

/// <summary>
/// Reports a horizontal swipe made with the mouse (a touch on a device) that starts inside
/// swipeArea: on release, a drag that went at least minSwipe.x sideways, more sideways than up or
/// down, is handed to swipeFuncX. swipeArea is in screen pixels from the bottom left, like
/// Input.mousePosition. SwipeDetectorTouch reads touches instead.
/// </summary>
[Serializable]
public class SwipeDetector : MonoBehaviour
{
	public Rect swipeArea;
	public Vector2 minSwipe = new Vector2(50, 0); // pixels, a choice; only x is checked
	public Action<Vector2> swipeFuncX;
	private bool swiping = false;
	private Vector2 swipeStart;

	virtual public void Initialize(Rect area, Vector2 minimum, Action<Vector2> onSwipeX)
	{
		swipeArea = area;
		minSwipe = minimum;
		swipeFuncX = onSwipeX;
	}

	virtual public void Update()
	{
		if (Input.GetMouseButtonDown(0))
			SwipeBegan(Input.mousePosition);
		else if (Input.GetMouseButtonUp(0))
			SwipeEnded(Input.mousePosition);
	}

	protected void SwipeBegan(Vector2 position)
	{
		swiping = swipeArea.Contains(position);
		swipeStart = position;
	}

	protected void SwipeEnded(Vector2 position)
	{
		if (!swiping)
			return;
		swiping = false;
		Vector2 swipe = position - swipeStart;
		if (Mathf.Abs(swipe.x) >= minSwipe.x && Mathf.Abs(swipe.x) > Mathf.Abs(swipe.y) && swipeFuncX != null)
			swipeFuncX(swipe);
	}
}
