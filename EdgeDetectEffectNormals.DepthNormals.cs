/*
 * Makes the camera render a depth-and-normals texture when the effect starts.
 */
using UnityEngine;

[ExecuteInEditMode]
partial class EdgeDetectEffectNormals : ImageEffectBase {
	void Start() {
		camera.depthTextureMode = DepthTextureMode.DepthNormals;
	}
}
