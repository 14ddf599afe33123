/*
 * Scales the _Outline width of the listed materials by screen width relative to 1024 pixels when
 * the scene starts. On destroy it restores the stored widths, so the shared materials get their
 * original values back.
 */
using UnityEngine;

public class Material_Helper : MonoBehaviour {
	
	public Material[] OutlineMaterials;
	private float[] startWidth;
	
	// Use this for initialization
	void Start () {
		
		// Get Scene Width
		float sceneWidth = (float)Screen.width/1024;		
		
		startWidth = new float[OutlineMaterials.Length];
		
		// Set Outline Width
		for (int i = 0; i < OutlineMaterials.Length; i++) 
		{
			if(OutlineMaterials[i].HasProperty("_Outline"))
			{
				startWidth[i] = OutlineMaterials[i].GetFloat("_Outline");
				OutlineMaterials[i].SetFloat("_Outline", OutlineMaterials[i].GetFloat("_Outline")*sceneWidth);
			}
		}
	}
	
	void OnDestroy()
	{
		// revert to minimailist state  
		for (int i = 0; i < OutlineMaterials.Length; i++) 
		{
			// The same HasProperty check as in Start, so only entries that were stored get
			// restored.
			if(OutlineMaterials[i].HasProperty("_Outline"))
			{
				OutlineMaterials[i].SetFloat("_Outline", startWidth[i]);
			}
		}
	}
}
