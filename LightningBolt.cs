/*
 * Draws a jittering lightning bolt as a line from this object to a target point, pushing the inner
 * vertices off the line with 3D Perlin noise that grows toward the far end. An optional end light,
 * cloned from light2 at Awake and parented here, follows the second-to-last vertex. EnableLight
 * and DisableLight set the light's intensity and the audio volume and pitch. Becoming invisible
 * switches the component off, and becoming visible switches it back on.
 */
using UnityEngine;

[System.Serializable]
public partial class LightningBolt : MonoBehaviour 
{ 
	public Vector3 target;		//the end of the bolt
	
	public float speed = 1;
	public float scale = 1;
	public Light light2;
	private Light endLight;
	public float minIntensity = .4f;
	public float maxIntensity = 1;
	private LineRenderer lineRenderer;	
	public Perlin noise;
	public static int zigs = 6;
	
	public float oneOverZigs;

	private AudioSource audioSource;
	public float onVolume = .8f;
	public float offVolume = .35f;
	public float minPitch = .8f;
	public float maxPitch = 1.5f;
	
	public virtual void Awake () {
		// Step fraction between vertices: with 6 zigs, vertices 0 to 4 sit at i/6 of the way, and
		// the last vertex jumps to target.
		oneOverZigs = 1f/zigs;
		lineRenderer = GetComponent(typeof(LineRenderer)) as LineRenderer;
		lineRenderer.enabled = true;
		lineRenderer.SetVertexCount(zigs);
		if(light2)
		{
			endLight = Instantiate(light2, transform.position, Quaternion.identity) as Light;
			endLight.transform.parent = transform;
		}
		audioSource = GetComponent(typeof(AudioSource)) as AudioSource;
	}
	
	public virtual void Update () {
		// A paused game mutes the bolt, but the rest of Update still runs.
		if(Time.timeScale==0)
			audioSource.volume = 0;
		
		if(noise==null) noise = new Perlin();
		// Each axis samples noise at its own time rate, so the three offset components move
		// independently.
		float timeX = Time.time * speed * 0.1365143f;
		float timeY = Time.time * speed * 1.21688f;
		float timeZ = Time.time * speed * 2.5564f;
		
		for (int i = 0; i < zigs-1; i++)
		{
			Vector3 pos = Vector3.Lerp(transform.position, target, oneOverZigs * i);
			Vector3 offset = new Vector3(noise.Noise(timeX + pos.x, timeX + pos.y, timeX + pos.z), noise.Noise(timeY + pos.x, timeY + pos.y, timeY + pos.z), noise.Noise(timeZ + pos.x, timeZ + pos.y, timeZ + pos.z));
			// Displacement scales with i/zigs, so vertex 0 stays on this object and the jitter
			// grows toward the target.
			pos += offset * scale * (i * oneOverZigs);
			lineRenderer.SetPosition(i,pos);
			if(endLight && endLight.enabled && i==zigs-2)
				endLight.transform.position=pos;
		}
		// The final vertex is pinned exactly to target, with no noise.
		lineRenderer.SetPosition(zigs-1,target);
	}
	
	public virtual void OnBecameInvisible()
	{
		// Collapsing target onto this position leaves the bolt at zero length unless target is
		// reassigned.
		target = transform.position;
		if(endLight!=null)
			endLight.enabled=false;
		enabled=false;
	}
	
	public virtual void OnBecameVisible()
	{
		enabled=true;
	}
	
	public virtual void EnableLight(float relativeBonus)	//relativeBonus is between 0 and 1
	{
		// The light turns on only while the component is enabled, but the audio is updated either
		// way.
		if(enabled && endLight)
		{
			endLight.enabled=true;
			endLight.intensity = minIntensity + relativeBonus*(maxIntensity-minIntensity);
		}
		
		if(relativeBonus>0)
		{
			audioSource.volume = onVolume;
			// With the defaults, a bonus of .5 gives pitch .8 + .5*.7 = 1.15.
			audioSource.pitch = minPitch + relativeBonus*(maxPitch-minPitch);
		}
		else
		{
			audioSource.volume = offVolume;
			audioSource.pitch = minPitch;
		}
	}
	
	public virtual void DisableLight()
	{
		if(endLight)
		{
			endLight.enabled=false;
			endLight.intensity = minIntensity;
		}
		audioSource.volume = offVolume;
		audioSource.pitch = minPitch;
	}
}
