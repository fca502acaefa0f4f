/*
 * Holds a plane's stats as inspector values and, two seconds after start, posts them as a form to
 * update_url, then prints the server's reply. The shotgun and sniper fields are filled from this
 * component's own values only when plane_sys has the matching weapon; otherwise they are sent as
 * zeros.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class plane_net_data : MonoBehaviour
{
    public plane_sys plane_sys;
    public plane_info plane_info;
    public string update_url;
    public string download_url;
    public int max_hp;
    public int machinegun;
    public int shootgun;
    public int sniper;
    public float plane_speed;
    public float plane_rot;
    public float max_upangle;
    public float plane_enegy_max;
    public float plane_enegy_speed;
    public int machinegun_damage;
    public float machinegun_coolspeed;
    public float machinegun_overheat_max;
    public float machinegun_dis;
    public int shootgun_damage;
    public float shootgun_dis;
    public float shootgun_reload_max;
    public int sniper_damage;
    public float sniper_dis;
    public float sniper_reload_max;
    public int plane_price;
    public int plane_type;
    public int plane_unlock;

    public virtual IEnumerator Start() {
        // Finds the sibling components by type name. The casts fail if either component is
        // missing.
        this.plane_sys = (plane_sys) this.gameObject.GetComponent("plane_sys");
        this.plane_info = (plane_info) this.gameObject.GetComponent("plane_info");
        // The lookups run before the wait, so plane_sys is set before update_plane_data reads it.
        yield return new WaitForSeconds(2);
        StartCoroutine(update_plane_data());
    }

    public virtual void Update() {

    }

    /// <summary>
    /// Builds a WWWForm keyed by the object's name. Int stats go in as ints, and float stats go in
    /// as their ToString text, which follows the current culture's number format.
    /// </summary>
    public virtual IEnumerator update_plane_data() {
        WWWForm plane_www = new WWWForm();
        plane_www.AddField("name", this.gameObject.name);
        plane_www.AddField("max_hp", max_hp);
        plane_www.AddField("machinegun", machinegun);
        plane_www.AddField("shootgun", shootgun);
        plane_www.AddField("sniper", sniper);
        plane_www.AddField("plane_speed", plane_speed.ToString());
        plane_www.AddField("plane_rot", plane_rot.ToString());
        plane_www.AddField("max_upangle", max_upangle.ToString());
        plane_www.AddField("plane_enegy_max", plane_enegy_max.ToString());
        plane_www.AddField("plane_enegy_speed", plane_enegy_speed.ToString());
        plane_www.AddField("machinegun_damage", machinegun_damage);
        plane_www.AddField("machinegun_coolspeed", machinegun_coolspeed.ToString());
        plane_www.AddField("machinegun_overheat_max", machinegun_overheat_max.ToString());
        // Distances are truncated to ints before sending, so 70.9 goes out as 70.
        plane_www.AddField("machinegun_dis", (int) machinegun_dis);
        // All three shotgun fields depend on plane_sys.shootgun_sys being set, and the sniper
        // fields below depend on sniper_sys in the same way. A missing weapon sends 0 for each
        // field.
        if (this.plane_sys.shootgun_sys) {
            plane_www.AddField("shootgun_damage", shootgun_damage);
        }
        else {
            plane_www.AddField("shootgun_damage", 0);
        }
        if (this.plane_sys.shootgun_sys) {
            plane_www.AddField("shootgun_dis", (int) shootgun_dis);
        }
        else {
            plane_www.AddField("shootgun_dis", 0);
        }
        if (this.plane_sys.shootgun_sys) {
            plane_www.AddField("shootgun_reload_max", shootgun_reload_max.ToString());
        }
        else {
            plane_www.AddField("shootgun_reload_max", 0);
        }
        if (this.plane_sys.sniper_sys) {
            plane_www.AddField("sniper_damage", sniper_damage);
        }
        else {
            plane_www.AddField("sniper_damage", 0);
        }
        if (this.plane_sys.sniper_sys) {
            plane_www.AddField("sniper_dis", (int) sniper_dis);
        }
        else {
            plane_www.AddField("sniper_dis", 0);
        }
        if (this.plane_sys.sniper_sys) {
            plane_www.AddField("sniper_reload_max", sniper_reload_max.ToString());
        }
        else {
            plane_www.AddField("sniper_reload_max", 0);
        }
        plane_www.AddField("plane_price", plane_price);
        plane_www.AddField("plane_type", plane_type);
        plane_www.AddField("plane_unlock", plane_unlock);
        // Posts the form to update_url. Yielding the WWW pauses the coroutine until the request
        // completes.
        WWW update_www  = new WWW(update_url, plane_www);
        yield return update_www;
        // Logs the response body. Nothing else is done with the reply.
        print(update_www.text);
    }

}
