/*
 * Serialized settings: the target material, the frame rate, the frame count and the elapsed time.
 */
using UnityEngine;

[System.Serializable]
public partial class FilmstripAnimator : MonoBehaviour {
	public Material targetMaterial;
	
	public float fps = 30;
	public int numFrames;
	
	private float currentTime;
}
