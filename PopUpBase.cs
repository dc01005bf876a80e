/*
 * Scales a popup's transform between zero and one using per-frame coroutines: BaseShow grows it
 * and BaseHide shrinks it. Start must cache the transform before either is used. attemptingPopDown
 * marks a hide in progress, so OnDisable can finish it at once.
 */
using UnityEngine;
using System.Collections;

public abstract class PopUpBase: MonoBehaviour
{
	#region Constants

	private static Vector3 one = new Vector3(1.0f, 1.0f, 1.0f);
	private static Vector3 zero = new Vector3(0.0f, 0.0f, 0.0f);

	#endregion

	#region Member Fields

	private Transform myTransform;
	bool attemptingPopDown;

	#endregion

	#region Methods

	/// <summary>
	/// A new show stops a running hide, and a hide a running show: one coroutine scales at a time.
	/// </summary>
	protected void BaseShow()
	{
		StopAllCoroutines();
		attemptingPopDown = false;
		StartCoroutine(PopUpAnimation());
	}

	protected void BaseHide()
	{
		StopAllCoroutines();
		StartCoroutine(PopDownAnimation());
	}
	#endregion

	#region Unity Callbacks

	public virtual void Start () 
	{
		myTransform = transform;
	}

	void OnDisable()
	{
		// If the popup is disabled during a hide, the hide is finished at once by setting the
		// scale to zero and clearing the flag.
		if(attemptingPopDown)
		{
			myTransform.localScale = Vector3.zero;
			attemptingPopDown = false;
		}
	}
	#endregion
	
	
	private IEnumerator PopUpAnimation()
	{
		// Only x is checked. At 60 fps each step covers about a sixth of the gap, so from zero x
		// passes 0.98 after about 22 frames, then snaps to one.
		while(myTransform.localScale.x <= 0.98f)
		{
			myTransform.localScale = Vector3.Lerp(myTransform.localScale, one, Time.deltaTime * 10.0f);
			yield return null;
		}

		myTransform.localScale = one;
		yield return null;
	}

	private IEnumerator PopDownAnimation()
	{
		attemptingPopDown = true;
		// Shrinks by the same rate until x falls below 0.02, then snaps to zero and clears the
		// flag.
		while(myTransform.localScale.x >= 0.02f)
		{
			myTransform.localScale = Vector3.Lerp(myTransform.localScale, zero, Time.deltaTime * 10.0f);
			yield return null;
		}
		
		myTransform.localScale = zero;
		attemptingPopDown = false;

		yield return null;
	}
}
