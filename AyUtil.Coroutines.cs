/*
 * Lets static code run delayed callbacks by starting coroutines on a hidden component, created on
 * first use and kept across scene loads. CallLater waits the given seconds and CallNext waits one
 * frame. The generic CallLater captures its argument in a closure.
 */
using System;
using System.Collections;
using UnityEngine;

public static partial class AyUtil
{
	private class DummyBehaviour : MonoBehaviour {}

	private static MonoBehaviour _dummyBehaviour = null;

	public static MonoBehaviour dummyBehaviour
	{
		get
		{
			// Unity's overloaded null check also catches a destroyed host, so a fresh one is
			// created in that case.
			if (_dummyBehaviour == null)
			{
				GameObject go = new GameObject("AyUtil.DummyBehaviour");
				_dummyBehaviour = go.AddComponent<DummyBehaviour>();
				GameObject.DontDestroyOnLoad(go);
			}
			return _dummyBehaviour;
		}
	}

	public static void CallLater(float delay, System.Action callback)
	{
		dummyBehaviour.StartCoroutine(DelayCallback(delay, callback));
	}

	public static void CallLater<TArg>(float delay, System.Action<TArg> callback, TArg argument)
	{
		System.Action boundCallback = delegate
		{
			callback(argument);
		};
		dummyBehaviour.StartCoroutine(DelayCallback(delay, boundCallback));
	}


	public static void CallNext(System.Action callback)
	{
		dummyBehaviour.StartCoroutine(NextCallback(callback));
	}

	private static IEnumerator DelayCallback(float delay, System.Action callback)
	{
		yield return new WaitForSeconds(delay);
		callback();
	}

	private static IEnumerator NextCallback(System.Action callback)
	{
		yield return null;
		callback();
	}
}
