/*
 * Empty MonoBehaviour with no fields or methods, so attaching it adds no behaviour.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class NetworkBikeMarker : MonoBehaviour
{
}
