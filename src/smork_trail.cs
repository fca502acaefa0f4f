/*
 * Launches a short-lived smoke trail: randomises drag and trail shape, pushes the body with a
 * random force under gravity, and schedules its destruction.
 */
using UnityEngine;

[System.Serializable]
public class smork_trail : MonoBehaviour
{
	public float force;

	public TrailRenderer trailRenderer;

	
	public virtual void Start()
	{
		GetComponent<Rigidbody>().drag = Random.Range(0f, 1f);
		trailRenderer.endWidth = 1f + Random.value * 6f;
		trailRenderer.startWidth = 0.1f + Random.value * 0.5f;
		trailRenderer.time = 0.3f + Random.value * 4f;
		GetComponent<Rigidbody>().useGravity = true;
		trailRenderer.enabled = true;
		GetComponent<Rigidbody>().AddForce(new Vector3(Random.Range(-force, force), Random.Range(0f, force), Random.Range(-force, force)) * (0.5f + Random.value));
		// Lifetime is endWidth plus 2, so between 3 and 9 seconds.
		Object.Destroy(gameObject, trailRenderer.endWidth + 2f);
	}
}
