using UnityEngine;

public partial class MiniMapCamera : MonoBehaviour {
}
