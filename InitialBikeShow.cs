/*
 * Runs a short intro when the scene starts: the coroutine waits 0.4 s before each of three Jump
 * calls on bikeScript, then disables this component.
 */
using UnityEngine;
using System.Collections;
using System;

[Serializable]
public class InitialBikeShow : MonoBehaviour
{
	
	public BikeScript bikeScript;
	
	public virtual void Start()
	{
		StartCoroutine(DoShow());
	}

	private IEnumerator DoShow()
	{
		yield return new WaitForSeconds(0.4f);

		bikeScript.Jump();

		yield return new WaitForSeconds(0.4f);

		bikeScript.Jump();

		yield return new WaitForSeconds(0.4f);

		bikeScript.Jump();

		enabled = false;
	}
}
