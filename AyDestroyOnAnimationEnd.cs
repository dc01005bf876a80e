/*
 * Destroys its GameObject once the referenced animation has been seen playing and then stops; an
 * animation that never starts keeps it alive.
 */
using UnityEngine;

public class AyDestroyOnAnimationEnd : MonoBehaviour
{
	public Animation animation;
	
	private bool animationStarted;
	
	private void Update()
    {
		if(this.animationStarted && !this.animation.isPlaying)
		{
			Destroy(this.gameObject);
		}
		else if(this.animation.isPlaying && !this.animationStarted)
		{
			this.animationStarted = true;
		}
    }
}
