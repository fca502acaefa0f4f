/*
 * Jitters the object around its starting position. At random intervals of 0.02 to 0.3 seconds it
 * picks a new target within 0.099 units of start_pos on each axis.
 */
using System;
using UnityEngine;

[Serializable]
public class cam_effect : MonoBehaviour
{
    public Vector3 rand_pos;
    public Vector3 start_pos;
    public float next_refresh;

    public virtual void Start() {
        start_pos = this.transform.position;
    }

    public virtual void Update() {
        if (Time.time > next_refresh) {
            rand_pos = start_pos + new Vector3(UnityEngine.Random.Range(-0.99f, 0.99f), UnityEngine.Random.Range(-0.99f, 0.99f), UnityEngine.Random.Range(-0.99f, 0.99f)) * 0.1f;
            next_refresh = Time.time + UnityEngine.Random.Range(0.02f, 0.3f);
        }
        // The position eases a deltaTime fraction of the way toward the current target each frame,
        // so it rarely reaches one before the next is chosen.
        this.transform.position = Vector3.Lerp(this.transform.position, rand_pos, Time.deltaTime);
    }

}
