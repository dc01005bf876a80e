using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The arena's map of danger and attraction that the AI reads, on the ground plane (x, z). Each
/// increment adds a weight at a spot; the cost of a spot is the sum of the weights around it, each
/// fading to nothing at influenceRadius. Positive weights raise the cost (danger), negative ones
/// lower it (attraction).
/// </summary>
[System.Serializable]
public class InfluenceMap : MonoBehaviour
{
	public float influenceRadius = 15.0f; // a choice
	public float lookAhead = 10.0f;       // a choice
	private List<Vector2> spots = new List<Vector2>();
	private List<float> weights = new List<float>();

	virtual public void IncrementWeight(Vector2 position, float weight)
	{
		spots.Add(position);
		weights.Add(weight);
	}

	/// <summary>
	/// The cost of the spot lookAhead metres from position along direction (its y is ignored).
	/// </summary>
	virtual public float GetCost(Vector2 position, Vector3 direction)
	{
		Vector2 spot = position + new Vector2(direction.x, direction.z).normalized * lookAhead;
		float cost = 0;
		for (int i = 0; i < spots.Count; i++)
			cost += weights[i] * Mathf.Max(0, 1 - (spots[i] - spot).magnitude / influenceRadius);
		return cost;
	}
}
