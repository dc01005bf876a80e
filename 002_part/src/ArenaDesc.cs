using UnityEngine;

[System.Serializable]
public class ArenaDesc : MonoBehaviour
{    
	public string arenaName;

	public string arenaDescription;
	
	public float arenaScreenRotation = 45f;
	
	public bool minimapTracking;
	
	public void Awake ()
	{
		// An empty name falls back to the GameObject's name.
		if(arenaName.Length == 0) arenaName = name;	
	}
	
}
