using UnityEngine;

[System.Serializable]
public class IlluminationAnimator: MonoBehaviour {
	//will stream the targetMaterial's _Illum
	public Material[] targetMaterials;
	public Vector2 Velocity = new Vector2(0.2f, 0.2f);
	
	public void Start() {
		//clear all starting offsets
		foreach (Material mat in targetMaterials) {
			// Materials are shared assets, so offsets would otherwise carry over from earlier
			// runs.
			mat.SetTextureOffset("_Illum", Vector2.zero);
		}
	}
	
	public void Update() {
		//simply scroll the _Illum texture slightly
		foreach (Material mat in targetMaterials) {
			mat.SetTextureOffset("_Illum", mat.GetTextureOffset("_Illum") + Velocity*Time.deltaTime);
			
			//clip scroll offset so the textures don't look completely saturated
			if(Mathf.Abs(mat.GetTextureOffset("_Illum").x) > 1.0f) {
				mat.SetTextureOffset("_Illum", new Vector2(0.0f, mat.GetTextureOffset("_Illum").y));
			}
			if(Mathf.Abs (mat.GetTextureOffset("_Illum").y) > 1.0f) {
				mat.SetTextureOffset("_Illum", new Vector2(mat.GetTextureOffset("_Illum").x, 0.0f));
			}
		}
	}
}
