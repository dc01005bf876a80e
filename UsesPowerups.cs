using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Holds powerups in slots and runs one active powerup at a time, tracking its remaining time.
/// </summary>
public partial class UsesPowerups : MonoBehaviour
{
	public event Action<int, PowerupType> OnPowerUpPickup;

	public UsesPowerups()
	{
		this.powerupStack = new Stack();
	}

	public void InitializePowerups(int slotCount)
	{
		this.holdingPowerups = new PowerupData[slotCount];
		TelvetroGameMode gameMode = AySingleton<GameMode>.instance as TelvetroGameMode;
		if(gameMode != null)
		{
			PowerupType pType;
			GameObjectFactory factory = AySingleton<GameObjectFactory>.instance;
			for(int i = 0; i < this.holdingPowerups.Length; ++i)
			{
				// Slots are prefilled from the game mode when it is an TelvetroGameMode.
				pType = gameMode.UtilizeSlot (i);
				this.holdingPowerups[i] = factory.GetDataFor (pType);
			}
		}
	}
	
	// Use this for collision detection
	public void acceptPowerUp(PowerupData data)
	{
		bool kept = data.ptype == PowerupType.OneUp;
		if(data.ptype == PowerupType.OneUp)
		{
			// OneUp takes effect at once, but only on player-controlled bikes.
			if(GetComponent(typeof(P1Control)) as P1Control != null  
				|| GetComponent(typeof(P2Control)) as P2Control != null)
			{
				Debug.Log("Picked up a oneup!");
				// In NewMenu's scenes (no LSApplication) a oneup is one more tournament attempt.
				if(LSApplication.instance == null)
				{
					PlayerPrefs.SetInt("AttemptsLeft",PlayerPrefs.GetInt("AttemptsLeft")+1);
				}
				triggerPowerUp(data);
			}
		}
		else
		{
			// A pickup goes into the first empty slot; when every slot is full it is dropped.
			for(int i = 0; i < this.holdingPowerups.Length; ++i)
			{
				if(this.holdingPowerups[i] == null)
				{
					Debug.Log("Picked up a " + data.ptype);

					if(AySingleton<TutorialGameRules>.instance != null)
					{
						AySingleton<TutorialGameRules>.instance.ActionPerformed(TutorialGameRules.TutorialAction.PICK_UP_POWERUP);
					}

					this.holdingPowerups[i] = data;
					kept = true;


					if (this.OnPowerUpPickup != null) {
						this.OnPowerUpPickup (i, data.ptype);
					}

					break;
				}
			}
			// NewMenu's scenes (no LSApplication) use a pickup at once as well as keeping it.
			if(LSApplication.instance == null)
			{
				triggerPowerUp(data);
			}
		}

		// Only the app has a HUD with a powerup indicator.
		if(LSApplication.instance != null)
		{
			GameModerator.PlayerInfo info = GameModerator.GetInstance().firstPlayerInfo;
			
			// There is only a powerup indicator when you play PLAYER1, and only for a pickup kept (a
			// oneup counts at once)
			if(kept && this.bikeScript == info.bikeScript)
			{
				info.hud.powerupIndicator.StartAnimation(data);
			}
		}

	}
	
	// Based on number on the gui... not the greatest method
	public void triggerPowerUp(int i)
	{
		if(i >= 0 && i < this.holdingPowerups.Length && this.holdingPowerups[i] != null)
		{
			// The slot is emptied first, so a powerup that was still running can go back into it.
			PowerupData data = this.holdingPowerups[i];
			this.holdingPowerups[i] = null;
			triggerPowerUp(data);
		}
	}
	
	public void triggerPowerUp(PowerupData data)
	{
		// If already active, then cause an implosion
		if(this.powerupStack.Count != 0 && this.currentPowerup != null 
			&& this.currentPowerup.ptype != PowerupType.OneUp)
		{
			PowerupData interruptedPowerup = (PowerupData)Instantiate(this.powerupStack.Pop() as PowerupData);
			interruptedPowerup.length = this.powerupTimeLeft;

			this.DisableCurrentPowerup();
			this.acceptPowerUp(interruptedPowerup);

		}
		
		// Then immediately use this powerup
		this.powerupStack.Push(data);
		this.poweredUp = true;
		this.powerupTimeLeft = data.length;
		this.currentPowerup = data;
		data.Activate(this.bikeScript);

		if(AySingleton<TutorialGameRules>.instance != null)
		{
			AySingleton<TutorialGameRules>.instance.ActionPerformed(TutorialGameRules.TutorialAction.USED_POWERUP);
		}
	}

	public bool hasPowerup(int index)
	{
		return this.holdingPowerups[index] != null;
	}
	
	public void Update()
	{
		if(this.poweredUp)
		{
			if(this.currentPowerup.timeSlowed)
			{
				if(Time.timeScale > 0.0f)
				{
					Time.timeScale = this.currentPowerup.timeFactor;
				}
				
				// Dividing by timeFactor counts the duration in real time. Example: factor 0.5 and
				// 0.01 of game time reduces it by 0.02.
				this.powerupTimeLeft -= Time.deltaTime / this.currentPowerup.timeFactor;
			}
			else
			{
				this.powerupTimeLeft -= Time.deltaTime;
			}
			
			if(this.powerupTimeLeft < 0.0f)
			{
				this.DisableCurrentPowerup();
				
				// Stack might be empty because it got removed
				this.powerupStack.Pop();

				this.currentPowerup = null;
			}
		}
	}

	public void DisableCurrentPowerup()
	{
		// HACK! need cleaner implementation
		if(this.currentPowerup.jumpBonus != 1.0f)
		{
			CameraScript[] cameras = (CameraScript[])FindObjectsOfType(typeof(CameraScript));
			foreach (CameraScript cameraScript in cameras)
			{
				if(cameraScript.target == this.gameObject)
				{
					cameraScript.jumping = false;
				}
			}
		}
		
		this.currentPowerup.Deactivate(this.bikeScript);

		this.poweredUp = false;
	}

	public bool HasCountdownToShow()
	{
		return this.currentPowerup != null && this.currentPowerup.hasCountdown
			&& this.powerupTimeLeft > 0.0f;
	}
	
	/// <summary>
	/// Fires slot 0, then moves each following filled slot down by one position in a single pass.
	/// </summary>
	public void UseFirstPowerUp()
	{
		this.triggerPowerUp (0);
		
		for (int i = 0; i < this.holdingPowerups.Length - 1; i++) {
			if(this.holdingPowerups[i] == null && this.holdingPowerups[i+1] != null) {
				this.holdingPowerups[i] = this.holdingPowerups[i+1];
				this.holdingPowerups[i+1] = null;
			}
		}
	}

	public bool HasPowerUpStored()
	{
		return this.holdingPowerups != null 
			&& this.holdingPowerups.Length > 0 
			&& this.holdingPowerups[0] != null;
	}
}
