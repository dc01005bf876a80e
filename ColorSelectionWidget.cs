/*
 * Draws a row of four colour buttons under a "Colour" label and tracks which bike skin is
 * selected. ColorSelectionWidget builds one ColorRadioButton per skin in Start. Each OnGUI then
 * draws them inside a group at groupRect: as clickable buttons when userEnabled is set, and as
 * plain labels otherwise. A click invokes colorCallback with the new skin and then stores it,
 * while SetSkin changes the selection without calling back. OnGUI relies on the button fields and
 * array that Start fills.
 */
using UnityEngine;
using System;

[Serializable]
public class ColorRadioButton
{
	private Texture2D offTexture;
	private Texture2D overTexture;
	private Texture2D onTexture;
	private Rect rect;
	private Rect hitTestRect;

	private string skinType;

	private string tooltip;

	/// <summary>
	/// Shared by every ColorRadioButton; a freshly constructed GUIStyle draws the texture without
	/// the skin's button frame.
	/// </summary>
	[NonSerialized]
	private static GUIStyle style = new GUIStyle();

	public ColorRadioButton(string skin, Rect localRect_, Rect parentRect_, string tooltip_, Texture2D offTexture_, Texture2D overTexture_, Texture2D onTexture_)
	{
		skinType = skin;
		rect = localRect_;
		tooltip = tooltip_;
		offTexture = offTexture_;
		overTexture = overTexture_;
		onTexture = onTexture_;


		// Hit area in screen coordinates, computed once from the parent rect as it is at
		// construction. It is half the button's width and height, starts 5 px left of the button's
		// horizontal centre and sits half a height above its top. Example: parent at (0,0) and
		// local (8,28,64,64) give (35,-4,32,32). It only selects the hover texture; clicks are
		// still taken on rect.
		hitTestRect = new Rect(parentRect_.x + localRect_.x + (localRect_.width / 2) - 5, parentRect_.y + localRect_.y - (localRect_.height / 2), localRect_.width / 2, localRect_.height / 2);
	}

	public virtual string skin
	{

		get
		{
			return skinType;
		}
	}

	public virtual bool IfClicked(string curSkin)
	{
		Texture2D texture = null;

		if (curSkin == skinType) // currently selected skin
		{
			texture = onTexture;
		}
		else if (hitTestRect.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y)))
		{
			texture = overTexture;
		}
		else
		{
			texture = offTexture;
		}

		// Returns true only on the frame the button is clicked. When picking the texture, selected
		// beats hover and hover beats off. Mouse y is flipped because Input.mousePosition counts
		// from the bottom while hitTestRect counts from the top.
		return GUI.Button(rect, new GUIContent(texture, tooltip), style);
	}

	public virtual void Label(string curSkin)
	{
		// Non-interactive draw: there is no hover state, only on or off.
		Texture2D texture = (curSkin == skinType) ? onTexture : offTexture;
		GUI.Label(rect, new GUIContent(texture, tooltip), style);
	}
}

[Serializable]
public class ColorSelectionWidget : MonoBehaviour
{
	// Layout
	public int xPosition = 0;
	public int yPosition = 0;

	public GUISkin otherGUI;

	public delegate void ColorChangeCallback(string newSkin);
	public ColorChangeCallback colorCallback = null;

	public Font font24;
	public bool userEnabled = false;

	// color textures
	public Texture2D pinkOffTexture;
	public Texture2D pinkOverTexture;
	public Texture2D pinkOnTexture;
	public Texture2D greenOffTexture;
	public Texture2D greenOverTexture;
	public Texture2D greenOnTexture;
	public Texture2D yellowOffTexture;
	public Texture2D yellowOverTexture;
	public Texture2D yellowOnTexture;
	public Texture2D blueOffTexture;
	public Texture2D blueOverTexture;
	public Texture2D blueOnTexture;

	private int colorButtonWidth = 64;
	private int colorButtonHeight = 64;

	private Rect groupRect;
	private Rect groupLabelRect;

	/// <summary>
	/// Selected skin; it starts as pink and is changed by SetSkin or by a click.
	/// </summary>
	private string curSkin = BikeSkin.PINK;

    private ColorRadioButton pinkButton;
    private ColorRadioButton greenButton;
    private ColorRadioButton yellowButton;
    private ColorRadioButton blueButton;

    private ColorRadioButton[] buttons;

