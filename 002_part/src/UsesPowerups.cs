using UnityEngine;
using System.Collections;

[System.Serializable]
public class UsesPowerups : MonoBehaviour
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
		// Inventory has a fixed size; a zero slot means nothing held. Only human deathmatch
		// players load a saved inventory.
		holdingPowerups = new PowerupData[Constants.PowerupInventorySize];
		if(PlayerPrefs.GetInt("DeathMatch")==1 && GetComponent(typeof(AIPlayer3))==null)
		{
			string inventory = PlayerPrefs.GetString("DeathMatchInventory");
			// Each character of the saved string is one index into powerupData, so "03" fills slot
			// 0 with powerupData[0] and slot 1 with powerupData[3]. Extra characters beyond the
			// inventory size are ignored.
			for(int i=0;i<holdingPowerups.Length && i<inventory.Length;i++)
				holdingPowerups[i] = powerupData[int.Parse(inventory.Substring(i,1))];		
		}	
	}
	
	public virtual void acceptPowerUp(PowerupData data)
	{
		// One-ups never enter the inventory; for AI bikes they are dropped entirely, adding no
		// attempt and triggering nothing.
		if(data.ptype == PowerupType.OneUp)
		{
			if(GetComponent(typeof(P1Control))!=null ||		//can only be the main player for 1UPs
				GetComponent(typeof(P2Control))!=null)
			{
				Debug.Log("Picked up a oneup!");
				PlayerPrefs.SetInt("AttemptsLeft",PlayerPrefs.GetInt("AttemptsLeft")+1);
				triggerPowerUp(data);
			}
		}			
		else		
		{
			Debug.Log("Picked up a "+data.ptype);
			// Stores in the first empty slot; when every slot is full the pickup is not kept but
			// still triggers below.
			for(int i=0;i<holdingPowerups.Length;i++)
			{
				if(holdingPowerups[i]==null)
				{
					holdingPowerups[i]=data;
					break;
				}
			}
			triggerPowerUp(data);
		}
	}
	
	public virtual void triggerPowerUp(int i)
	{
		// Out-of-range indices are ignored. The slot is cleared only after triggering so the data
		// stays readable during the call.
		if(i>=0 && i<holdingPowerups.Length)
		{
			triggerPowerUp(holdingPowerups[i]);
			holdingPowerups[i]=null;
		}
	}
	
	public virtual void triggerPowerUp(PowerupData data)
	{
		// An active powerup is re-queued with only its remaining time, then reset to defaults
		// before the new one applies, so the two effects' settings do not stack.
		if(powerupStack.Count > 0 && currentPowerup.ptype != PowerupType.OneUp)
		{
			PowerupData pd = Instantiate(powerupStack.Pop() as PowerupData) as PowerupData;
			pd.length = powerupTimeLeft;
			DisableCurrentPowerup(); //disable this right now so that it resets settings to default before reenabling
			acceptPowerUp(pd);
		}
		// The stack top is always the powerup whose time is counting down in Update.
		powerupStack.Push(data);
		poweredUp=true;
		powerupTimeLeft=data.length;
		
		if(data.hasSmoke)
		{
			GameObject flash = Instantiate(bikeScript.fireTrailPrefab) as GameObject;
			(flash.GetComponent(typeof(FireTrail)) as FireTrail).BeginTrail(bikeScript,data.length,data.smokeColor,false);
		}
		
		if(data.hasTrail)
		{
			bikeScript.ChangeWallColor(data.trailColor);
		}
		
		if(data.ghosted)
		{
			WallScript[] walls = FindObjectsOfType(typeof(WallScript)) as WallScript[];
			foreach(WallScript ws in walls)
				if(ws.owner==bikeScript)
				{
					ws.renderer.material=bikeScript.ghostedMaterial;
					(ws.GetComponent(typeof(StaticAnimator)) as StaticAnimator).StartStatic(0.5f);		
				}
			
			Transform bb = transform.Find("Light_Wheel_Lights_GEO");
			bb.renderer.material = bikeScript.ghostedMaterial;
			bb = transform;
			bb.renderer.material = bikeScript.ghostedMaterial;
			
			StaticAnimator anim = transform.Find("Light_Wheel_Main_Body_GEO").GetComponent(typeof(StaticAnimator)) as StaticAnimator;
			anim.StartStatic(data.length);
		}
		
		GameObject flash2 = Instantiate(bikeScript.flash,transform.position,transform.rotation) as GameObject;
		flash2.transform.parent = transform;

		if(data.wallScaleFactor!=1)
			bikeScript.ChangeWallSize(data.wallScaleFactor);
	
		Debug.Log(data.message);
		
		// Sound choice: neutral powerups play the bullet-time or normal sound, positive
		// acceleration the accelerate sound, negative the power-down sound.
		if(data.accelerationBonus==0)
			if(data.timeSlowed)
				bikeScript.audioSource.PlayOneShot(bikeScript.powerUpBulletTime);	
			else bikeScript.audioSource.PlayOneShot(bikeScript.powerUpSound);
		else if(data.accelerationBonus>0)
			bikeScript.audioSource.PlayOneShot(bikeScript.accelerateSound);
		else bikeScript.audioSource.PlayOneShot(bikeScript.powerDownSound);
		
		// Set last so the reentrant call above, which also sets currentPowerup, is overwritten by
		// this powerup.
		currentPowerup = data;		
	}
	
	public virtual void Update () {
		if(poweredUp)
		{
			if(currentPowerup.timeSlowed)
			{
				// A zero timescale means paused, so slow motion is not reapplied over the pause.
				if(Time.timeScale>0) Time.timeScale=currentPowerup.timeFactor;
				// Dividing by the time factor counts down in real seconds: with factor 0.5 and
				// 0.01 scaled seconds per frame, 0.02 is subtracted.
				powerupTimeLeft -= Time.deltaTime/currentPowerup.timeFactor;
			}
			else
				powerupTimeLeft -= Time.deltaTime;
			if(powerupTimeLeft<0)
			{
				DisableCurrentPowerup();
				powerupStack.Pop();
				currentPowerup = null;
			}
		}
	}
	
	public virtual void DisableCurrentPowerup()
	{
		// Only the camera following this bike drops out of jump mode; the recorded height is kept
		// in oldCameraHeight.
		if(currentPowerup.jumpBonus!=1)
		{
			CameraScript[] cams = FindObjectsOfType(typeof(CameraScript)) as CameraScript[];
			foreach(CameraScript cs in cams)
			{
				if(cs.target==gameObject)
				{
					oldCameraHeight = cs.transform.position.y;
					cs.jumping=false;
				}
			}
		}
		
		if(currentPowerup.ghosted)
		{
			WallScript[] walls = FindObjectsOfType(typeof(WallScript)) as WallScript[];
			foreach(WallScript ws in walls)
				if(ws.owner==bikeScript)			//NOTICE!!  OK, we can't just set all the walls to the transparent material because as they start to fade in, it's a lot nicer if they use the skid-out material.  We assume that walls are never disabled without being immediately re-enabled, but if this changes, some of the walls may get stuck on the cloak material.  We'd rather have them get stuck in a nice way than just never phaseout, though.  Also, this would probably be easier if we attached the phaseIn shader to each wall segment (which would have to also store its owner), instead of having to loop through them through every scripting frame.
				{
					ws.renderer.material=bikeScript.wallMaterial;
					ws.staticAnimation.StartStatic(0.5f);		
				}
			
			Transform bb = transform.Find("Light_Wheel_Lights_GEO");
			bb.renderer.material = bikeScript.wallMaterial;
			bb = transform;
			bb.renderer.material = bikeScript.wallMaterial;
		}
		
		// Undoes a flip by mirroring height across y = 0 again.
		if(currentPowerup.flipped)
		{
			transform.position = new Vector3(transform.position.x,-transform.position.y,transform.position.z);
		}
		
		if(currentPowerup.wallScaleFactor!=1)
			bikeScript.ChangeWallSize(1);

		// Wall colour is restored for every powerup, not only trail ones.
		bikeScript.ChangeWallColor(bikeScript.lastColor);
		poweredUp=false;
	}
	
	/// <summary>
	/// AI check for inventory slot i. Never reuses the type already active; unlisted types fire
	/// immediately.
	/// </summary>
	public virtual bool ShouldUsePowerup(int i)
	{
		if(holdingPowerups[i]==null)
			return false;
		else if(currentPowerup!=null && currentPowerup.ptype==holdingPowerups[i].ptype)
			return false;
		
		switch(holdingPowerups[i].ptype)
		{
			case PowerupType.Ghost:
				// Ghost fires only when away from the arena edge, an obstacle is within the
				// speed-scaled distance, and another player is close.
				return (bikeScript.obstacleDetector.FrontArenaBoundsDistance() > Constants.RangeTriggerGhost && 
						bikeScript.obstacleDetector.FrontObstacleDistance()<bikeScript.Speed()*Constants.SpeedTriggerGhost && 
						bikeScript.obstacleDetector.NearestPlayerDistance() < Constants.RangeTriggerGhost);
			case PowerupType.Acceleration:
				return (bikeScript.obstacleDetector.FrontObstacleDistance()>=bikeScript.Speed()*Constants.SpeedTriggerAccel);
			case PowerupType.Brakes:
				// Brakes fire when the obstacle ahead is closer than one unit of speed.
				return (bikeScript.obstacleDetector.FrontObstacleDistance()<bikeScript.Speed());
			case PowerupType.BulletTime:
				return (bikeScript.obstacleDetector.FrontObstacleDistance()<bikeScript.Speed()*Constants.SpeedTriggerBulletTime && 
						bikeScript.obstacleDetector.NearestPlayerDistance() < Constants.RangeTriggerBulletTime);
			case PowerupType.Juggernaut:
				return (bikeScript.obstacleDetector.FrontArenaBoundsDistance() > Constants.RangeTriggerGhost && 
						bikeScript.obstacleDetector.FrontObstacleDistance()<bikeScript.Speed()*Constants.SpeedTriggerGhost && 
						bikeScript.obstacleDetector.NearestPlayerDistance() < Constants.RangeTriggerGhost);
			default:
				return true;
		}
	}
	
	/// <summary>
	/// Triggers only the first matching slot; does nothing when none match.
	/// </summary>
	public virtual void TryUsePowerup(PowerupType ptype)
	{
		for(int i=0;i<holdingPowerups.Length;i++)
		{
			PowerupData data = holdingPowerups[i];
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
		// Tests against 0, while DisableCurrentPowerup treats 1 as no bonus.
		return currentPowerup!=null && currentPowerup.jumpBonus!=0;
	}
	
	
}
