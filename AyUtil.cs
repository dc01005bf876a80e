/*
 * Small helpers for time text, screen aspect ratios and dimming colors.
 */
using UnityEngine;

public static partial class AyUtil
{
	public static string FormatString_SecondsToMinutes(int numOfSeconds)
	{
		int seconds = numOfSeconds %60;
		string paddedSeconds = seconds < 10 ? "0" + seconds : "" + seconds;
        // Integer division gives whole minutes: 125 seconds splits into 2 and 5 and shows as
        // "2:05".
        return Mathf.FloorToInt(numOfSeconds / 60) + ":" + paddedSeconds;
		
	}

    /// <summary>
    /// Scales the longer screen side to 1 and the other side to its ratio: 1920 by 1080 gives (1,
    /// 0.5625).
    /// </summary>
    public static Vector2 BuildPercentageScreenDimension()
    {
        Vector2 viewSize = new Vector2();

        if (Screen.width > Screen.height)
        {//landscape
            viewSize.x = 1;
            viewSize.y = Screen.height * 1.0f / Screen.width;
        }
        else
        {//portrait
            viewSize.x = Screen.width * 1.0f / Screen.height;
            viewSize.y = 1;
        }

		// If the orientation is landscape-left but the reported size is still taller than wide, x
		// and y are swapped so the result reads as landscape.
		if (Screen.orientation == ScreenOrientation.LandscapeLeft && Screen.height > Screen.width)
        {//oops, hack
			var tmp = viewSize.x;
			viewSize.x = viewSize.y;
			viewSize.y = tmp;
        }


        return viewSize;
    }

	/// <summary>
	/// Halves red, green and blue in place and leaves alpha unchanged.
	/// </summary>
	public static void HalfColor(ref Color theColor)
	{
		theColor.r *= 0.5f;
		theColor.g *= 0.5f;
		theColor.b *= 0.5f;
	}
}
