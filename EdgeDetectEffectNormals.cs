/*
 * Image effect that blits each rendered frame through its base class's material into the
 * destination.
 */
using UnityEngine;

[System.Serializable]
public partial class EdgeDetectEffectNormals : ImageEffectBase {
	public bool start;
	
void OnRenderImage (RenderTexture source, RenderTexture destination) {
	ImageEffects.BlitWithMaterial (material, source, destination);
}
}
