using System;
using UnityEngine;
/// <summary>
/// this script makes any given camera hover around the start
/// point. "hover" means that the camera simply moves around
/// in a circular pattern, following the interpolation described in
/// <link xlink:href="http://en.wikipedia.org/wiki/Slerp">
/// http://en.wikipedia.org/wiki/Slerp</link>.
/// Menu camera orbiting the Y axis at a fixed height while turning toward the moderator's center of
/// attention.
/// </summary>
[Serializable]
public partial class HoveringCamera : MonoBehaviour
{
    /// <summary>
    /// variables that can be used to tweak radius and speed of the hovering
    /// camera.
    /// </summary>
    public float radius = 30;
    public float rotationSpeed = .5f;
    public float altitude = 10;
	
    public void Start()
    {
        // Sqrt(0.5) on both x and z places the camera at distance radius from the origin, on the
        // 45° diagonal.
        transform.position = new Vector3(radius * Mathf.Sqrt(.5f), altitude, radius * Mathf.Sqrt(.5f));
        // sets camera in the right direction without making it hover yet
        transform.LookAt(new Vector3(0,0,0));
    }
    
	
    public void Update()
    {	
        float oldPosX = transform.position.x;
        float oldPosZ = transform.position.z;		

	// A standard 2D rotation of x,z about the world origin by deltaTime * rotationSpeed radians;
	// the height is kept as is.
	float newPosX = Mathf.Cos(Time.deltaTime*rotationSpeed)*oldPosX - Mathf.Sin(Time.deltaTime*rotationSpeed)*oldPosZ;
	float newPosZ = Mathf.Sin(Time.deltaTime*rotationSpeed)*oldPosX + Mathf.Cos(Time.deltaTime*rotationSpeed)*oldPosZ;
				
	Vector3 newPosition = transform.position;
	newPosition.x = newPosX;
	newPosition.z = newPosZ;
	transform.position = newPosition;
        
        // The moderator lookup runs every frame, so the Moderator object must exist while this
        // camera is active.
        GameModerator moderator = (GameModerator)(GameObject.Find("Moderator").
            GetComponent(typeof(GameModerator)));
        Vector3 cameraTarget =  moderator.CenterOfAttention() - transform.position;
        Quaternion wellRotatedLookRotation = Quaternion.LookRotation(cameraTarget);
        Quaternion cameraRotation = transform.rotation;
        // A Slerp factor of deltaTime eases the view toward the centre of attention at roughly 1/s
        // without snapping.
        transform.rotation = Quaternion.Slerp(cameraRotation, wellRotatedLookRotation, Time.deltaTime);
    }
}
