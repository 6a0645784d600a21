/*
 * Swaps the skinned mesh's material, using arM[1] when sick is true and arM[0] otherwise, so arM
 * needs two entries.
 */
using UnityEngine;

public class BlackSmithMaterial : BrameroBehaviour<BlackSmithMaterial>
{
    public SkinnedMeshRenderer scr;
    public Material[] arM;

    public void UpdateTexure(bool sick)
    {
        if (sick)
        {
            scr.material = arM[1];
        }
        else
        {
            scr.material = arM[0];
        }
    }
	void Update ()
    {

	}
}
