/*
 * Fades an overlay material's alpha back and forth between 0 and 1 and scrolls both materials'
 * texture offsets along flowVector.
 */
using UnityEngine;

[System.Serializable]
public class Lava : MonoBehaviour
{
	public Vector2 flowVector = new Vector2(0,1);
	public float fps = 3;
	
	public Material baseMaterial;
	public Material overlayMaterial;
	
	private float frameSlider;
	private float deltaSlider = 1.0f;

	// Update is called once per frame
	public void Update ()
	{
		frameSlider += deltaSlider * Time.deltaTime * fps;
		
		frameSlider = Mathf.Clamp(frameSlider,0.0f,1.0f);
		// The fade reverses at each bound. At an fps of 3, each fade in or out takes about a third
		// of a second.
		if(frameSlider >= 1 || frameSlider <= 0 ) deltaSlider *= -1;
		
		overlayMaterial.color = new Color(1,1,1, frameSlider);
		baseMaterial.mainTextureOffset = overlayMaterial.mainTextureOffset += Time.deltaTime * flowVector;
	}
	
}
