/*
 * Gives Spinning a public Main method whose body is empty.
 */
using UnityEngine;


public partial class Spinning: MonoBehaviour {

	public void Main() {

	}
}
