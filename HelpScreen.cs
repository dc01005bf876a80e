using UnityEngine;

/// <summary>
/// One page of the menu's "How To Play": shown by activating its object. The page shown draws the
/// arrow buttons (textures set by NewMenu) that step to the previous and next page.
/// </summary>
[System.Serializable]
public class HelpScreen : MonoBehaviour
{
	public static Texture2D leftButton;
	public static Texture2D rightButton;
	private static HelpScreen[] screens;
	private static int current = -1;

	/// <summary>
	/// Shows screens[index] and hides the others; -1 hides them all.
	/// </summary>
	public static void SwitchScreen(int index, HelpScreen[] helpScreens)
	{
		screens = helpScreens;
		current = index;
		for (int i = 0; i < helpScreens.Length; i++)
			helpScreens[i].gameObject.active = (i == index);
	}

	virtual public void OnGUI()
	{
		// 64-pixel arrows in the bottom right corner (a choice).
		if (current > 0 && GUI.Button(new Rect(Screen.width - 144, Screen.height - 72, 64, 64), leftButton))
			SwitchScreen(current - 1, screens);
		if (current >= 0 && current < screens.Length - 1 && GUI.Button(new Rect(Screen.width - 72, Screen.height - 72, 64, 64), rightButton))
			SwitchScreen(current + 1, screens);
	}
}
