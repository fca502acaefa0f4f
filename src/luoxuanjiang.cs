/*
 * Spins the object about its forward axis at 46.2 to 74.2 degrees per second, as 14 × (sin + 4.3).
 */
using System;
using UnityEngine;

[Serializable]
public class luoxuanjiang : MonoBehaviour
{
    public virtual void Update() {
        this.transform.Rotate(Vector3.forward * 14 * (Mathf.Sin(Time.time) + 4.3f) * Time.deltaTime);
    }

}
