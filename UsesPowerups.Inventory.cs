/*
 * Holds a bike's powerup slots and its active powerup. For bikes without AIPlayer3 in deathmatch,
 * the slots are filled from a saved inventory string. Per slot, the code judges whether
 * obstacle-detector distances justify using it. TryUsePowerup triggers the first slot of a given
 * type, and the Is and Has queries read flags of the current powerup, all false when none is
 * active.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public partial class UsesPowerups : MonoBehaviour
{
	public BikeScript bikeScript;
	
	public bool poweredUp = false;
	public Stack powerupStack = new Stack();
	public PowerupData currentPowerup = null;
	public float powerupTimeLeft = 0;
	public PowerupData[] holdingPowerups = null;
	public PowerupData[] powerupData;
	
	private float oldCameraHeight;
	
	// Use this for initialization
	void Start ()
	{
		// InitializePowerups may have filled the slots before this runs.
		if(holdingPowerups != null)
			return;
		// The slot count comes from Constants, and a null slot means empty.
		holdingPowerups = new PowerupData[Constants.PowerupInventorySize];
		if(PlayerPrefs.GetInt("DeathMatch")==1 && GetComponent(typeof(AIPlayer3))==null)
		{
			string inventory = PlayerPrefs.GetString("DeathMatchInventory");
			// Each character is one digit that indexes powerupData, so "20" puts powerupData[2] in
			// slot 0 and powerupData[0] in slot 1. Characters beyond the slot count are ignored,
			// and a non-digit makes int.Parse throw.
			for(int i=0;i<holdingPowerups.Length && i<inventory.Length;i++)
				holdingPowerups[i] = powerupData[int.Parse(inventory.Substring(i,1))];		
		}	
	}
	
	public virtual bool ShouldUsePowerup(int i)
	{
		// Empty slots, and slots whose type is already active, are never worth using.
		if(holdingPowerups[i]==null)
			return false;
		else if(currentPowerup!=null && currentPowerup.ptype==holdingPowerups[i].ptype)
			return false;
		
		switch(holdingPowerups[i].ptype)
		{
			case PowerupType.Ghost:
				// Ghost fires when the arena edge is beyond the trigger range, an obstacle ahead
				// is closer than speed times a factor, and another player is within range.
				return (bikeScript.obstacleDetector.FrontArenaBoundsDistance() > Constants.RangeTriggerGhost && 
						bikeScript.obstacleDetector.FrontObstacleDistance()<bikeScript.Speed()*Constants.SpeedTriggerGhost && 
						bikeScript.obstacleDetector.NearestPlayerDistance() < Constants.RangeTriggerGhost);
			case PowerupType.Acceleration:
				return (bikeScript.obstacleDetector.FrontObstacleDistance()>=bikeScript.Speed()*Constants.SpeedTriggerAccel);
			case PowerupType.Brakes:
				// Brakes fire when the obstacle ahead is closer than the current speed value.
				return (bikeScript.obstacleDetector.FrontObstacleDistance()<bikeScript.Speed());
			case PowerupType.BulletTime:
				return (bikeScript.obstacleDetector.FrontObstacleDistance()<bikeScript.Speed()*Constants.SpeedTriggerBulletTime && 
						bikeScript.obstacleDetector.NearestPlayerDistance() < Constants.RangeTriggerBulletTime);
			case PowerupType.Juggernaut:
				// Juggernaut uses the same three conditions and constants as Ghost.
				return (bikeScript.obstacleDetector.FrontArenaBoundsDistance() > Constants.RangeTriggerGhost && 
						bikeScript.obstacleDetector.FrontObstacleDistance()<bikeScript.Speed()*Constants.SpeedTriggerGhost && 
						bikeScript.obstacleDetector.NearestPlayerDistance() < Constants.RangeTriggerGhost);
			default:
				// Any other type is used as soon as it is held.
				return true;
		}
	}
	
	public virtual void TryUsePowerup(PowerupType ptype)
	{
		for(int i=0;i<holdingPowerups.Length;i++)
		{
			PowerupData data = holdingPowerups[i];
			// Only the first matching slot is triggered, and later slots of the same type stay
			// held.
			if(data!=null && data.ptype==ptype)
			{
				triggerPowerUp(i);
				break;
			}
		}
	}
	
	public virtual bool IsUsingPowerup()
	{
		return currentPowerup!=null;
	}
	
	public virtual bool IsGhosted()
	{
		return currentPowerup!=null && currentPowerup.ghosted;		
	}
	
	public virtual bool IsJuggernaut()
	{
		return currentPowerup!=null && currentPowerup.juggernauted;
	}
	
	public virtual bool HasJumpBonus()
	{
		// Any nonzero jumpBonus counts, including a negative one.
		return currentPowerup!=null && currentPowerup.jumpBonus!=0;
	}
	
	
}
