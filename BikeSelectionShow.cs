/*
 * Spins the object it is attached to about its y axis and, when Jump is called, lifts it along a
 * parabola above the height it had at Start and lands it back there. SetJumpSpeed has to be called
 * first; until then the speed and gravity are 0, so a jump lands on its first update. Start also
 * calls GameModerator.InitializeColours.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class BikeSelectionShow : MonoBehaviour
{
    public float rotationSpeed = 0.075f;
    private bool jumping;
    private float jumpingHeight;
    private float verticalSpeed;
    private float jumpingSpeed;
    private float bikeGravity;
    private float originalHeight;
    public virtual void Start()
    {
        GameModerator.InitializeColours();
        this.originalHeight = this.transform.position.y;
        this.verticalSpeed = (0);
    }
    public virtual void Update()
    {
        this.transform.Rotate(0.0f, this.rotationSpeed * Time.deltaTime, 0.0f);
        if (this.jumping)
        {
            this.JumpUpdate();
        }
    }
    public virtual void Jump()
    {
        // A Jump call made while the object is already in the air is ignored.
        if (!this.jumping)
        {
            this.jumping = true;
            this.verticalSpeed = this.jumpingSpeed;
        }
    }
    private void JumpUpdate()
    {
        float deltaTime = Time.deltaTime;
        // This is the constant-acceleration step v·dt + g·dt²/2, with bikeGravity negative.
        this.jumpingHeight += this.verticalSpeed * deltaTime + deltaTime * deltaTime * (this.bikeGravity / 2);
        // It lands once the height is zero or below; the position snaps back to originalHeight.
        if (!(this.jumpingHeight > 0))
        {
            this.jumping = false;
            this.jumpingHeight = 0;
            this.verticalSpeed = 0;
            Vector3 groundPosition = this.transform.position;
            groundPosition.y = this.originalHeight;
            this.transform.position = groundPosition;
        }
        else
        {
            this.verticalSpeed += this.bikeGravity * deltaTime;
            float height = this.originalHeight + this.jumpingHeight;
            Vector3 airPosition = this.transform.position;
            airPosition.y = height;
            this.transform.position = airPosition;
        }
    }
    public virtual void SetJumpSpeed(int jumpLevel)
    {
        float jumpFactor = (float)jumpLevel;
        // The level is divided by 3, so level 3 uses the full stored JumpSpeed and level 1 uses a
        // third of it.
        jumpFactor *= 0.33333334f;
        this.jumpingSpeed = PlayerPrefs.GetFloat("JumpSpeed") * jumpFactor;
        // Gravity scales with the speed squared, so the peak v² / (2|g|) is 3.528 / 2 = 1.764
        // units for any jump level.
        this.bikeGravity = -(this.jumpingSpeed * this.jumpingSpeed) / 3.528f;
    }
}
