/*
 * Shows frames per second averaged over each updateInterval. Frames and elapsed time accumulate
 * until the interval runs out, then the text is set and the counters reset.
 */
using UnityEngine;

public class FPSCounter : MonoBehaviour
{
    public SpriteText fpsText;

	public float updateInterval = 0.5f;
	float timeLeft;
	float accumTime;
	int frames;

	void Start()
	{
		timeLeft = updateInterval;
		accumTime = 0f;
		frames = 0;
	}

	void Update()
	{
		timeLeft -= Time.deltaTime;
		accumTime += Time.deltaTime;
		frames++;
		
		// Interval ended - update GUI text and start new interval
		if( timeLeft <= 0d )
		{
			// 30 frames over 0.5 seconds shows "60.0"; the format pads to two digits, so 9.5 shows
			// "09.5".
			fpsText.Text = string.Empty + (frames/accumTime).ToString("00.0");
			timeLeft = updateInterval;
			accumTime = 0f;
			frames = 0;
		}
	}
}
