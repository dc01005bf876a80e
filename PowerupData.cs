/*
 * Holds one powerup's settings and applies them to a bike. Activate adds a following effect, a
 * jump, a smoke trail, a wall colour, ghosting, a flash, a wall size, a sound and a missile
 * volley, each as its fields ask. Deactivate undoes the ghosting, the flip, the wall size and the
 * wall colour, and removes the juggernaut or ghost effect object. Effect objects are stored per
 * bike name, so each bike's object can be found again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class PowerupData : MonoBehaviour
{
	// Used for pickup UI
    public Color rgbColor;

	public bool fireMissile;

	// For specialized powerups
	public GameObject artPrefab;

	//For juggernaut and ghost
	private Dictionary<String,GameObject> shieldObjects = new Dictionary<String,GameObject>();
	
	public virtual void Activate(BikeScript bikeScript)
	{

		
		// Shields, ghosting, acceleration and jumps all show a following effect object; NewMenu's
		// scenes have no GameObjectFactory to build one.
		if(AySingleton<GameObjectFactory>.instance != null
			&& (this.juggernauted || this.ghosted || this.accelerationBonus > 0.0f || this.jumpBonus > 0.0f))
		{
			GameObjectFactory factory = AySingleton<GameObjectFactory>.instance;
			GameObject shieldObject = factory.BuildPowerupEffect(this.ptype);
			
			Transform bikeTransform = bikeScript.transform;
			Transform shieldTransform = shieldObject.transform;
			shieldTransform.position = bikeTransform.position;
			shieldTransform.rotation = bikeTransform.rotation;

			AyFollower followerScript = shieldObject.GetComponent<AyFollower>();
			followerScript.following = bikeScript.gameObject;

			// Deactivate looks this object up again by bike name.
			this.shieldObjects[bikeScript.bikeName] = shieldObject;
		}
		
		if(this.jumpBonus > 0.0f)
		{
			bikeScript.Jump();

		}

		if(this.hasSmoke)
		{
			// The fire trail is given this powerup's length and smokeColor.
			GameObject trail = (GameObject)Instantiate(bikeScript.fireTrailPrefab);
			((FireTrail)trail.GetComponent(typeof(FireTrail))).BeginTrail(bikeScript, this.length, this.smokeColor, false);

		}
		if(this.hasTrail)
		{
			bikeScript.ChangeWallColor(this.trailColor);
		}
		
		if(this.ghosted)
		{	
			// Every wall this bike owns switches to the ghosted material with half a second of
			// static.
			foreach(WallScript wall in FindObjectsOfType(typeof(WallScript)))
			{
				if(wall.owner == bikeScript)
				{	
					wall.renderer.material = bikeScript.ghostedMaterial;
					wall.GetComponent<StaticAnimator>().StartStatic(0.5f);
				}
			}
			Transform lightsTransform = bikeScript.transform.Find("Light_Wheel_Lights_GEO");
			lightsTransform.renderer.material = bikeScript.ghostedMaterial;
			// Reused to reach the renderer on the bike's own transform after the lights child.
			lightsTransform = bikeScript.transform;
			
			lightsTransform.renderer.material = bikeScript.ghostedMaterial;
			
			StaticAnimator bodyStatic = ((StaticAnimator)bikeScript.transform.Find("Light_Wheel_Main_Body_GEO").GetComponent(typeof(StaticAnimator)));
			bodyStatic.StartStatic(this.length);

		}

		// Parented to the bike so the flash moves with it.
		GameObject flash = 
			(GameObject)Instantiate(bikeScript.flash, bikeScript.transform.position, bikeScript.transform.rotation);
		flash.transform.parent = bikeScript.transform;
		
		if(this.wallScaleFactor != 1.0f)
		{
			bikeScript.ChangeWallSize(this.wallScaleFactor);
		}
		
		// Picks one sound: a positive bonus plays accelerate and a negative one plays power-down,
		// while zero plays bullet-time only when time is slowed.
		if(this.accelerationBonus == 0)
		{
			if(this.timeSlowed)
			{
				bikeScript.audioSource.PlayOneShot(bikeScript.powerUpBulletTime);
			}
		}
		else if(this.accelerationBonus > 0)
		{
			bikeScript.audioSource.PlayOneShot(bikeScript.accelerateSound);
		}
		else
		{
			bikeScript.audioSource.PlayOneShot(bikeScript.powerDownSound);
		}

		if(this.fireMissile)
		{
			GameObjectFactory factory = AySingleton<GameObjectFactory>.instance;
			GameObject missile = null;
        	Vector3 bikeLeftDir = bikeScript.BikeLeftDirection();
        	Vector3 bikeForward = bikeScript.BikeForwardDirection();
			// Starts from the bike's position, 1 up and 3 ahead along the bike's forward
			// direction.
			Vector3 missileStart = bikeScript.transform.position 
				+ Vector3.up + bikeForward * 3.0f;
			
			MissileProjectile projectile = null;
			// Seven missiles, i from -3 to 3, are spaced 1.2 apart along the bike's left
			// direction, so they span 3.6 either side of the centre one.
			for(int i = -3; i <= 3; i++)
			{
				missile = GameObjectFactory.VanillaInstantiate(
					factory.missilePrefab);
				missile.transform.position = 
					missileStart + bikeLeftDir * (i * 1.2f);

				projectile = missile.GetComponent<MissileProjectile>();
				// Speed grows with the bike's own, e.g. a bike speed of 10 gives 30 + 30 = 60.
				projectile.BeginProjectile(bikeForward, 
				                  30.0f 
				                  + bikeScript.speed * 3.0f);
			}
		} 
	}
	
	public virtual void Deactivate(BikeScript bikeScript)
	{
		// May want it to have option to do fade off
		if(this.ghosted)
		{
			foreach(WallScript wall in FindObjectsOfType(typeof(WallScript)))
			{
				if(wall.owner == bikeScript)
				{
					wall.renderer.material = bikeScript.wallMaterial;
					wall.staticAnimation.StartStatic(0.5f);
				}
			}

			Transform lightsTransform = bikeScript.transform.Find("Light_Wheel_Lights_GEO");
			lightsTransform.renderer.material = bikeScript.wallMaterial;
			lightsTransform = bikeScript.transform;
			lightsTransform.renderer.material = bikeScript.wallMaterial;
		}

		if(this.juggernauted || this.ghosted)
		{
			string bikeName = bikeScript.bikeName;

			// The entry is cleared after destroying, so a repeated Deactivate finds null and
			// skips.
			if(this.shieldObjects.ContainsKey(bikeName) && this.shieldObjects[bikeName] != null)
			{
				GameObject shieldObject = this.shieldObjects[bikeName];
				GameObject.Destroy(shieldObject);
				this.shieldObjects[bikeName] = null;
			}
		}

		if(this.flipped)
		{
			// Mirrors the bike's height, e.g. y 2 becomes -2.
			bikeScript.transform.position = new Vector3(bikeScript.transform.position.x, -bikeScript.transform.position.y, bikeScript.transform.position.z);
		}
		
		if(this.wallScaleFactor != 1.0f)
		{
			// 1.0 restores the normal wall size after a scaled one.
			bikeScript.ChangeWallSize(1.0f);
		}
		
		// Runs for every powerup, resetting the wall colour to bikeScript.lastColor.
		bikeScript.ChangeWallColor(bikeScript.lastColor);
	}
}
