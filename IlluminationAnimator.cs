using UnityEngine;

public partial class IlluminationAnimator: MonoBehaviour {
	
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
