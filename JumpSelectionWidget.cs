/*
 * Shows jump values 1 to 3 as a row of JumpRadioButtons inside a group at _groupRect. Start sizes
 * the group to 150 by 60 and builds the buttons, which OnGUI relies on. With userEnabled set, a
 * click calls jumpCallback with the new value and then stores it; otherwise the buttons draw as
 * read-only labels. SetJump changes the shown value without calling back.
 */
using UnityEngine;
using System;


[Serializable]
public class JumpSelectionWidget : MonoBehaviour
{
	public GUISkin guiSkin;
	public GUIStyle radioButtonStyle;
	public bool userEnabled = false;

	// Images
	public Texture2D onTexture;
	public Texture2D overTexture;
	public Texture2D offTexture;

	public Font font18;

	public delegate void JumpChangeCallback(int newJump);
	public JumpChangeCallback jumpCallback = null;

	private Rect _groupRect;
	private Rect _jumpLabelRect;
	private JumpRadioButton[] _jumpButtons;

	private int _width = 150;
	private int _height = 60;
	/// <summary>
	/// Current jump value; 1 to 3 match the buttons built in BuildJumpButtons.
	/// </summary>
	private int _jumpVal = 1;

	public virtual void Start()
	{
		_groupRect.width = _width;
		_groupRect.height = _height;

		BuildJumpButtons();
	}

	public virtual void Update()
	{
	}

	public virtual void SetJump(int jump)
	{
		_jumpVal = jump;
	}

	public virtual int GetWidth()
	{
		return _width;
	}
	
	public virtual int GetHeight()
	{
		return _height;
	}

	public virtual void SetPos(int xPos, int yPos)
	{
		_groupRect.x = xPos;
		_groupRect.y = yPos;
	}

	public virtual void OnGUI()
	{
		GUI.skin = guiSkin;
		
		GUI.BeginGroup(_groupRect);
		
		// Font changes are written into the GUISkin asset itself.
		GUI.skin.box.fontSize = 18;
		
		if (font18)
			GUI.skin.label.font = font18;
		
		int i = 0;
		if (userEnabled)
		{
			JumpRadioButton button = null;
			
			// The fixed count of 3 matches the array built in BuildJumpButtons.
			for (i = 0; i < 3; ++i)
			{
				button = _jumpButtons[i];
				if (button.IfClicked(_jumpVal))
				{
					OnJumpValueChanged(button.jumpValue);
				}
			}
		}
		else
		{
			for (i = 0; i < 3; ++i)
			{
				_jumpButtons[i].Label( _jumpVal );
			}
		}

		GUI.EndGroup();
	}

	private void BuildJumpButtons()
	{
		// The static textures and style are set only by the first widget to build; later widgets
		// reuse them even if their own fields differ.
		if (JumpRadioButton.onTexture == null)
		{
			JumpRadioButton.onTexture = onTexture;
			JumpRadioButton.offTexture = offTexture;
			JumpRadioButton.overTexture = overTexture;

			JumpRadioButton.style = radioButtonStyle;
		}
		
		_jumpButtons = new JumpRadioButton[3];

		double jumpSpacingX = 50;
		double jumpOffsetX = 30;
		double jumpOffsetY = 30;
		double buttonOffsetY = 30;

		double buttonDim = 30;
		
		double jumpTextOffsetX = -20;
		
		// 30 + (-20) = 10.
		double textOffsetX = buttonDim + jumpTextOffsetX;
		
		double textOffsetY = 20;
		
		double textDim = 64;
		
		// create jump buttons
		Rect jumpButtonRect = new Rect();
		Rect jumpTextRect = new Rect();
		for (int i = 0; i < 3; ++i)
		{
			// For i = 0..2 this gives rects at x 30, 80 and 130 (y 30, 30 px square), and the next
			// line gives x 10, 60 and 110 (y 20, 64 px square).
			jumpButtonRect = new Rect((float)(jumpOffsetX + (i * jumpSpacingX)), (float)(buttonOffsetY), (float)(buttonDim), (float)(buttonDim));
			
			jumpTextRect = new Rect((float)(textOffsetX + (i * jumpSpacingX)), (float)(textOffsetY), (float)(textDim), (float)textDim);
			
			// Values run 1 to 3. _groupRect's position is read now, so SetPos calls after this do
			// not move the buttons' hit areas.
			_jumpButtons[i] = new JumpRadioButton(i+1, jumpButtonRect, jumpTextRect, _groupRect);
		}
	}

	private void OnJumpValueChanged(double val)
	{
		if (jumpCallback != null)
		{
			// The callback sees the new value before _jumpVal is updated.
			jumpCallback((int)val);
		}
		
		_jumpVal = (int)val;
	}

}
