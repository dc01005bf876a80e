using UnityEngine;


[System.Serializable]
public class Flash: MonoBehaviour {
	public Light lightSource;

	//flash lasts this amount of seconds
	public float duration;
	//flares with this brightness, fades to zero brightness
	public float initialIntensity;
	//flares to this range, then closes in on itself
	public float finalRange;

	private float startDuration;
	
	public void Start() {
		//100% failsafe
		startDuration = duration != 0.0f ? duration : 0.25f;
		lightSource.intensity = initialIntensity;
		lightSource.range = 0.01f;
	}
	
	public void Update() {
		if(duration > 0.0f) {
			// Intensity starts at twice initialIntensity and falls linearly to zero, while range
			// grows from zero to finalRange.
			lightSource.intensity = (duration*2/startDuration)*initialIntensity;
			lightSource.range = finalRange * (startDuration-duration) / startDuration; 
			
			duration -= Time.deltaTime;
			
		} else {
			Destroy(gameObject);
		}
		
	}
}
