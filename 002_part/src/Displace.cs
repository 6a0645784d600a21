/*
 * Sets the global water vertex displacement shader keywords to ON while this component is enabled
 * and to OFF when it is disabled. Start caches the required WaterBase.
 */
using UnityEngine;

[RequireComponent(typeof(WaterBase))]
[ExecuteInEditMode]
public class Displace : MonoBehaviour
{
	WaterBase waterBase;
	public void Start()
	{
		if(!(waterBase))
		{
			  waterBase= (WaterBase)gameObject.GetComponent(typeof(WaterBase));
		}
	}
	
	public void OnEnable()
	{
	
		// Global keywords apply to every shader that reads them, not only to this object.
		Shader.EnableKeyword("WATER_VERTEX_DISPLACEMENT_ON");
		Shader.DisableKeyword("WATER_VERTEX_DISPLACEMENT_OFF");
		
		
	}
	
	public void OnDisable()
	{
		Shader.EnableKeyword("WATER_VERTEX_DISPLACEMENT_OFF");
		Shader.DisableKeyword("WATER_VERTEX_DISPLACEMENT_ON");

	
	}
	
}
