/*
 * Keeps a pool of twenty screen markers that each point from a spot just ahead of mark_sys toward
 * one entry of mark_sys.enemy. Start clones fk into the same parent twenty times. Every Update
 * then re-aims each marker whose slot holds a live enemy, and moves all other markers to local
 * height 700 to park them out of view.
 */
using System;






[Serializable]
public class dir_mark : UnityEngine.MonoBehaviour
{
    public mark_sys mark_sys;
    public UnityEngine.GameObject fk;
    public UnityEngine.GameObject[] dir_mark_all;
    public float dot_value;
    public virtual void Start()
    {
        // The pool is fixed at 20, so enemies at index 20 or above get no marker.
        this.dir_mark_all = new UnityEngine.GameObject[20];
        for(int i = 0; i < this.dir_mark_all.Length; i++) 
        {
            this.dir_mark_all[i] = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(this.fk, this.fk.transform.position, this.fk.transform.rotation);
            this.dir_mark_all[i].transform.parent = this.fk.transform.parent;
            this.dir_mark_all[i].transform.localScale = this.fk.transform.localScale;
        }
    }
    public virtual void Update()
    {
        for(int i = 0; i < this.dir_mark_all.Length; i++) 
        {
            // Slots past the end of the enemy array, or holding a destroyed or null enemy, are
            // parked at height 700.
            if(i < this.mark_sys.enemy.Length)
            {
                if(this.mark_sys.enemy[i])
                {
                    // Directions start 3 units in front of mark_sys along its forward, not at its
                    // centre.
                    this.dir_mark_all[i].transform.forward = (this.mark_sys.enemy[i].transform.position-(this.mark_sys.transform.position+this.mark_sys.transform.forward*3)).normalized;
                    this.dot_value = UnityEngine.Vector3.Dot(this.dir_mark_all[i].transform.forward, this.transform.forward);
                    // When the direction is within about 11.5 degrees of this object's forward or
                    // backward (|dot| > 0.98), the marker is parked; otherwise it sits at local z
                    // 2. dot_value keeps only the last computed value.
                    if(this.dot_value > 0.98f || this.dot_value < -0.98f)this.dir_mark_all[i].transform.localPosition = new UnityEngine.Vector3(0, 700, 0);
                    else
                    {
                        this.dir_mark_all[i].transform.localPosition = UnityEngine.Vector3.zero;
                        UnityEngine.Vector3 pos = this.dir_mark_all[i].transform.localPosition;
                        pos.z = 2;
                        this.dir_mark_all[i].transform.localPosition = pos;
                    }
                     
                }
                else this.dir_mark_all[i].transform.localPosition = new UnityEngine.Vector3(0, 700, 0);
                 
            }
            else this.dir_mark_all[i].transform.localPosition = new UnityEngine.Vector3(0, 700, 0);
             
        }
    }
}
