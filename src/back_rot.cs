/*
 * Spins the object about its up axis at between 4.3 and 6.3 times speed degrees per second, as the
 * sine term swings from -1 to 1.
 */
using System;
using UnityEngine;

[Serializable]
public class back_rot : MonoBehaviour
{
    public float speed = 0.8f;

    public virtual void Update() {
        this.transform.Rotate(Vector3.up * speed * (Mathf.Sin(Time.time + 0.3f) + 5.3f) * Time.deltaTime);
    }

}
