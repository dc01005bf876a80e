/*
 * One lobby slot row: the player's name, followed by a ColorSelectionWidget and a
 * JumpSelectionWidget placed to its right. info is null for an empty slot, which is shown as
 * "bot". When the local peer owns the slot, widget changes are written into info and sent to other
 * peers through UpdateColor and UpdateJump. Incoming calls only update info and the widgets.
 */
using UnityEngine;
using System;

[Serializable]
public class OnlineLobbyPlayerListItem : MonoBehaviour
{
	public GUISkin guiSkin;
	
	public ColorSelectionWidget colorWidget;
	public JumpSelectionWidget jumpWidget;

	public int xPosition;
	public int yPosition;

    /// <summary>
    /// Null means the slot is empty; HasPlayer, GetPlayer and OnGUI depend on this.
    /// </summary>
    NetworkPlayerInfo info;

	private int colorXOffset = 100;
	private int listItemHeight = 60;

	private int nameLabelWidth = 150;
	private Rect nameLabelRectangle;

    NetworkView _networkView;

	public virtual void DeclareLocalOwnership()
	{
		colorWidget.userEnabled = true;
		jumpWidget.userEnabled = true;
	}

	public virtual void SetPlayer(NetworkPlayerInfo info_)
	{
		info = info_;
		UpdateValues();
	}

	public virtual NetworkPlayerInfo GetPlayer()
	{
		return info;
	}

	public virtual void ClearPlayer()
	{
		info = null;
	}

	public virtual void SetPlayerString(string encodedString)
	{
		// Needs info to be set already; callers check HasPlayer first.
		info.Decode(encodedString);
		UpdateValues();
	}

	public virtual bool HasPlayer()
	{
		return info != null;
	}

	private void UpdateValues()
	{
		// SetSkin and SetJump do not fire the widgets' callbacks, so no RPC is sent from here.
		colorWidget.SetSkin(info.bikeColor);
		jumpWidget.SetJump(info.jumpSpeed);
	}

	public virtual void Start()
	{
		if (colorWidget == null)
			colorWidget = (ColorSelectionWidget) GetComponent(typeof(ColorSelectionWidget));
		
		if (jumpWidget == null)
			jumpWidget = (JumpSelectionWidget) GetComponent(typeof(JumpSelectionWidget));

		colorWidget.colorCallback = OnColorChange;
		jumpWidget.jumpCallback = OnJumpChange;

		// nameLabelRectangle gets its width only here. SetPos calls made before Start place the
		// widgets as if the label were 0 wide, which is why SetPos runs again below.
		nameLabelRectangle = new Rect(xPosition, yPosition, nameLabelWidth, listItemHeight);

		_networkView = GetComponent<NetworkView>();
		SetPos(xPosition, yPosition);
	}

	public virtual void SetPos(int xPos, int yPos)
	{
		if (colorWidget != null)
		{
			// Centres the colour widget in the 60 px row: (60-62)/2f gives yPos - 1.
			float colorYPos = yPos + (listItemHeight - colorWidget.GetHeight())/2f;
			colorWidget.SetPos((int)(xPos + nameLabelRectangle.width), (int)colorYPos );
		}

		if (jumpWidget != null)
			jumpWidget.SetPos((int)(xPos + nameLabelRectangle.width + colorWidget.GetWidth()), yPos );

		nameLabelRectangle.x = xPos;
		nameLabelRectangle.y = yPos;
		
		xPosition = xPos;
		yPosition = yPos;
	}

	public virtual int GetWidth()
	{
		return nameLabelWidth + colorWidget.GetWidth() + jumpWidget.GetWidth();
	}

	public virtual int GetHeight()
	{
		return listItemHeight;
	}

	public virtual void OnGUI()
	{
		GUI.skin = guiSkin;

		string playerName = (info==null) ?  "bot" : info.playerName;
				
		GUI.Label(nameLabelRectangle, playerName);
	}
	
	/// <summary>
	/// Received from other peers; the slot's info is updated only if present, the widget always.
	/// </summary>
	[RPC]
	public virtual void UpdateColor(string newColor)
	{
		if (info != null)
			info.bikeColor = newColor;
		colorWidget.SetSkin(newColor);
	}

	/// <summary>
	/// Jump counterpart of UpdateColor.
	/// </summary>
	[RPC]
	public virtual void UpdateJump(int newJump)
	{
		if (info != null)
			info.jumpSpeed = newJump;
		jumpWidget.SetJump(newJump);
	}

	private void OnColorChange(string newColor)
	{
		if (info != null)
			info.bikeColor = newColor;

		// Sent on this item's NetworkView to other peers only; the local widget stores the value
		// itself after this callback returns.
		_networkView.RPC("UpdateColor", RPCMode.Others, newColor);
	}

	private void OnJumpChange(int newJump)
	{
		if (info != null)
			info.jumpSpeed = newJump;

		_networkView.RPC("UpdateJump", RPCMode.Others, newJump);
	}

}
