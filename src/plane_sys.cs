/*
 * Flies a plane by turning move_dir into rotation and a Rigidbody velocity each frame. It also
 * applies boost, hit shake, the yanjingshe manoeuvre and crash motion. The local x angle of
 * plane_body acts as a pose gate: weapons, machine-gun timing and yanjingshe act only at 80 or
 * more, and Update restores that pose whenever yanjingshe is idle. Energy rises while boosting or
 * starting yanjingshe and drains constantly. Reaching the maximum locks out both until energy is
 * fully drained. LateUpdate then levels the roll after Update's banking.
 */
using System;
using UnityEngine;

[Serializable]
public class plane_sys : MonoBehaviour
{
    public float machinegun_damage;
    public float shootgun_damage;
    public float sniper_damage;
    public float missile_damage;
    public int missile_count;

    public float plane_speed;
    public float plane_rot;
    public float max_upangle;
    public float plane_length;
    public float plane_height;
    public float plane_enegy_max;
    public float plane_enegy_speed;
    public float plane_enegy;
    public bool plane_out_enegy;

    public machinegun_sys machinegun_sys;
    public sniper_sys sniper_sys;
    public shootgun_sys shootgun_sys;
    public missile_con missile_con;
    public GameObject plane_body;
    public plane_info plane_info;
    public Vector2 move_dir;
    public Vector2 fly_dir;
    public bool crash;
    public float been_hit;
    public bool addspeed;
    public float addspeed_time;
    public float plane_addspeed;
    public float machinegun_firetime;
    public float yanjingshe_time;
    public float down_speed;
    public bool stop;

    /// <summary>
    /// Overrides the energy drain to 0.4 per second. It then copies each damage value, truncated to
    /// int, into whichever weapons are attached and marks the guns as locally owned.
    /// </summary>
    public virtual void Start() {
        plane_enegy_speed = 0.4f;
        if (this.machinegun_sys) {
            this.machinegun_sys.net_ismine = true;
            this.machinegun_sys.machinegun_damage = (int) machinegun_damage;
        }
        if (this.sniper_sys) {
            this.sniper_sys.net_ismine = true;
            this.sniper_sys.sniper_damage = (int) sniper_damage;
        }
        if (this.shootgun_sys) {
            this.shootgun_sys.net_ismine = true;
            this.shootgun_sys.shootgun_damage = (int) shootgun_damage;
        }
        if (this.missile_con) {
            this.missile_con.damage = (int) missile_damage;
            this.missile_con.missile_count = missile_count;
        }
    }

    /// <summary>
    /// Repeats Start's gun setup without missiles or the drain rate, then refills hp. This requires
    /// plane_info to be assigned.
    /// </summary>
    public virtual void setup_main_player() {
        if (this.machinegun_sys) {
            this.machinegun_sys.net_ismine = true;
            this.machinegun_sys.machinegun_damage = (int) machinegun_damage;
        }
        if (this.sniper_sys) {
            this.sniper_sys.net_ismine = true;
            this.sniper_sys.sniper_damage = (int) sniper_damage;
        }
        if (this.shootgun_sys) {
            this.shootgun_sys.net_ismine = true;
            this.shootgun_sys.shootgun_damage = (int) shootgun_damage;
        }
        this.plane_info.plane_hp = this.plane_info.max_hp;
    }

