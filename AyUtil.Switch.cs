/*
 * Activator collects the GameObject of a root and of each descendant found at construction, then
 * switches them all on or off together.
 */
using System;
using UnityEngine;

public static partial class AyUtil
{
	public class Activator
	{
		private GameObject[] allObjects;

		public Activator(GameObject parentRoot)
		{
			var rootTransform = parentRoot.transform;
			// GetComponentsInChildren includes the root itself and by default skips inactive
			// descendants, so objects inactive at construction are never toggled.
			var allTransforms = rootTransform.GetComponentsInChildren<Transform>();

			allObjects = new GameObject[allTransforms.Length];
			for (int i = 0; i < allTransforms.Length; i++)
			{
				allObjects[i] = allTransforms[i].gameObject;
			}
		}

		public bool active
		{
			get
			{
				return allObjects[0].active;
			}
			set
			{
				if (allObjects[0].active != value)
				{
					foreach (var go in allObjects)
					{
						go.active = value;
					}
				}
			}
		}
	}
}
