using System;
using UnityEngine;

[Serializable]
public class Powerup : MonoBehaviour
{
	public MeshRenderer model;
	
	public PowerupType pType;
	public PowerupFactory parentFactory;
	
	public bool explosionEnabled;
	public Explosion explosion;
	public Color explosionColor;
	
	public StaticAnimator Static;
	
	private PowerupData myData;

	/// <summary>
	/// Runs locally and as an RPC; OneUp pickups are drawn twice as large, raised 1.5 times in
	/// height, and lose their beacon.
	/// </summary>
	[RPC]
	public void SetType(PowerupType type)
	{
		this.pType = type;
		this.myData = AySingleton<GameObjectFactory>.instance.GetDataFor(type);

		if(this.pType == PowerupType.OneUp)
		{
			// Make it special!!!
			this.model.transform.localScale *= 2.0f;
			Vector3 newPosition = this.model.transform.position;
			newPosition.y *= 1.5f;
			this.model.transform.position = newPosition;
			Destroy (base.gameObject.GetComponent(typeof(Beacon)) as Beacon);
		}

		if(this.Static != null)
		{
			this.Static.StartStatic(Constants.PowerupStaticTime);
		}
	}

	public void PowerupAction(BikeScript bike)
	{
		Debug.Log("Powerup of type " + this.pType + " hit by " + bike.bikeName);

		// Only the server forwards the pickup, so clients repeat it through PowerupActionRemote;
		// the remote run is not server, so it is not sent on again.
		if(Network.peerType == NetworkPeerType.Server)
		{
			this.networkView.RPC("PowerupActionRemote", RPCMode.Others, ((NetworkView)bike.networkView).viewID);
		}
		
		if (this.explosion == null)
		{
			Debug.Log ("Explosion prefab is null");
		}

				
		if (this.explosionEnabled)
		{
			Explosion tempInstance = (Explosion)Instantiate(
				this.explosion, this.transform.position, this.transform.rotation);

			if (tempInstance == null)
			{
				Debug.Log("Explosion is null");
			}

			((Renderer)tempInstance.renderer).material.SetColor("_TintColor", this.explosionColor);
		}

		// The data is shared from the factory, not copied per pickup.
		bike.powerups.acceptPowerUp(this.GetData());

		Destroy(this.gameObject);
	}

	[RPC]
	public void PowerupActionRemote(NetworkViewID viewID)
	{
		Debug.Log ("Remote powerup call");
		// Finds the bike locally through the shared view ID.
		PowerupAction((BikeScript)NetworkView.Find(viewID).observed.GetComponent(typeof(BikeScript)));
	}

	public PowerupData GetData()
	{
		return this.myData;
	}
}
