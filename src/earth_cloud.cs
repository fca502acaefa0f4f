/*
 * Turns the object 2 degrees per second about y by adding to its world Euler angles, keeping x and
 * z as read.
 */
using System;
using UnityEngine;

[Serializable]
public class earth_cloud : MonoBehaviour
{
    public virtual void Start() {

    }

    public virtual void Update() {
        this.transform.eulerAngles = new Vector3(this.transform.eulerAngles.x, this.transform.eulerAngles.y + Time.deltaTime * 2, this.transform.eulerAngles.z);
    }

}
