/*
 * Fires a 15-pellet raycast burst when reloaded and damages struck planes after a delay scaled by
 * distance. Update shrinks the muzzle spark and counts the reload down. Each pellet hitting a
 * Player-tagged collider on another root starts its own damage coroutine, so several pellets on
 * one target deal damage several times.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class shootgun_sys : MonoBehaviour
{
    public int shootgun_damage;
    public int shootgun_dis;
    public float shootgun_reload;
    public float shootgun_reload_max;

    public string playername;
    public bool net_ismine;

    public GameObject shootgun_spark;
    public GameObject enemy;

    public virtual void Start() {
        // The range is forced to 70 whatever the inspector holds.
        shootgun_dis = 70;
        shootgun_spark.transform.localScale = Vector3.zero;
    }

    public virtual void Update() {
        // The spark shrinks 19 per second, so a 1.5 flash is gone in about 0.08 seconds.
        if (shootgun_spark.transform.localScale.x > 0) {
            shootgun_spark.transform.localScale -= new Vector3(1, 1, 1) * Time.deltaTime * 19;
        }
        else {
            if (shootgun_spark.transform.localScale != Vector3.zero) {
                shootgun_spark.transform.localScale = Vector3.zero;
            }
        }
        if (shootgun_reload > 0) {
            shootgun_reload -= Time.deltaTime;
        }
    }

    public virtual void shootgun_fire() {
        if (shootgun_reload <= 0) {
            for (int i = 0; i < 15; i++) {
                // The spread offset is up to 0.2 along up and right on an unnormalised direction,
                // a cone of roughly ±11 degrees.
                Vector3 shootgun_dir = this.transform.forward + this.transform.up * UnityEngine.Random.Range(-0.2f, 0.2f) + this.transform.right * UnityEngine.Random.Range(-0.2f, 0.2f);
                RaycastHit hit;
                Physics.Raycast(this.transform.position, shootgun_dir, out hit, shootgun_dis);
                if (hit.collider) {
                    if (hit.collider.tag == "Player") {
                        // Comparing roots skips colliders on the firing plane itself.
                        if (hit.transform.root != this.transform.root) {
                            StartCoroutine(attack_enemy(hit.distance, hit.collider.gameObject));
                        }
                    }
                }
            }
            this.gameObject.GetComponent<ParticleEmitter>().Emit();
            shootgun_spark.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
            shootgun_reload = shootgun_reload_max;
            this.GetComponent<AudioSource>().Play();
        }
    }

    public virtual IEnumerator attack_enemy(float dis, GameObject enemy) {
        // Damage lands after dis/200 seconds, so a hit at 50 units lands 0.25 s later. The enemy
        // may be gone by then, hence the checks below.
        float destroy_time = dis / 200;
        yield return new WaitForSeconds(destroy_time);
        plane_info plane_info = null;
        if (enemy) plane_info = (plane_info) enemy.GetComponent("plane_info");
        if (plane_info) plane_info.gotdamage(shootgun_damage, playername, 1);
    }

}