	public virtual void Start()
	{
		int colorOffset = colorButtonWidth / 2;
		int colorButtonY = 28;
		int colorSpacingX = 40;
		// Three 40 px steps plus one button width: 3*40+64 = 184.
		int colorGroupWidth = 3*colorSpacingX + colorButtonWidth;

		// Centres the row, then shifts it 10 px left: (220-184)/2f - 10 = 8. Buttons therefore
		// start at x 8, 48, 88 and 128, and since each is 64 wide at 40 px spacing, neighbours
		// overlap by 24 px.
		float widthAdjust = ((GetWidth() - colorGroupWidth) / 2f) - 10;

		groupRect = new Rect(0, 0, GetWidth(), GetHeight());
		groupLabelRect = new Rect(0, 0, GetWidth(), GetHeight());

		// Must run before the buttons are built, because each button's hit area reads groupRect's
		// position at construction.
		SetPos(xPosition, yPosition);
		
		// create colors
		Rect pinkRect = new Rect(widthAdjust, colorButtonY, colorButtonWidth, colorButtonHeight);
		Rect greenRect = new Rect(widthAdjust + colorSpacingX, colorButtonY, colorButtonWidth, colorButtonHeight);
		Rect yellowRect = new Rect(widthAdjust + 2*colorSpacingX, colorButtonY, colorButtonWidth, colorButtonHeight);
		Rect blueRect = new Rect(widthAdjust + 3*colorSpacingX, colorButtonY, colorButtonWidth, colorButtonHeight);
		
		pinkButton = new ColorRadioButton(BikeSkin.PINK, pinkRect, groupRect, "Pink", pinkOffTexture, pinkOverTexture, pinkOnTexture);
		greenButton = new ColorRadioButton(BikeSkin.GREEN, greenRect, groupRect, "Green", greenOffTexture, greenOverTexture, greenOnTexture);
		yellowButton = new ColorRadioButton(BikeSkin.YELLOW, yellowRect, groupRect, "Yellow", yellowOffTexture, yellowOverTexture, yellowOnTexture);
		blueButton = new ColorRadioButton(BikeSkin.BLUE, blueRect, groupRect, "Blue", blueOffTexture, blueOverTexture, blueOnTexture);

		// Array order sets both the draw order and the order of click checks in OnGUI.
		buttons = new ColorRadioButton[4];
		buttons[0] = pinkButton;
		buttons[1] = greenButton;
		buttons[2] = yellowButton;
		buttons[3] = blueButton;

	}

	public virtual void SetPos(int xPos, int yPos)
	{
		groupRect.x = xPos;
		groupRect.y = yPos;

		xPosition = xPos;
		yPosition = yPos;
	}

	public virtual int GetWidth()
	{
		return 220;
	}

	public virtual int GetHeight()
	{
		return 62;
	}

	public virtual void Update()
	{
	}

	public virtual void SetSkin(string skin)
	{
		curSkin = skin;
	}

	public virtual void OnGUI()
	{
		// Font settings are written into the assigned GUISkin itself, so they persist on that skin
		// for anything else drawing with it.
		GUI.skin = otherGUI;
		
		GUI.skin.box.fontSize = 24;
		
		if (font24)
			GUI.skin.box.font = font24;
		
		// Rects drawn after this are relative to groupRect and clipped to it.
		GUI.BeginGroup(groupRect);

		GUI.skin.label.fontSize = 24;

		if (font24)
			GUI.skin.label.font = font24;
		
		GUI.Label(groupLabelRect, "Colour");
		
		if (userEnabled)
		{
			ColorRadioButton button = null;
			
			// Every button is checked each frame; a click on one calls OnColorClick with that
			// button's skin.
			for(int i = 0; i < buttons.Length; ++i)
			{
				button = buttons[i];
				if (button.IfClicked(curSkin))
				{
					OnColorClick(button.skin);
				}
			}
		}
		else
		{
			pinkButton.Label(curSkin);
			greenButton.Label(curSkin);
			yellowButton.Label(curSkin);
			blueButton.Label(curSkin);
		}
		
		GUI.EndGroup();
	}

	private void OnColorClick(string skin)
	{	
		// The callback runs before curSkin changes, so during it curSkin still holds the previous
		// skin.
		if (colorCallback != null)
		{
			colorCallback(skin);
		}


		curSkin = skin;

	}
}
