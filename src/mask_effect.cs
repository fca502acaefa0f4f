/*
 * Fades this renderer's material alpha toward a target. It starts fully opaque, and dark or bright
 * set the target to 1 or 0, which Update approaches at 1.5 alpha units per second.
 */
using UnityEngine;

[System.Serializable]
public class mask_effect : MonoBehaviour
{
	public float mask_alpha;

	
	public virtual void Start()
	{
		GetComponent<Renderer>().enabled = true;
		mask_alpha = 1f;
		GetComponent<Renderer>().material.color = new Color(GetComponent<Renderer>().material.color.r, GetComponent<Renderer>().material.color.g, GetComponent<Renderer>().material.color.b, mask_alpha);
	}
	
	public virtual void Update()
	{
		if (GetComponent<Renderer>().material.color.a != mask_alpha)
		{
			// A full fade from 1 to 0 takes about 0.67 seconds. MoveTowards lands exactly on the
			// target, so the check above then stops further updates.
			float a = Mathf.MoveTowards(GetComponent<Renderer>().material.color.a, mask_alpha, Time.deltaTime * 1.5f);
			GetComponent<Renderer>().material.color = new Color(GetComponent<Renderer>().material.color.r, GetComponent<Renderer>().material.color.g, GetComponent<Renderer>().material.color.b, a);
		}
	}
	
	public virtual void dark()
	{
		mask_alpha = 1f;
	}
	
	public virtual void bright()
	{
		mask_alpha = 0f;
	}
}
