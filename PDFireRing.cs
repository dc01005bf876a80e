/*
 * Fire ring powerup: activation builds an effect that follows the bike and is tagged and layered
 * by the bike's name, and deactivation destroys that bike's ring.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PDFireRing : PowerupData
{
	private Dictionary<String,GameObject> fireRingDict;
	public PDFireRing() : base() {
		fireRingDict = new Dictionary<String,GameObject>(4);
	}
	
	public override void Activate (BikeScript bikeScript)
	{
		GameObjectFactory factory = AySingleton<GameObjectFactory>.instance;
		GameObject fireRingObject = factory.BuildPowerupEffect(PowerupType.NumOf);
		
		fireRingObject.transform.position = bikeScript.transform.position;
		
		AyFollower followerScript = fireRingObject.GetComponent<AyFollower>();
		
		followerScript.following = bikeScript.gameObject;
		// The tag is the bike name plus Projectile, e.g. a bike named Red gives RedProjectile.
		fireRingObject.tag = bikeScript.bikeName + "Projectile";
		
		fireRingObject.layer = (int)(GameModerator.layerMap[bikeScript.bikeName]);
		
		// Keyed by bike name so Deactivate can find this bike's ring.
		this.fireRingDict[bikeScript.bikeName] = fireRingObject;
	}
	
	public override void Deactivate (BikeScript bikeScript)
	{
		String name = bikeScript.bikeName;
		if(this.fireRingDict[name] != null)
		{
			GameObject fireRing = this.fireRingDict[name];
			GameObject.Destroy(fireRing);
			this.fireRingDict[name] = null;
		}
	}
}
