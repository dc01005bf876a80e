using UnityEngine;
using System.Collections;

/// <summary>
/// One bike's score for the round: points for every opponent that crashes while its bike is still
/// running. GameModerator tells every enabled manager about each crash and banks FinalScore as the
/// tournament score.
/// </summary>
[System.Serializable]
public class ScoreManager : MonoBehaviour
{
	public BikeScript target;
	public float pointsPerCrash = 100; // a choice
	private float score = 0;
	private float pending = 0;

	/// <summary>
	/// Waits a frame so that when both bikes crash into each other, this bike's own crash has
	/// disabled the manager first and no points are given. Until then the points are pending.
	/// </summary>
	virtual public IEnumerator OpponentCrashed()
	{
		pending += pointsPerCrash;
		yield return null;
		pending -= pointsPerCrash;
		if (enabled)
			score += pointsPerCrash;
	}

	/// <summary>
	/// The bike is out: the manager stops scoring and no longer hears of crashes.
	/// </summary>
	virtual public void SelfCrashed()
	{
		enabled = false;
	}

	/// <summary>
	/// Pending points count while the bike is still in, so the crash that ends a round (banked in
	/// the same frame) is scored.
	/// </summary>
	virtual public float FinalScore()
	{
		return enabled ? score + pending : score;
	}
}
