using UnityEngine;

public class AyEZGUI : AySingleton<AyEZGUI> 
{
	public enum Side{
		LEFT,
		RIGHT,
	}

	public float 		screenHeight;
	private float 	halfScreenWidth;
	
	private Vector2 screenDim;
	private Resolution curResolution;

	#region Unity Callbacks

	/// <summary>
	/// Width is derived from the configured height and the screen aspect. For example, a 16:9
	/// screen with screenHeight 10 gives about 17.8.
	/// </summary>
	protected override void SingletonAwake()
	{
		screenDim = AyUtil.BuildPercentageScreenDimension();
		halfScreenWidth = (screenDim.x * screenHeight) / screenDim.y; 
		curResolution = Screen.currentResolution;
	}
	#endregion

	/// <summary>
	/// Returns the same halfScreenWidth value that edge placement uses as the distance from centre to
	/// edge.
	/// </summary>
	public float GetScreenHalfWidth()
	{
		return halfScreenWidth;
	}

	/// <summary>
	/// Puts the item offset units inside the chosen edge. For example, halfScreenWidth 17.8 and offset
	/// 2.2 give x = -15.6 on the left.
	/// </summary>
	public void PositionEdgeItem(Transform trans, Side theSide, float offset)
	{
		Vector3 pos = trans.localPosition;
		float sideSign = (theSide == Side.LEFT)? -1.0f : 1.0f;
		
		pos.x = sideSign * (halfScreenWidth - offset);
		trans.localPosition = pos;
	}

	public float CalculateXPos(Side side, float offset)
	{
		float sideSign = (side == Side.LEFT)? -1.0f : 1.0f;
		return sideSign * (halfScreenWidth - offset);
	}


	/// <summary>
	/// Arguments are fractions from 0 to 1 of the current resolution, measured from the bottom left
	/// corner.
	/// </summary>
	public Rect BuildRelativeScreenRect(float bottomLeftX, float bottomLeftY, float topRightX, float topRightY)
	{
		float width = (topRightX - bottomLeftX) * curResolution.width;
		float height = (topRightY - bottomLeftY) * curResolution.height;
		
		return new Rect(bottomLeftX * curResolution.width, bottomLeftY * curResolution.height,
						width, height);
	}
}
