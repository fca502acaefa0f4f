/*
 * Sways the object each frame with three small rotations about its up, right and forward axes,
 * each rate following its own slow sine wave.
 */
using System;
using UnityEngine;

[Serializable]
public class back_plane_rot : MonoBehaviour
{
    public virtual void Update() {
        this.transform.Rotate(Vector3.up * 2.75f * Mathf.Sin(Time.time * 0.3f) * Time.deltaTime);
        this.transform.Rotate(Vector3.right * 0.34f * Mathf.Sin(-Time.time * 0.2f) * Time.deltaTime);
        this.transform.Rotate(Vector3.forward * 8.26f * Mathf.Sin(Time.time * 0.65f) * Time.deltaTime);
    }

}
