/*
 * A light flash that fades from twice initialIntensity to zero while its range grows toward
 * finalRange, then destroys its object.
 */
using UnityEngine;

[System.Serializable]
public partial class Flash : MonoBehaviour {
	
	public Light lightSource;
	public float duration;
	public float initialIntensity;
	public float finalRange;
	
	private float startDuration;
	
	// Use this for initialization
	void Start ()
	{
		// A zero duration falls back to a quarter second.
		startDuration = duration = (duration!=0?duration:.25f);
		lightSource.intensity = initialIntensity;
		lightSource.range = .01f;
	}
	
	// Update is called once per frame
	void Update () {
		if(duration > 0)
		{
			// Halfway through, intensity equals initialIntensity and range is half of finalRange.
			lightSource.intensity = duration*2/startDuration*initialIntensity;
			lightSource.range = finalRange*(startDuration-duration)/startDuration;
			duration-=Time.deltaTime;
		}
		else Destroy(gameObject);
	}
}
