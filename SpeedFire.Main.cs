/*
 * Gives SpeedFire a public Main method whose body is empty.
 */
using UnityEngine;


public partial class SpeedFire: MonoBehaviour {

	public void Main() {

	}
}
