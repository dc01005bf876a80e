/*
 * Sets a powerup's type, locally or as an RPC, fetches its data from the GameObjectFactory, and
 * starts its static effect when one is attached.
 */
using System;
using UnityEngine;

public partial class Powerup : MonoBehaviour
{
	private PowerupData myData;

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
			// Scales the model's world height, e.g. y 2 becomes 3, while a model at y 0 stays
			// there.
			newPosition.y *= 1.5f;
			this.model.transform.position = newPosition;
			Destroy (base.gameObject.GetComponent(typeof(Beacon)) as Beacon);
		}

		if(this.Static != null)
		{
			this.Static.StartStatic(Constants.PowerupStaticTime);
		}
	}

	public PowerupData GetData()
	{
		return this.myData;
	}
}
