/*
 * Lays out the LSScrollMenuItem children of a pivot in a horizontal row, scaling them down when
 * they would not fit. The row pages one item at a time through the left and right buttons or a
 * swipe. Initialize derives the spacing and positions from AyEZGUI's half screen width.
 * ChangeIndex moves a target pivot position, and Update eases the pivot toward it. curIndex stays
 * within 0 to maxIndex, and the arrow renderers are hidden at each end.
 */
using UnityEngine;

/// <summary>
/// This class is used to display Bit purchases, Bike selection and Arena selection
/// </summary>
public class LSScrollMenu : MonoBehaviour 
{
	#region Constants

	private const float pivotOffset = 10.0f;
	private const float speed = 10.0f;
	#endregion

	#region Member Fields

	public UIButton leftButton;
	public UIButton rightButton;

	public Transform pivot;
	public int numOfItems;
	public int numOfItemsOnScreen;

	public GameObject[] otherObjectsToScale;

	public float buttonEdgeOffset = 2.2f;
	public float itemEdgeOffset = 12.5f;

	public bool initializeAtStart = true;
	Renderer leftRenderer;
	Renderer rightRenderer;

	int curIndex;
	int maxIndex;
	float startX;
	Vector3 pivotPos;

	float scrollItemSpacing;



	#endregion

	#region Unity Callbacks

	void Start()
	{
		if(initializeAtStart)
			Initialize();
	}

	public void Initialize()
	{
		// This is the last index at which the page is still full; it is zero when all
		// items fit.
		maxIndex = Mathf.Max(0, numOfItems - numOfItemsOnScreen);
		
		leftRenderer = leftButton.renderer;
		rightRenderer = rightButton.renderer;
		
		leftButton.SetInputDelegate(LeftButtonInput);
		rightButton.SetInputDelegate(RightButtonInput);
		
		// This is the target the pivot eases toward; paging changes only its x.
		pivotPos = pivot.localPosition;

		AyEZGUI ezGui = AySingleton<AyEZGUI>.instance;
		ezGui.PositionEdgeItem(leftButton.transform, AyEZGUI.Side.LEFT, buttonEdgeOffset);
		ezGui.PositionEdgeItem(rightButton.transform, AyEZGUI.Side.RIGHT, buttonEdgeOffset);
		
		float totalItemSpacing = (itemEdgeOffset * numOfItemsOnScreen);
		float halfScreenWidth = ezGui.GetScreenHalfWidth();

		// Items shrink when their nominal width exceeds half the screen: 3 items at 12.5 give 37.5
		// against 17.8, a scale of about 0.475.
		float scale = totalItemSpacing > halfScreenWidth? halfScreenWidth / totalItemSpacing : 1.0f;
		Vector3 scaleVector = new Vector3(scale, scale, scale);

		
		// When the items fit, the first and last sit itemEdgeOffset in from each edge: offset 5, 3
		// items and half width 17.8 give spacing 12.8 and x = -12.8, 0, 12.8.
		if(totalItemSpacing < halfScreenWidth)
		{
			float totalWidth = halfScreenWidth - itemEdgeOffset;
			scrollItemSpacing = (totalWidth * 2)/ (numOfItemsOnScreen - 1); 
		}
		else
		{
			// When crowded, the width is split evenly (35.6 / 3 ≈ 11.87) and the public
			// itemEdgeOffset is overwritten with half that, giving x = -11.87, 0, 11.87.
			scrollItemSpacing = (halfScreenWidth * 2) / numOfItemsOnScreen;
			itemEdgeOffset = scrollItemSpacing / 2;
		}
		
		
		LSScrollMenuItem[] items = pivot.GetComponentsInChildren<LSScrollMenuItem>();
		float curOffset = itemEdgeOffset - halfScreenWidth;
		
		foreach(LSScrollMenuItem item in items)
		{
			Transform t = item.transform;
			
			Vector3 pos = t.localPosition;
			pos.x = curOffset;
			t.localPosition = pos;

			Vector3 localScale = t.localScale;
			localScale.Scale(scaleVector);
			t.localScale = localScale;

			curOffset += scrollItemSpacing;
		}

		foreach(GameObject otherObject in otherObjectsToScale)
		{
			Transform t = otherObject.transform;

			Vector3 localScale = t.localScale;
			localScale.Scale(scaleVector);
			t.localScale = localScale;
		}

		SwipeDetector swipeDetector = gameObject.AddComponent<SwipeDetectorTouch>();
		// Swipes count only in the bottom half of the screen, measured in pixels of the current
		// resolution.
		Rect swipeRect = AySingleton<AyEZGUI>.instance.BuildRelativeScreenRect(0.0f, 0.0f, 1.0f, 0.5f);
		swipeDetector.Initialize(swipeRect, new Vector2(100.0f, 0.0f), OnSwipe);
		// OnEnable already ran while the renderers were null, so it is called again here to set
		// the arrow visibility.
		OnEnable();
	}

	private void OnSwipe(Vector2 swipeDir)
	{
		// A rightward swipe shows earlier items and a leftward swipe shows later ones.
		if(swipeDir.x > 0 && curIndex > 0)
		{
			ChangeIndex(-1);
		}
		else if(swipeDir.x < 0 && curIndex < maxIndex)
		{
			ChangeIndex(1);
		}
	}
	
	void Update()
	{
		// Each frame the pivot covers deltaTime * 10 of the remaining distance to its target.
		pivot.localPosition = Vector3.Lerp(pivot.localPosition, pivotPos, Time.deltaTime * speed);
	}

	void OnEnable()
	{
		if(leftRenderer != null)
		{
			// A zero change only refreshes the arrows; leftRenderer stays null until Initialize
			// has run.
			ChangeIndex(0);
		}
	}
	#endregion

	#region Event Callbacks

	private void LeftButtonInput(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			if(curIndex > 0)
			{
				ChangeIndex(-1);
			}
		}		
	}
	
	private void RightButtonInput(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			if(curIndex < maxIndex)
			{
				ChangeIndex(1);
			}
		}
	}
	#endregion
	
	
	private void ChangeIndex(int change)
	{
		int newIndex = curIndex + change;
		// Moves out of range are ignored: with 5 items and 3 on screen, curIndex stays between 0
		// and 2.
		if(newIndex >=0 && newIndex <= maxIndex)
		{
			// The pivot moves opposite to the index, so later items slide in from the right.
			pivotPos.x += (change * scrollItemSpacing * -1);
			curIndex += change;

			leftRenderer.enabled = curIndex > 0;
			rightRenderer.enabled = curIndex < maxIndex;
		}
	}
}
