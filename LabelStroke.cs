/*
 * Draws an outline and a drop shadow behind this object's TextMesh by cloning prefabText into
 * child text meshes. On Start, createStrings copies the text, anchor, font, layout and material of
 * the object's own TextMesh onto diagonal border copies and one offset shadow copy, tinting them
 * with borderColor and shadowColor. The text and visible properties then pass each change to the
 * main mesh and to every copy, so all of them stay in step.
 */
using UnityEngine;
using System.Collections.Generic;

public class LabelStroke : MonoBehaviour {
	public GameObject prefabText;
	
	TextMesh myText;
	TextMesh shadow;

	List<TextMesh> borderArray;

	//if zero, no border
	public int borderStrength = 1;
	public float borderDist = 0.2f;
	public Color borderColor = new Color(0.33f, 0.25f, 0.11f);

	//if zeroed, no shadow
	public Vector2 shadowDirection = new Vector2(1, -1);
	public float shadowDist = 0.5f;
	public Color shadowColor = new Color(0.33f, 0.25f, 0.11f);


	void Start ()
	{
		createStrings();
	}

	void createStrings() {
		
		// Returns early once myText has been found, so calls from Start and from the text property
		// build the copies only once.
		if (this == null || transform == null || myText != null) return;
		
		myText = transform.GetComponent<TextMesh>();
		
		if (myText != null) {
			borderArray = new List<TextMesh>();
			
			// i and j run from -borderStrength to borderStrength, skipping zero rows and columns:
			// borderStrength 1 gives four copies at (±1,±1), and 2 gives sixteen.
			for (int i = -borderStrength; i <= borderStrength; i++) {
				for (int j = -borderStrength; j <= borderStrength; j++) {
					//only put the border strings in diagonals
					if (i == 0 || j == 0) continue;

					//make new object
					GameObject border = Instantiate(prefabText) as GameObject;
					TextMesh t = border.GetComponent<TextMesh>();
					
					borderArray.Add(t);
					
					t.text = myText.text;
					t.anchor = myText.anchor;
					t.font = myText.font;
					t.lineSpacing = myText.lineSpacing;
					border.renderer.material = myText.renderer.material;
					border.renderer.material.color = borderColor;
					
					border.transform.parent = transform;
					border.transform.localScale = Vector3.one;
					// Each copy moves borderDist per step and 0.125 along local z, less than the
					// shadow's 0.25.
					border.transform.localPosition = new Vector3(borderDist*i, borderDist * j, 0.125f);	
					border.transform.localEulerAngles = Vector3.zero;
					
					t.alignment = myText.alignment;
					t.characterSize = myText.characterSize;
				}
			}
			
			// A zero shadowDist or shadowDirection skips only the shadow, because the borders are
			// already built.
			if (shadowDist == 0 || shadowDirection == Vector2.zero) return;
			GameObject shadowText = Instantiate(prefabText) as GameObject;
			shadow = shadowText.GetComponent<TextMesh>();
			shadowText.transform.parent = transform;
			// Normalizing lets shadowDist alone set the distance: (1,-1) with 0.5 gives about
			// (0.35,-0.35,0.25).
			shadowText.transform.localPosition = (Vector3)shadowDirection.normalized * shadowDist + Vector3.forward*0.25f;
			shadow.text = myText.text;
			shadow.anchor = myText.anchor;
			shadow.alignment = myText.alignment;
			shadow.font = myText.font;
			shadow.lineSpacing = myText.lineSpacing;
			shadowText.renderer.material = myText.renderer.material;
			shadowText.renderer.material.color = shadowColor;
			shadow.characterSize = myText.characterSize;
			
			shadowText.transform.localScale = Vector3.one;
			shadowText.transform.localEulerAngles = Vector3.zero;
		}
	}

	public string text {
		get {
			if (myText != null) return myText.text;
			createStrings();
			return myText.text;
		}
		set {
			if (myText == null) createStrings();
			
			myText.text = value;
			if (shadow != null) shadow.text = value;
			foreach (TextMesh t in borderArray) t.text = value;
		}
	}
	
	public bool visible {
		set {
			// Does nothing until createStrings has found the TextMesh.
			if (myText != null) {
				myText.renderer.enabled = value;
				if (shadow != null) shadow.renderer.enabled = value;
				foreach (TextMesh t in borderArray) t.renderer.enabled = value;
			}
		}
	}
}
