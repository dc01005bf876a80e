/*
 * Runs a WWW request on the shared coroutine host and, once it finishes, hands the same WWW object
 * to the optional callback.
 */
using System;
using System.Collections;
using UnityEngine;

public static partial class AyUtil
{
	public static void SendWWW(WWW www, System.Action<WWW> callback = null)
	{
		dummyBehaviour.StartCoroutine(SendWWW_Coroutine(www, callback));
	}

    private static IEnumerator SendWWW_Coroutine(WWW www, System.Action<WWW> callback)
    {
        yield return www;
        if (callback != null)
        {
            callback(www);
        }
    }
}
