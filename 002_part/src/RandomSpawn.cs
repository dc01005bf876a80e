using System;
using Boo.Lang.Runtime;
using UnityEngine;

/// <summary>
/// Pre-instantiates its prefab hidden at Start so a later Spawn call only has to switch it on.
/// </summary>
[Serializable]
public class RandomSpawn : MonoBehaviour
{
    public GameObject prefab;
    public float radius;
    public Vector3 offset;
    
    private GameObject obj;
    
    public virtual void Start()
    {
        Debug.Log(RuntimeServices.op_Addition("Spawning ", prefab.name));
        // The prefab appears at this object's position shifted by offset, with this object's
        // rotation.
        Vector3 position = transform.position + offset;
        obj = (GameObject) UnityEngine.Object.Instantiate(prefab, position, transform.rotation);
        Component[] components = obj.GetComponentsInChildren(typeof(Renderer));
        foreach (Component component in components)
        {
            (component as Renderer).enabled = false;
        }
        Component[] componentInChildren = obj.GetComponentsInChildren(typeof(Collider));
        foreach (Component component2 in componentInChildren)
        {
            (component2 as Collider).enabled = false;
        }
        // Renderers and colliders are disabled first, then the whole hierarchy is deactivated, so
        // nothing shows or collides until Spawn.
        obj.gameObject.SetActiveRecursively(false);
    }
    
    public virtual void Spawn()
    {
        // The true argument includes inactive children, which every child still is after Start
        // deactivated the hierarchy.
        Component[] components = obj.GetComponentsInChildren(typeof(Renderer), true);
        foreach (Component component in components)
        {
            (component as Renderer).enabled = true;
            StaticAnimator component2 = (StaticAnimator) component.GetComponent(typeof(StaticAnimator)) as StaticAnimator;
        }
        Component[] componentInChildren = obj.GetComponentsInChildren(typeof(Collider), true);
        foreach (Component component3 in componentInChildren)
        {
            (component3 as Collider).enabled = true;
        }
        // Start must have run first; until then obj is unassigned.
        obj.gameObject.SetActiveRecursively(true);
    }
}
