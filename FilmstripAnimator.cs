using UnityEngine;


public partial class FilmstripAnimator: MonoBehaviour {
	
	/// <summary>
	/// Advances one frame per 1/fps seconds; e.g. at 30 fps a frame lasts about 0.033 s. Leftover
	/// time past the threshold is dropped, not carried over.
	/// </summary>
	void Update() {
		//use Time.deltaTime to keep track of frames instead of Time.time because for some reason
		//time is controlled by outside factors and not this program (i.e is not monotonic)
		currentTime += Time.deltaTime;

		//if we pass fps threshold, change frame and reset counters
		if(currentTime >= 1.0f/fps) {
			// Each step shifts the offset by 1/numFrames of the texture width, so numFrames steps
			// make one full strip; numFrames of zero gives an infinite step.
			currentTime = 0.0f;
			//if not null
			if(targetMaterial) {
				//change offset slightly
				targetMaterial.SetTextureOffset("_MainTex", targetMaterial.GetTextureOffset("_MainTex") + Vector2.right*(1.0f/numFrames));
			}
		}
	}
}
