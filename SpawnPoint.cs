/*
 * Draws a green one-unit wire cube gizmo at the object's position in the editor.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class SpawnPoint : MonoBehaviour
{
    public virtual void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        Gizmos.DrawWireCube(transform.position, new Vector3(1f, 1f, 1f));
    }
}
