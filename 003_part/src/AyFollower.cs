using UnityEngine;

/// <summary>
/// Copies the target's position each frame, and its rotation when followRotation is set; it does
/// nothing until a target is assigned.
/// </summary>
public class AyFollower : MonoBehaviour
{
	public bool followRotation = false;
	
	public GameObject following
	{
		set
		{
			// Setting null throws because the transform is read straight away.
			this.objTransform = value.transform;
		}
	}
	
	private Transform objTransform;
	
	private Transform myTransform;

    private void Start()
    {
		this.myTransform = this.transform;
    }

    private void Update()
    {
		if(this.objTransform != null)
		{
	       this.myTransform.position = this.objTransform.position;
	        
			if(this.followRotation)
			{
				this.myTransform.rotation = this.objTransform.rotation;
			}
		}
    }
}
