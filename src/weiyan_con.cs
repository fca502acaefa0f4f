/*
 * Flickers the object's scale every frame around the scale it had at Start: uniform 0.8–1.2
 * jitter, with z stretched a further 0.9–1.5 times.
 */
using UnityEngine;

[System.Serializable]
public class weiyan_con : MonoBehaviour
{
	public Vector3 localscale;

	
	public virtual void Start()
	{
		localscale = transform.localScale;
	}
	
	public virtual void Update()
	{
		weiyan();
	}
	
	public virtual void weiyan()
	{
		transform.localScale = localscale * Random.Range(0.8f, 1.2f);
		float z = transform.localScale.z * Random.Range(0.9f, 1.5f);
		transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, z);
	}
}
