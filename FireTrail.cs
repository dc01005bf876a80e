/*
 * Places a tinted particle fire trail ahead of a bike, sets how long it has left and turns
 * emission on. Start caches the emitter's maximum emission before trails begin.
 */
using UnityEngine;

[System.Serializable]
public partial class FireTrail : MonoBehaviour 
{
	public ParticleEmitter emitter;
	public BikeScript target;
	public float timeLeft = 0;
	public float distanceAhead;
	public float thicknessFactor = 30;
	
	private float startAmount;
	
	public virtual void Start()
	{
		startAmount = emitter.maxEmission;
	}
		
	public virtual void BeginTrail(BikeScript targetBike, float length, Color trailColor,bool oneShot)
	{
		target = targetBike;
		if(target!=null)transform.position=target.transform.position + target.BikeForwardDirection()*distanceAhead;
		timeLeft = length;
		renderer.material.SetColor("_TintColor",trailColor);

		if(oneShot)
		{
			// A one-shot trail gets a near-zero time left, and length instead multiplies the
			// emission amounts.
			timeLeft = .01f;
			particleEmitter.minEmission = particleEmitter.minEmission * length;
			particleEmitter.maxEmission = particleEmitter.maxEmission * length;
		}
		
		emitter.emit = true;
	}
}
