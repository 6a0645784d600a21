/*
 * Pulses its transform's scale up and back to one over twenty 0.02 s ticks, then removes itself;
 * Clear stops early, keeping the last applied scale.
 */
using System.Collections;
using UnityEngine;

public class Scaler : MonoBehaviour {
    float Step;
    Vector3 scale = Vector3.one;

    public void Init(float step = 0.05f) {
        this.Step = step;
        StartCoroutine(AddRoutine());
    }

    IEnumerator AddRoutine() {
        this.transform.localScale = Vector3.one;
        // The default step 0.05 gives 0.005 per axis per tick, peaking at 1.05 after ten ticks.
        Vector3 step = new Vector3(0.1f, 0.1f, 0.1f) * this.Step;

        this.scale = Vector3.one;
        for (int i = 0; i < 20; i++) {
            yield return new WaitForSeconds(0.02f);

            if (i < 10) {
                this.scale += step;
            }
            else {
                this.scale -= step;
            }

            this.transform.localScale = this.scale;
        }

        Destroy(this);
    }

    internal void Clear() {
        this.transform.localScale = this.scale;
        Destroy(this);
    }
}
