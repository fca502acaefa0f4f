/*
 * One class plays two roles. When sniper_zidan is set, the component is the gun: it shrinks the
 * spark, counts down the reload and fires. When sniper_zidan is not set, the object flies forward
 * 800 units per second and destroys itself after 2 seconds. Damage comes from a single raycast at
 * fire time, not from the flying object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class sniper_sys : MonoBehaviour
{
    public GameObject sniper_zidan;
    public GameObject sniper_fire_spark;
    public int sniper_damage;
    public float sniper_dis;
    public float sniper_reload;
    public float sniper_reload_max;
    public string playername;
    public bool net_ismine;
    private float life;

    public virtual void Start() {
        // Hides the bullet template so that only spawned copies appear. The spark also starts
        // hidden.
        if (sniper_zidan) {
            sniper_zidan.SetActive(false);
            sniper_fire_spark.transform.localScale = Vector3.zero;
            if (sniper_fire_spark.transform.localScale != Vector3.zero) {
                sniper_fire_spark.transform.localScale = Vector3.zero;
            }
        }
        life = 2;

    }

    public virtual void Update() {
        if (!sniper_zidan) {
            // Over its 2-second life, a bullet travels 1600 units.
            this.transform.Translate(this.transform.forward * Time.deltaTime * 800, Space.World);
            if (life > 0) {
                life -= Time.deltaTime;
            }
            else {
                UnityEngine.Object.Destroy(this.gameObject);
            }
        }
        else {
            if (sniper_fire_spark.transform.localScale.x > 0) {
                sniper_fire_spark.transform.localScale -= new Vector3(1, 1, 1) * Time.deltaTime * 19;
            }
            else {
                if (sniper_fire_spark.transform.localScale != Vector3.zero) {
                    sniper_fire_spark.transform.localScale = Vector3.zero;
                }
            }
            if (sniper_reload > 0) {
                sniper_reload -= Time.deltaTime;
            }
        }
    }

    public virtual void sniper_fire() {
        if (sniper_reload <= 0) {
            // The clone copies the inactive template, so it must be activated to appear.
            GameObject sniper = (GameObject)UnityEngine.Object.Instantiate(sniper_zidan, this.transform.position, this.transform.rotation);
            sniper.SetActive(true);
            RaycastHit hit;
            // Damage uses one ray along the gun's forward axis, up to sniper_dis.
            Physics.Raycast(this.transform.position, this.transform.forward, out hit, sniper_dis);
            if (hit.collider) {
                if (hit.collider.tag == "Player") {
                    if (hit.transform.root != this.transform.root) {
                        StartCoroutine(attack_enemy(hit.distance, hit.collider.gameObject));
                    }
                }
            }
            this.gameObject.GetComponent<ParticleEmitter>().Emit();
            sniper_fire_spark.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
            sniper_reload = sniper_reload_max;
            this.GetComponent<AudioSource>().Play();
        }
    }

    public virtual IEnumerator attack_enemy(float dis, GameObject enemy) {
        Debug.Log("+++ sniper_sys");
        // A hit at 1000 units lands 2 seconds later. The target may be destroyed meanwhile, so it
        // is checked before damage.
        float destroy_time = dis / 500;
        yield return new WaitForSeconds(destroy_time);
        plane_info plane_info = null;
        if (enemy) plane_info = (plane_info) enemy.GetComponent("plane_info");
        // Passes 2 as the last argument, where the shotgun passes 1.
        if (plane_info) plane_info.gotdamage(sniper_damage, playername, 2);
    }

}
