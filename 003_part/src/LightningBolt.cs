using UnityEngine;


[System.Serializable]
public class LightningBolt : MonoBehaviour
{
	//bolt will go towards this target
	public Vector3 target;
	//how fast the bolt will "writhe" or animate
	public float speed = 1.0f;
	//how scrunchy your electricity is
	public float scale = 1.0f;
	//you are what you feed yourself
	public float minIntensity = 0.4f;
	public float maxIntensity = 1.0f;

	//cached line renderer for now... temporary
	private LineRenderer lineRenderer;
	public Perlin noise;
	public float oneOverZigs;
	[System.NonSerialized]
	static public int zigs = 6;

	private AudioSource audioSource;
	public float onVolume = 0.8f;
	public float offVolume = 0.35f;
	public float minPitch = 0.8f;
	public float maxPitch = 1.5f;


	public void Awake()
	{
		// Fraction of the bolt length between neighbouring points; e.g. with 6 zigs each step is
		// 1/6.
		oneOverZigs = 1f / zigs;
		
		lineRenderer = (LineRenderer) GetComponent(typeof(LineRenderer));
		lineRenderer.enabled = true;
		// The line has exactly zigs points: zigs-1 noisy ones plus the target as the last.
		lineRenderer.SetVertexCount(zigs);

		audioSource = (AudioSource) GetComponent(typeof(AudioSource));
	}

	private void Start()
	{
		if (LSApplication.instance.soundsEnabled && audioSource != null) {
			audioSource.Play();
		}
	}
	
	public void Update()
	{
		if (Time.timeScale == 0.0f && audioSource != null) {
			audioSource.volume = 0.0f;
		}
					
		if (noise == null)
			noise = new Perlin();
		
		//generate three values based on time to iterate between for noise texture
		float timeX = Time.time * speed * 0.1365143f;
		float timeY = Time.time * speed * 1.21688f;
		float timeZ = Time.time * speed * 2.5564f;
		
		//approach target in noise-delta stumble fashion
		for (int i = 0; i < zigs - 1; i++)
		{
			//arrange points along a straight line towards target
			Vector3 position = Vector3.Lerp(transform.position, target, oneOverZigs*i);
					
			//generate a noise vector for the deviation from said line
			Vector3 offset = new Vector3(
				noise.Noise(timeX + position.x, timeX + position.y, timeX + position.z),
				noise.Noise(timeY + position.x, timeY + position.y, timeY + position.z),
				noise.Noise(timeZ + position.x, timeZ + position.y, timeZ + position.z));
			
			//set its position between the two places as a function of how far along we
			//are along said line. The larger that distance is, the more allowed the literal
			//noise deviation is
			position += (offset * scale * (i*oneOverZigs));

			lineRenderer.SetPosition(i, position);
		}

		lineRenderer.SetPosition(zigs-1, target);
	}

	public void OnBecameInvisible() {
		//so it doesn't go up amost to target and then instantly change
		target = transform.position;
		this.enabled = false;
	}
	public void OnBecameVisible() {
		this.enabled = true;
	}

	public void EnableLight(float relativeBonus) {
		//if audio source not yet enabled, or at least wasn't
		if (!enabled && audioSource != null) {
			//set volume to full and pitch in accordance to relativeBonus
			if (relativeBonus > 0.0f) {
				audioSource.volume = onVolume;
				// relativeBonus of 0..1 maps pitch linearly from minPitch to maxPitch; values over
				// 1 go past maxPitch.
				audioSource.pitch = minPitch + relativeBonus*(maxPitch - minPitch);
			} else {
				audioSource.volume = offVolume;
				audioSource.pitch = minPitch;
			}


		}
	}

	public void DisableLight() {
		if(audioSource != null) {
			//lower its volume and pitch to the off values
			audioSource.volume = offVolume;
			audioSource.pitch = minPitch;

		}
	}
}
