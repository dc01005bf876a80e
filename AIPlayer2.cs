/*
 * Declares a serializable MonoBehaviour whose only method, Main, has an empty body.
 */
using UnityEngine;

[System.Serializable]
public class AIPlayer2 : MonoBehaviour {
	
	public virtual void Main() {
		
	}
}
