using UnityEngine;

/// <summary>
/// Keeps random obstacles from appearing on this object: RandomSpawnZone refuses a spot whose
/// spawn radius reaches within clearance of it on the ground plane.
/// </summary>
[System.Serializable]
public class DoNotSpawnOnThis : MonoBehaviour
{
	public float clearance = 5.0f; // metres, a choice

	virtual public bool CanSpawnHere(Vector3 position, float radius)
	{
		Vector2 offset = new Vector2(position.x - transform.position.x, position.z - transform.position.z);
		return offset.magnitude >= radius + clearance;
	}
}
