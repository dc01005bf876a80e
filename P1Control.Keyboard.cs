/*
 * Reads player one's inputs on each call and sends edge-triggered turn, jump and duck commands to
 * the bike script, and fire to its power-ups.
 */
using UnityEngine;

public partial class P1Control : MonoBehaviour {
	
	// Listen to keys
	public void ControlBike () {
		
		//*Player1 control*//
		
		// Turn left
		if(leftControl) {
			if(Input.GetButtonUp("P1Left")) {
				leftControl = false;
			}
		}
		else if(Input.GetButtonDown("P1Left")) {
			// The flag latches until release, so holding the key turns only once.
			leftControl = true;
			bikeScript.TurnLeft();
		}
		
		// Turn right
		if(rightControl) {
			if(Input.GetButtonUp("P1Right")) {
				rightControl = false;
			}
		}
		else if(Input.GetButtonDown("P1Right")) {
			rightControl = true;
			bikeScript.TurnRight();
		}
		
		// Jump or duck if flipped
		if(bikeScript.flipped) {
			// Jump and duck share one latch, so neither repeats until either is released.
			if(heightControl) {
				if(Input.GetButtonUp("P1Jump")) {
					heightControl = false;
				}
				if (Input.GetButtonUp("P1Duck")) {
					heightControl = false;
				}
			}
			else {
				if(Input.GetButtonDown("P1Jump")) {
					heightControl = true;
					bikeScript.Jump();
				}
				if (Input.GetButtonDown("P1Duck")) {
					heightControl = true;
					bikeScript.Duck();
				}
			}
		}
		else if(Input.GetAxis("P1Jump") != 0) {// Jump with mouse wheel
			// Reads an axis with no latch, so this repeats on every call while nonzero.
			bikeScript.Jump();
		}
		
		// Fire
		if(Input.GetButtonDown("P1Fire")) {
			bikeScript.powerups.UseFirstPowerUp ();
		}
	}
	
}
