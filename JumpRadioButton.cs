/*
 * Draws one numbered radio option for a jump value. DrawNumber writes the value as text, then the
 * radio image is drawn either as a button or as a label. Textures and style are static, so all
 * instances share whatever the first JumpSelectionWidget assigned.
 */
using UnityEngine;
using System;

[Serializable]
public class JumpRadioButton
{
	[NonSerialized]
	public static Texture2D onTexture;

	[NonSerialized]
	public static Texture2D overTexture;

	[NonSerialized]
	public static Texture2D offTexture;

	[NonSerialized]
	public static GUIStyle style;

	private Rect _textRect;
	private Rect _radioRect;
	private Rect _hitRect;
	private int _jumpValue;
	private string _tooltipText;

	public JumpRadioButton(int jumpVal, Rect localTextRect_, Rect localRadioRect, Rect parentRect_)
	{
		_jumpValue = jumpVal;
		_textRect = localTextRect_;
		_radioRect = localRadioRect;
		_tooltipText = jumpVal.ToString();

		// Hit width runs from the text rect's left edge to the radio rect's right edge, and the
		// height is the radio rect's. Adding the parent offset puts it in screen coordinates,
		// fixed at construction.
		int hitWidth = (int)(_radioRect.x - _textRect.x + _radioRect.width);
		int hitHeight = (int)_radioRect.height;

		_hitRect = new Rect(parentRect_.x + _textRect.x, parentRect_.y + _textRect.y, hitWidth, hitHeight);
	}

	public virtual bool IfClicked(int curValue)
	{
		DrawNumber();

		Texture2D texture = null;
		if (curValue == _jumpValue)
		{
			texture = onTexture;
		}
		else if (_hitRect.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y)))
		{
			texture = overTexture;
		}
		else
		{
			texture = offTexture;
		}

		// True only on the click frame. When picking the texture, selected beats hover and hover
		// beats off.
		return GUI.Button(_radioRect, new GUIContent(texture, _tooltipText), style);
	}

	public virtual void Label(int curValue)
	{
		DrawNumber();
		Texture2D texture = (curValue == _jumpValue) ? onTexture : offTexture;
		GUI.Label(_radioRect, new GUIContent(texture, _tooltipText), style);
	}

	public virtual int jumpValue
	{
		get
		{
			return _jumpValue;
		}
	}

	private void DrawNumber()
	{
		GUI.Label(_textRect, _jumpValue.ToString());
	}
}
