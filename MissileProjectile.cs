/*
 * A projectile that removes itself three seconds after Start, or as soon as it enters any trigger.
 */
using UnityEngine;

public class MissileProjectile : AyProjectile
{
    private float timeLeft;

    protected override void Start()
    {
        base.Start();
        this.timeLeft = 3.0f;
    }

    public override void Update()
    {
        base.Update ();

        // Counts down in scaled time, so a slowed timeScale stretches the missile's life.
        this.timeLeft -= Time.deltaTime;

        if(this.timeLeft <= 0.0f)
        {
            GameObject.Destroy(this.gameObject);
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        GameObject.Destroy (this.gameObject);
    }
}
