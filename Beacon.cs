using UnityEngine;

/// <summary>
/// Marks an object the AI steers by (AIPlayer3.Mood reads it through a raycast hit): an attracting
/// beacon draws bikes within maxAttractDistance (and beyond minAttractDistance when it is to a
/// side); a repelling one makes them jump or swerve within startRepelDistance. Distances in metres,
/// set per object; the defaults are choices.
/// </summary>
[System.Serializable]
public class Beacon : MonoBehaviour
{
	public bool attractsAI = true;
	public bool repelsAI = false;
	public float maxAttractDistance = 30.0f;
	public float minAttractDistance = 5.0f;
	public float startRepelDistance = 10.0f;
}
