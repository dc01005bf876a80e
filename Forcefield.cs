/*
 * Cycles a force field on and off on a timer: each frame counts down, starts a static effect once
 * within a threshold, and at zero first stops any playing static, then flips the field. The server
 * sends the flip to other peers by RPC and flips locally, as does a disconnected game.
 */
using UnityEngine;

public class Forcefield : MonoBehaviour {
	
	public bool forcefieldOn = true;
	public float pulseFreq = 2.0f;
	public float timeToTransition;
	
	public AudioClip ambientSound;
	public AudioSource audioSource;
	
	public void Update () {
		//if during static animation, disable it
		timeToTransition -= Time.deltaTime;
		StaticAnimator staticAnimator = GetComponent(typeof(StaticAnimator)) as StaticAnimator;
		// With static still playing, this frame only stops it; the flip follows on the next frame,
		// because the timer stays at or below zero.
		if (timeToTransition <= 0 && staticAnimator.playing) {
			staticAnimator.StopStatic();
		} else if (timeToTransition <= 0) {
				if (Network.peerType == NetworkPeerType.Server && networkView != null) {
					networkView.RPC("TransitionAllFields", RPCMode.Others, forcefieldOn);
				}
				
				if (Network.peerType == NetworkPeerType.Server || Network.peerType == NetworkPeerType.Disconnected) {
					TransitionField(forcefieldOn);
				}
		} else if (timeToTransition <= Constants.ForcefieldStaticThreshold && !staticAnimator.playing) {
			renderer.enabled = true;
			staticAnimator.StartStatic(timeToTransition);
		}
	}
	
	[RPC]
	public void TransitionAllFields(bool currentValue)
	{
		GameObject[] fields = GameObject.FindGameObjectsWithTag("Forcefield");
		foreach(GameObject field in fields)
		{
			Forcefield forcefield = field.GetComponent(typeof(Forcefield)) as Forcefield;
			forcefield.TransitionField(currentValue);
		}
	}
	
	public void TransitionField(bool currentValue)
	{
		forcefieldOn = currentValue;
		// Stores the negation, so passing true leaves the field off; the timer then restarts at
		// pulseFreq.
		forcefieldOn = !forcefieldOn;
		renderer.enabled = forcefieldOn;
		collider.enabled = forcefieldOn;
		timeToTransition = pulseFreq;
		
		if (forcefieldOn) {
			audioSource.Stop();
			audioSource.clip = ambientSound;
			audioSource.loop = true;
			audioSource.Play();
		} else {
			audioSource.Stop();
		}
	}
}
