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
		
	public virtual void BeginTrail(BikeScript tar, float length, Color trailColor,bool oneShot)
	{
		target = tar;
		// With no target the trail stays where it was spawned.
		if(target!=null)transform.position=target.transform.position + target.BikeForwardDirection()*distanceAhead;
		timeLeft = length;
		renderer.material.SetColor("_TintColor",trailColor);

		// One-shot trails emit a single burst scaled by length, and stop almost at once.
		if(oneShot)
		{
			timeLeft = .01f;
			particleEmitter.minEmission = particleEmitter.minEmission * length;
			particleEmitter.maxEmission = particleEmitter.maxEmission * length;
		}
		
		emitter.emit = true;
	}
	
	public virtual void FixedUpdate () {
		// Counts real time under slowed time, freezes while paused, and self-destructs ten seconds
		// after ending so particles can fade.
		timeLeft-=Time.timeScale==0?0:Time.fixedDeltaTime/Time.timeScale;
		if(timeLeft < -10) Destroy(gameObject);
		if(target!=null && timeLeft > 0)
		{
			transform.position=target.transform.position + target.BikeForwardDirection()*distanceAhead;
			// Emission grows with bike speed and shrinks under slow motion.
			emitter.minEmission = startAmount * target.speed / (thicknessFactor*Time.timeScale);
			emitter.maxEmission = startAmount * target.speed / (thicknessFactor*Time.timeScale);
		}
		else if(timeLeft <= 0 || target == null)
			emitter.emit = false;
	}
}
