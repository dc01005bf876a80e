using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Holds powerups in slots and runs one active powerup at a time, tracking its remaining time.
/// </summary>
[Serializable]
public class UsesPowerups : MonoBehaviour
{
	public BikeScript bikeScript;
	
	public bool poweredUp;

	public Stack powerupStack;

	public event Action<int, PowerupType> OnPowerUpPickup;

	public PowerupData currentPowerup;
	public float powerupTimeLeft;

	public PowerupData[] holdingPowerups;

	public PowerupData[] powerupData;

	public UsesPowerups()
	{
		this.powerupStack = new Stack();
	}

	private void Start()
	{
	}

	public void InitializePowerups(int slotSize)
	{
		this.holdingPowerups = new PowerupData[slotSize];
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
		if(data.ptype == PowerupType.OneUp)
		{
			// OneUp takes effect at once, but only on player-controlled bikes.
			if(GetComponent(typeof(P1Control)) as P1Control != null  
				|| GetComponent(typeof(P2Control)) as P2Control != null)
			{
				Debug.Log("Picked up a oneup!");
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

					AySingleton<TutorialGameRules>.instance.ActionPerformed(TutorialGameRules.TutorialAction.PICK_UP_POWERUP);

					this.holdingPowerups[i] = data;


					if (this.OnPowerUpPickup != null) {
						this.OnPowerUpPickup (i, data.ptype);
					}

					break;
				}
			}
		}

		GameModerator.PlayerInfo info = GameModerator.GetInstance().firstPlayerInfo;
		
		// There is only a powerup indicator when you play PLAYER1
		if(this.bikeScript == info.bikeScript)
		{
			info.hud.powerupIndicator.StartAnimation(data);
		}

	}
	
	// Based on number on the gui... not the greatest method
	public void triggerPowerUp(int i)
	{
		if(i >= 0 && i < this.holdingPowerups.Length && this.holdingPowerups[i] != null)
		{
			triggerPowerUp(this.holdingPowerups[i]);
			this.holdingPowerups[i] = null;
		}
	}
	
	public void triggerPowerUp(PowerupData data)
	{
		// If already active, then cause an implosion
		if(this.powerupStack.Count != 0 && this.currentPowerup != null 
			&& this.currentPowerup.ptype != PowerupType.OneUp)
		{
			PowerupData pData = (PowerupData)Instantiate(this.powerupStack.Pop() as PowerupData);
			pData.length = this.powerupTimeLeft;

			this.DisableCurrentPowerup();
			this.acceptPowerUp(pData);

		}
		
		// Then immediately use this powerup
		this.powerupStack.Push(data);
		this.poweredUp = true;
		this.powerupTimeLeft = data.length;
		this.currentPowerup = data;
		data.Activate(this.bikeScript);

		AySingleton<TutorialGameRules>.instance.ActionPerformed(TutorialGameRules.TutorialAction.USED_POWERUP);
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
			foreach (CameraScript c in cameras)
			{
				if(c.target == this.gameObject)
				{
					c.jumping = false;
				}
			}
		}
		
		this.currentPowerup.Deactivate(this.bikeScript);

		this.poweredUp = false;
	}

	/// <summary>
	/// AI decision for slot i: it skips the powerup type already active and otherwise fires when
	/// the distance checks pass.
	/// </summary>
	public bool ShouldUsePowerup(int i)
	{
		if(this.holdingPowerups[i] == null)
		{
			return false;
		}

		if(this.currentPowerup != null
		   && this.currentPowerup.ptype == this.holdingPowerups[i].ptype)
		{
			return false;
		}
		
		bool trigger = false;
		
		switch (this.holdingPowerups[i].ptype)
		{
		case PowerupType.Ghost:
		case PowerupType.Juggernaut:
			trigger = 
				this.bikeScript.obstacleDetector.FrontArenaBoundsDistance() > Constants.RangeTriggerGhost
				&& this.bikeScript.obstacleDetector.FrontObstacleDistance() < this.bikeScript.Speed() * Constants.SpeedTriggerGhost
				&& this.bikeScript.obstacleDetector.NearestPlayerDistance() < Constants.RangeTriggerGhost;
			break;
		case PowerupType.Acceleration:
			trigger = this.bikeScript.obstacleDetector.FrontObstacleDistance() >= this.bikeScript.Speed() * Constants.SpeedTriggerAccel;
			break;
		case PowerupType.Brakes:
			trigger = this.bikeScript.obstacleDetector.FrontObstacleDistance() < this.bikeScript.Speed();
			break;
		case PowerupType.BulletTime:
			trigger = this.bikeScript.obstacleDetector.FrontObstacleDistance() < this.bikeScript.Speed() * Constants.SpeedTriggerBulletTime
				&& this.bikeScript.obstacleDetector.NearestPlayerDistance() < Constants.RangeTriggerBulletTime;
			break;
			
		//Would normally shoot as soon as it was available...
		default:
			trigger = true;
			break;
		}

		return trigger;
	}

	public void TryUsePowerup(PowerupType ptype)
	{
		for(int i = 0; i < this.holdingPowerups.Length; ++i)
		{
			PowerupData data = this.holdingPowerups[i];
			if(data != null && data.ptype == ptype)
			{
				triggerPowerUp(i);
				break;
			}
		}
	}
	
	public bool HasCountdownToShow()
	{
		return this.currentPowerup != null && this.currentPowerup.hasCountdown
			&& this.powerupTimeLeft > 0.0f;
	}
	
	public bool IsUsingPowerup()
	{
		return this.currentPowerup != null;
	}
	
	public bool IsGhosted()
	{
		return this.currentPowerup != null && this.currentPowerup.ghosted;
	}
	
	public bool IsJuggernaut()
	{
		return this.currentPowerup != null && this.currentPowerup.juggernauted;
	}
	
	public bool HasJumpBonus()
	{
		return this.currentPowerup != null && this.currentPowerup.jumpBonus != 0.0f;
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
