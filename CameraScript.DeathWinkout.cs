/*
 * Plays the death wink-out every frame while tagged dead, unpaused and offline.
 */
using UnityEngine;

public partial class CameraScript : MonoBehaviour {

	void Update () {
		if( this.tag == "Death Human" && Time.timeScale == 1.0f && Network.peerType == NetworkPeerType.Disconnected) {
			cameraEffects.DeathWinkout();
		}
	}
}
