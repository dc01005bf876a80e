/*
 * Widens the camera's field of view as speed rises. While the followed camera target is null, each
 * DeathWinkout call speeds up a further widening until the camera stops drawing.
 */
using UnityEngine;

[System.Serializable]
public partial class CameraEffects : MonoBehaviour {
	public float targetFOV = 90;
	public float cameraDistortionFactor = .006f;
	public float maxFOV = 140;
	public bool starStreaks;
	public float starStreakThreshold = 1.4f;	//the FOV value at which the stars will begin streaking, if they're enabled.
	public ParticleEmitter stars;
	public int numStars = 100;
	public LineRenderer streaks;
	
	public Camera targetCamera;
	
	private bool winkingOut = false;
	private float winkOutVelocity = 0;
	public float winkOutAcceleration = 1;
	
	public virtual void Start()
	{
		targetCamera = camera;
	}
	
	public virtual void SetFOV(float speed) {
		// The widening grows with the square of speed: at speed 100 with the defaults, 90*(1+0.36)
		// = 122.4, clamped between targetFOV and maxFOV.
		camera.fieldOfView = Mathf.Clamp(targetFOV*(1+cameraDistortionFactor*speed*cameraDistortionFactor*speed), targetFOV, maxFOV);	
	}
	
	public virtual void DeathWinkout()
	{
		if(((targetCamera.GetComponent(typeof(CameraScript)) as CameraScript).target==null))
		{
			winkOutVelocity+=Time.deltaTime*winkOutAcceleration;
			// Once the field of view is nearly 180, a culling mask of 0 makes the camera render no
			// layers.
			if(camera.fieldOfView<179.99f) camera.fieldOfView+=Time.deltaTime*winkOutVelocity; else camera.cullingMask = 0;
			winkingOut = true;
		}
	}
}