    public virtual void Update() {
        // While crashed, input is ignored. The plane keeps turning by its last fly_dir, with pitch
        // growing 0.3 per second, and gains 8 speed per second. Hits shake harder than in flight.
        if (crash) {
            this.transform.localEulerAngles += (Vector3)(fly_dir * Time.deltaTime * 3);
            fly_dir.x += Time.deltaTime * 0.3f;
            plane_addspeed += Time.deltaTime * 8;
            if (been_hit > 0) {
                been_hit -= Time.deltaTime;
                this.transform.Translate(this.transform.up * UnityEngine.Random.Range(-15.1f, 15.1f) * Time.deltaTime, Space.World);
                plane_addspeed += 50 * Time.deltaTime;
            }
        }
        else {
            // Vertical input becomes inverted pitch at two-thirds strength, and horizontal input
            // becomes yaw. For example, move_dir (1, 0.6) gives fly_dir (-0.4, 1).
            fly_dir.x = -move_dir.y / 1.5f;
            fly_dir.y = move_dir.x;
            if (yanjingshe_time > 0) {
                // Steering is damped by 0.2/(t+0.2). With 0.8 s left, turns run at a fifth of
                // their strength.
                fly_dir *= 0.2f / (yanjingshe_time + 0.2f);
            }
            this.transform.localEulerAngles += (Vector3)(fly_dir * Time.deltaTime * plane_rot);
            // While yawing, roll moves by a step proportional to the distance left to 80 (angles
            // under 180) or 280 (angles over 180), so banking slows near ±80. At roll 0 with
            // fly_dir.y -1 and a 0.02 s frame, the step is 0.02 × 5 × 80 = 8 degrees.
            if (fly_dir.y != 0) {
                if (this.transform.localEulerAngles.z < 180) {
                    this.transform.localEulerAngles = new Vector3(this.transform.localEulerAngles.x, this.transform.localEulerAngles.y, this.transform.localEulerAngles.z + -fly_dir.y * Time.deltaTime * 5 * (80 - this.transform.localEulerAngles.z));
                }
                else {
                    this.transform.localEulerAngles = new Vector3(this.transform.localEulerAngles.x, this.transform.localEulerAngles.y, this.transform.localEulerAngles.z + -fly_dir.y * Time.deltaTime * 5 * (this.transform.localEulerAngles.z - 280));
                }
            }
            // Clamps pitch to ±max_upangle in the 0–360 range. With a limit of 60, an x of 70
            // becomes 60 and an x of 280 becomes 300.
            if (this.transform.eulerAngles.x >= max_upangle && this.transform.eulerAngles.x <= 90) {
                this.transform.eulerAngles = new Vector3(max_upangle, this.transform.eulerAngles.y, this.transform.eulerAngles.z);
            }
            else if (this.transform.eulerAngles.x >= 270 && this.transform.eulerAngles.x <= 360 - max_upangle) {
                this.transform.eulerAngles = new Vector3(360 - max_upangle, this.transform.eulerAngles.y, this.transform.eulerAngles.z);
            }
            if (been_hit > 0) {
                been_hit -= Time.deltaTime;
                this.transform.Translate(this.transform.up * UnityEngine.Random.Range(-7.1f, 7.1f) * Time.deltaTime, Space.World);
                plane_addspeed += 25 * Time.deltaTime;
            }
        }
        if (addspeed_time > 0) {
            addspeed_time -= Time.deltaTime;
        }
        else {
            addspeed = false;
        }
        // Boost eases plane_addspeed toward plane_speed plus a wobble of up to 15, and adds 1
        // energy per second. It needs an open addspeed window, no yanjingshe, energy under max and
        // no lockout. Every other case eases the extra speed back to 0.
        if (addspeed == true && yanjingshe_time <= 0) {
            if (plane_enegy < plane_enegy_max) {
                if (plane_out_enegy == false) {
                    plane_addspeed = Mathf.Lerp(plane_addspeed, plane_speed + Mathf.Sin(Time.time * 29) * 15 * Mathf.Cos(Time.time * 8), Time.deltaTime * 2);
                    plane_enegy += Time.deltaTime;
                }
                else {
                    plane_addspeed = Mathf.Lerp(plane_addspeed, 0, Time.deltaTime * 2);
                }
            }
            else {
                plane_addspeed = Mathf.Lerp(plane_addspeed, 0, Time.deltaTime * 2);
            }
        }
        else {
            plane_addspeed = Mathf.Lerp(plane_addspeed, 0, Time.deltaTime * 2);
        }
        this.plane_body.GetComponent<AudioSource>().volume = plane_addspeed * 0.1f;
        // During yanjingshe, plane_body tips back at 170 degrees per second until under 10, and
        // down_speed climbs toward plane_speed. Afterwards the body returns at 150 per second and
        // snaps to exactly 80.
        if (yanjingshe_time > 0) {
            yanjingshe_time -= Time.deltaTime;
            if (plane_body.transform.localEulerAngles.x >= 10) {
                plane_body.transform.localEulerAngles = new Vector3(plane_body.transform.localEulerAngles.x - Time.deltaTime * 170, plane_body.transform.localEulerAngles.y, plane_body.transform.localEulerAngles.z);
            }
            down_speed = Mathf.Lerp(down_speed, plane_speed, Time.deltaTime * 9);
        }
        else {
            if (plane_body.transform.localEulerAngles.x < 80) {
                plane_body.transform.localEulerAngles = new Vector3(plane_body.transform.localEulerAngles.x + Time.deltaTime * 150, plane_body.transform.localEulerAngles.y, plane_body.transform.localEulerAngles.z);
            }
            else if (plane_body.transform.localEulerAngles.x != 80) {
                plane_body.transform.localEulerAngles = new Vector3(80, plane_body.transform.localEulerAngles.y, plane_body.transform.localEulerAngles.z);
            }
            down_speed = Mathf.Lerp(down_speed, 0, Time.deltaTime * 5);
        }
        // With a maximum of 3, boosting from empty nets 0.6 per second, so lockout starts after 5
        // seconds. It then takes 7.5 seconds of draining to clear.
        if (plane_enegy > 0) {
            plane_enegy -= Time.deltaTime * plane_enegy_speed;
            if (plane_enegy >= plane_enegy_max && plane_out_enegy == false) {
                plane_out_enegy = true;
            }
        }
        else {
            plane_out_enegy = false;
        }
        // down_speed trades forward speed for climb. With plane_speed 20, no extra speed and
        // down_speed 20, velocity is 10 backward and 50 up.
        plane_move(this.transform.forward * (plane_speed + plane_addspeed - down_speed * 1.5f) + this.transform.up * down_speed * 2.5f);
        // Machine-gun time counts down, and is passed on, only while the body is in its 80-degree
        // pose.
        if (machinegun_firetime > 0) {
            if (this.plane_body.transform.localEulerAngles.x >= 80) {
                if (this.machinegun_sys) {
                    this.machinegun_sys.fire_time = machinegun_firetime;
                    machinegun_firetime -= Time.deltaTime;
                }
            }
        }
    }

