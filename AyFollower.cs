/*
 * Keeps this object at a target's position every frame, and at its rotation too when
 * followRotation is set; with no target assigned it stays where it is.
 */
using UnityEngine;

public class AyFollower : MonoBehaviour
{
	public bool followRotation = false;
	
	public GameObject following
	{
		set
		{
			this.targetTransform = value.transform;
		}
	}
	
	private Transform targetTransform;
	
	private Transform myTransform;

    private void Start()
    {
		this.myTransform = this.transform;
    }

    private void Update()
    {
		if(this.targetTransform != null)
		{
	       this.myTransform.position = this.targetTransform.position;
	        
			if(this.followRotation)
			{
				this.myTransform.rotation = this.targetTransform.rotation;
			}
		}
    }
}
