/*
 * Component holding two public float fields, prevScale and particleScale, which Unity serializes.
 */
using UnityEngine;

public class ParticlesScaler : MonoBehaviour {

    public float prevScale = 0;
    public float particleScale = 1.0f;

}
