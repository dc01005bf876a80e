/*
 * Settings: the materials to animate and a per-axis velocity that defaults to .2 on both axes.
 */
using UnityEngine;

[System.Serializable]
public partial class IlluminationAnimator : MonoBehaviour {
	public Material[] targetMaterials;
	public Vector2 Velocity = new Vector2(.2f,.2f);
}
