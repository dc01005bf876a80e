using UnityEngine;

[System.Serializable]
public partial class FilmstripAnimator : MonoBehaviour {
	public Material targetMaterial;
	
	public float fps = 30;
	public int numFrames;
	
	private float currentTime;
	
	// Update is called once per frame
	void Update () {
		currentTime += Time.deltaTime;
		// Steps one frame every 1/fps seconds; leftover time is dropped, not carried over.
		if(currentTime < 1/fps)
			return;
		currentTime = 0;
		if(targetMaterial)
			targetMaterial.SetTextureOffset("_MainTex", targetMaterial.GetTextureOffset("_MainTex") + Vector2.right*(1f/numFrames));
	}
}
