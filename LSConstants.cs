/*
 * Holds shared static values: the four bike colour names and the starting life count.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;


[Serializable]
public class LSConstants : MonoBehaviour
{
    public static Array allBikeColors = new string[] {"Pink", "Green", "Yellow", "Blue"};
    public static int NumOfStartingLives = 6;
}
