using UnityEngine;

public partial class IlluminationAnimator: MonoBehaviour {
}
