/*
 * Reports the running platform; the getter returns ANDROID in every case.
 */
using UnityEngine;

public static partial class AyUtil
{
	public enum AyPlatform
	{
		IOS,
		ANDROID,
		OTHER,
	}

	public static AyPlatform platform
	{
		get
		{
			return AyPlatform.ANDROID;
		}
	}
}
