/*
 * Sends the forward direction of an assigned light to the water material's _WorldLightDir every
 * frame, in edit mode as well, through the required WaterBase.
 */
using UnityEngine;


[ExecuteInEditMode]
[RequireComponent(typeof(WaterBase))]
public class SpecularLighting: MonoBehaviour {
	public Transform specularLight;
	private WaterBase waterBase;
	
	public SpecularLighting () {
	}
	
	public void  Start (){
		waterBase = (WaterBase) gameObject.GetComponent(typeof(WaterBase));	
	}

	public void  Update (){
		if (!waterBase) {
			waterBase = (WaterBase) gameObject.GetComponent(typeof(WaterBase));
		}
		
		if (specularLight && waterBase.sharedMaterial) 
			waterBase.sharedMaterial.SetVector("_WorldLightDir", specularLight.transform.forward);
	}
}
