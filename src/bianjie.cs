/*
 * Fades this object's material in while the player is outside the play area and fades it out once
 * they are back inside.
 */
using System;
using UnityEngine;

[Serializable]
public class bianjie : MonoBehaviour
{
    public GameObject player;
    public bool warning;

    /// <summary>
    /// Clears alpha at start so the object begins invisible, keeping its RGB colour.
    /// </summary>
    public virtual void Start() {
        this.GetComponent<Renderer>().material.color = new Color(this.GetComponent<Renderer>().material.color.r, this.GetComponent<Renderer>().material.color.g, this.GetComponent<Renderer>().material.color.b, 0);
        warning = false;
    }

    /// <summary>
    /// Each frame the alpha moves a deltaTime fraction of the gap toward 1 or 0. The flag is
    /// updated only after the fade, so the fade uses the previous frame's result.
    /// </summary>
    public virtual void Update() {
        if (warning) {
            this.GetComponent<Renderer>().material.color = new Color(this.GetComponent<Renderer>().material.color.r, this.GetComponent<Renderer>().material.color.g, this.GetComponent<Renderer>().material.color.b, Mathf.Lerp(this.GetComponent<Renderer>().material.color.a, 1, Time.deltaTime));
        }
        else {
            this.GetComponent<Renderer>().material.color = new Color(this.GetComponent<Renderer>().material.color.r, this.GetComponent<Renderer>().material.color.g, this.GetComponent<Renderer>().material.color.b, Mathf.Lerp(this.GetComponent<Renderer>().material.color.a, 0, Time.deltaTime));
        }
        // With no player assigned, warning keeps its last value.
        if (player) {
            // The play area is y from -20 to 400 and x and z within ±400. For example, a player at
            // x = 401 turns the warning on.
            if (player.transform.position.y < -20 || (player.transform.position.y > 400 || (player.transform.position.x > 400 || (player.transform.position.x < -400 || (player.transform.position.z > 400 || player.transform.position.z < -400))))) {
                if (warning != true) {
                    warning = true;
                }
            }
            else if (warning == true) {
                warning = false;
            }
        }
    }

}
