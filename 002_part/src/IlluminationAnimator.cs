using UnityEngine;

[System.Serializable]
public partial class IlluminationAnimator : MonoBehaviour {
	public Material[] targetMaterials;
	public Vector2 Velocity = new Vector2(.2f,.2f);
	
	// Use this for initialization
	void Start () {
		foreach(Material m in targetMaterials)
			m.SetTextureOffset("_Illum", new Vector2(0,0));
	}
	
	// Update is called once per frame
	void Update () {
		foreach(Material m in targetMaterials)
		{		//basically, limit the extra texture offset values to between -1 and 1 (pretty much arbitrary, but anything larger might cause some floating point jank)
			m.SetTextureOffset("_Illum", m.GetTextureOffset("_Illum") + Velocity*Time.deltaTime);
			if(Mathf.Abs(m.GetTextureOffset("_Illum").x)>1)m.SetTextureOffset("_Illum", new Vector2(0,m.GetTextureOffset("_Illum").y));
			if(Mathf.Abs(m.GetTextureOffset("_Illum").y)>1)m.SetTextureOffset("_Illum", new Vector2(m.GetTextureOffset("_Illum").x,0));
		}
	}
}
