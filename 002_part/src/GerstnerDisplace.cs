/*
 * Inherits Displace's keyword switching unchanged and adds no members.
 */
using UnityEngine;

[RequireComponent(typeof(WaterBase))]
[ExecuteInEditMode]
public class GerstnerDisplace : Displace
{
	
}