    /// <summary>
    /// Velocity is replaced on every call, so changes made by physics last only until the next
    /// frame. stop overrides it to zero.
    /// </summary>
    public virtual void plane_move(Vector3 vector_in) {
        this.GetComponent<Rigidbody>().velocity = vector_in;
        if (stop) {
            this.GetComponent<Rigidbody>().velocity = Vector3.zero;
        }
    }

    /// <summary>
    /// Needs at least 1.5 energy of headroom, a nonzero time, no lockout and the 80-degree pose,
    /// and costs 1.5 energy. A time of 0 always cancels the manoeuvre.
    /// </summary>
    public virtual void do_yanjingshe(float time_in) {
        if (plane_enegy <= plane_enegy_max - 1.5f) {
            if (time_in != 0) {
                if (plane_out_enegy != true) {
                    if (this.plane_body.transform.localEulerAngles.x >= 80) {
                        yanjingshe_time = time_in;
                        plane_enegy += 1.5f;
                    }
                }
            }
        }
        if (time_in == 0) {
            yanjingshe_time = time_in;
        }
    }

    /// <summary>
    /// A new call replaces the remaining boost time rather than adding to it.
    /// </summary>
    public virtual void do_addspeed(float time_long) {
        addspeed_time = time_long;
        addspeed = true;
    }

    /// <summary>
    /// If the sniper is reloaded, recoil sets plane_addspeed to -plane_speed, cancelling forward
    /// speed before it eases back. sniper_sys checks reload again itself.
    /// </summary>
    public virtual void sniper_fire() {
        if (this.sniper_sys) {
            if (plane_body.transform.localEulerAngles.x >= 80) {
                if (this.sniper_sys.sniper_reload <= 0) {
                    plane_addspeed = -1 * plane_speed;
                }
                this.sniper_sys.sniper_fire();
            }
        }
    }
    /// <summary>
    /// Fires with no pose check, recoil or null check.
    /// </summary>
    [RPC]
    public virtual void sniper_rpc() {
        this.sniper_sys.sniper_fire();
    }

    /// <summary>
    /// Shotgun recoil of -1.5 × plane_speed leaves the plane moving backward at half speed at
    /// first.
    /// </summary>
    public virtual void shootgun_fire() {
        if (this.shootgun_sys) {
            if (this.plane_body.transform.localEulerAngles.x >= 80) {
                if (this.shootgun_sys.shootgun_reload <= 0) {
                    plane_addspeed = -1.5f * plane_speed;
                }
                this.shootgun_sys.shootgun_fire();
            }
        }
    }
    [RPC]
    public virtual void shootgun_RPC() {
        this.shootgun_sys.shootgun_fire();
    }

    /// <summary>
    /// In flight, the roll eases toward 0 or 360, whichever side it is on. When crashed, it spins
    /// 250 degrees per second.
    /// </summary>
    public virtual void LateUpdate() {
        if (!crash) {
            if (this.transform.localEulerAngles.z < 180) {
                this.transform.localEulerAngles = new Vector3(this.transform.localEulerAngles.x, this.transform.localEulerAngles.y, Mathf.Lerp(this.transform.localEulerAngles.z, 0, Time.deltaTime * 2));
            }
            else {
                this.transform.localEulerAngles = new Vector3(this.transform.localEulerAngles.x, this.transform.localEulerAngles.y, Mathf.Lerp(this.transform.localEulerAngles.z, 360, Time.deltaTime * 2));
            }
        }
        else {
            this.transform.localEulerAngles = new Vector3(this.transform.localEulerAngles.x, this.transform.localEulerAngles.y, this.transform.localEulerAngles.z + Time.deltaTime * 250);
        }
    }

    /// <summary>
    /// The missile coroutine runs on this component, so it stops if this object is disabled or
    /// destroyed.
    /// </summary>
    public virtual void missile_fire(bool isplayer) {
        if (this.missile_con) {
            StartCoroutine(this.missile_con.missile_fire(isplayer));
        }
    }

}
