/*
 * Moves its object in a straight line once BeginProjectile is called, until EndProjectile stops
 * it; Start and Update are virtual so subclasses can extend them.
 */
using System;
using UnityEngine;
 
public class AyProjectile : MonoBehaviour
{
    private bool projectileEnabled;
    private Vector3 direction;
    private float speed;

    private Transform myTransform;

    protected virtual void Start()
    {
        this.myTransform = this.transform;
    }

    public virtual void Update()
    {
        if(this.projectileEnabled)
        {
            this.myTransform.position += 
                this.direction * this.speed * Time.deltaTime;
        }
    }

    public void BeginProjectile(Vector3 newDirection, float newSpeed)
    {
        this.direction = newDirection;
        // Normalizing makes speed mean units per second, whatever the length of the given vector.
        this.direction.Normalize();
        this.speed = newSpeed;

        this.projectileEnabled = true;
    }

    public void EndProjectile()
    {
        this.projectileEnabled = false;
    }
}
