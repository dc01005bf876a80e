using UnityEngine;

/// <summary>
/// The timed static flicker on walls, forcefields and powerups: while playing, the renderer blinks
/// on and off every frame; when the time runs out (or StopStatic is called) it is left as it was
/// before the static started.
/// </summary>
[System.Serializable]
public class StaticAnimator : MonoBehaviour
{
	public bool playing = false;
	public float staticTimeRemaining = 0;
	private bool wasVisible;

	/// <summary>
	/// Called again while playing (a sinking wall does so every frame), it only sets the time left.
	/// </summary>
	virtual public void StartStatic(float time)
	{
		if (!playing)
			wasVisible = renderer.enabled;
		playing = true;
		staticTimeRemaining = time;
	}

	virtual public void StopStatic()
	{
		playing = false;
		staticTimeRemaining = 0;
		renderer.enabled = wasVisible;
	}

	virtual public void Update()
	{
		if (!playing)
			return;
		staticTimeRemaining -= Time.deltaTime;
		if (staticTimeRemaining <= 0)
			StopStatic();
		else
			renderer.enabled = !renderer.enabled;
	}
}
