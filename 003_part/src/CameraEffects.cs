using UnityEngine;

public partial class CameraEffects : MonoBehaviour {
}
