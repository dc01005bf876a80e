using UnityEngine;

/// <summary>
/// The first player's touch controls: buttons that turn, jump and use a powerup on the first
/// player's bike, each also telling the tutorial what the player did.
/// </summary>
public class EZControl : MonoBehaviour
{
	#region Classes

	/// <summary>
	/// Lets the tutorial hide every control and then show them one at a time.
	/// </summary>
	public class TutorialControls
	{
		public enum ControlType
		{
			LEFT_TURN,
			RIGHT_TURN,
			JUMP,
			POWERUPS
		}

		private UIButton[] buttons;

		/// <summary>
		/// The buttons are given in the order of ControlType.
		/// </summary>
		public TutorialControls(params UIButton[] buttons_)
		{
			buttons = buttons_;
		}

		public void EnableControl(ControlType type)
		{
			buttons[(int)type].gameObject.active = true;
		}

		public void DisableAllControls()
		{
			foreach (UIButton button in buttons)
			{
				button.gameObject.active = false;
			}
		}
	}
	#endregion

	#region Member Fields

	public UIButton leftButton;
	public UIButton rightButton;
	public UIButton jumpButton;
	public UIButton powerupButton;

	public TutorialControls tutorialControls;

	#endregion

	#region Unity Callbacks

	void Awake()
	{
		tutorialControls = new TutorialControls(leftButton, rightButton, jumpButton, powerupButton);
	}

	void Start()
	{
		leftButton.SetInputDelegate(OnLeftInput);
		rightButton.SetInputDelegate(OnRightInput);
		jumpButton.SetInputDelegate(OnJumpInput);
		powerupButton.SetInputDelegate(OnPowerupInput);
	}
	#endregion

	#region Event Callbacks

	private void OnLeftInput(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			PlayerBike().TurnLeft();
			AySingleton<TutorialGameRules>.instance.ActionPerformed(TutorialGameRules.TutorialAction.TURNED_LEFT);
		}
	}

	private void OnRightInput(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			PlayerBike().TurnRight();
			AySingleton<TutorialGameRules>.instance.ActionPerformed(TutorialGameRules.TutorialAction.TURNED_RIGHT);
		}
	}

	/// <summary>
	/// Only a jump that left the ground counts for the tutorial.
	/// </summary>
	private void OnJumpInput(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			BikeScript bike = PlayerBike();
			bike.Jump();
			if(bike.jumping)
			{
				AySingleton<TutorialGameRules>.instance.ActionPerformed(TutorialGameRules.TutorialAction.SUCCESSFUL_JUMP);
			}
		}
	}

	/// <summary>
	/// Using a powerup tells the tutorial by itself.
	/// </summary>
	private void OnPowerupInput(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			PlayerBike().powerups.UseFirstPowerUp();
		}
	}
	#endregion

	private BikeScript PlayerBike()
	{
		return GameModerator.GetInstance().firstPlayerInfo.bikeScript;
	}
}
