/*
 * Prepares a hidden copy of a prefab at start and reveals it on request. Start makes the copy at
 * this object's position plus offset, turns off its renderers and colliders, and deactivates it;
 * Spawn turns them all back on.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class RandomSpawn : MonoBehaviour
{
    public GameObject prefab;
    /// <summary>
    /// Clearance read by RandomSpawnZone when it checks a spot against blockers.
    /// </summary>
    public float radius;
    public Vector3 offset;
    
    private GameObject instance;
    
    public virtual void Start()
    {
        Debug.Log(RuntimeServices.op_Addition("Spawning ", prefab.name));
        Vector3 position = transform.position + offset;
        instance = (GameObject) UnityEngine.Object.Instantiate(prefab, position, transform.rotation);
        Component[] renderers = instance.GetComponentsInChildren(typeof(Renderer));
        foreach (Component rendererComponent in renderers)
        {
            (rendererComponent as Renderer).enabled = false;
        }
        Component[] colliders = instance.GetComponentsInChildren(typeof(Collider));
        foreach (Component colliderComponent in colliders)
        {
            (colliderComponent as Collider).enabled = false;
        }
        // Deactivation comes after the component loops, so those loops still found every renderer
        // and collider.
        instance.gameObject.SetActiveRecursively(false);
    }
    
    public virtual void Spawn()
    {
        // Inactive children must be included, since Start deactivated the copy.
        Component[] renderers = instance.GetComponentsInChildren(typeof(Renderer), true);
        foreach (Component rendererComponent in renderers)
        {
            (rendererComponent as Renderer).enabled = true;
        }
        Component[] colliders = instance.GetComponentsInChildren(typeof(Collider), true);
        foreach (Component colliderComponent in colliders)
        {
            (colliderComponent as Collider).enabled = true;
        }
        // Start must have run first; until then instance is unassigned.
        instance.gameObject.SetActiveRecursively(true);
    }
}
