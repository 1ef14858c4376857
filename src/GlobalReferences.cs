/*
 * Holds shared wave state: a counter plus three parallel arrays indexed by wave slot, created in
 * Start.
 */
using UnityEngine;

public class GlobalReferences : MonoBehaviour {
    public int waveCounter;
    public bool[] wavesIsMoving;
    public float[] waveTimers;
    public Vector4[] collisionVectors;

    private void Start() {
        waveCounter = 0;
        // All three arrays share 20 slots, so wave indices must stay below 20.
        wavesIsMoving = new bool[20];
        waveTimers = new float[20];
        collisionVectors = new Vector4[20];
        for (int i = 0; i < collisionVectors.Length; i++) {
            collisionVectors[i] = new Vector4(0f, 0f, 0f, 0f);
        }
    }
}
