using UnityEngine;

/// <summary>
/// Menu camera orbiting the Y axis at a fixed height while turning toward the moderator's center of
/// attention.
/// </summary>
public partial class HoveringCamera : MonoBehaviour {
}
