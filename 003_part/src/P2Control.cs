using UnityEngine;

/// <summary>
/// Keyboard input for player two; mirrors P1Control with layer 16 and no fire button.
/// </summary>
public partial class P2Control : MonoBehaviour {
	
}
