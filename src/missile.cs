/*
 * Moves a missile forward each frame and turns its heading toward a point 1 unit above target when
 * one is set. It animates the trail by stretching and scrolling the texture and widening its end.
 * Start raises the speed by up to 30%, then after 1 s schedules destruction dead_time seconds
 * later. Dropping below y -100 destroys the missile at once.
 */
using UnityEngine;
using System.Collections;

public class missile : MonoBehaviour 
{
	
	public bool isplayer;
		public GameObject target;
		public int damage;
		public float speed = 50f;
		public float rot = 11;
		public float dead_time = 8f;
		public TrailRenderer trailrender;
		// Use this for initialization
		
	IEnumerator Start ()
	{
	
		speed *= 1 + Random.value*0.3f;
		yield return new WaitForSeconds(1);
		Destroy(gameObject , dead_time);
	}
	
	void Update ()
	{
		if( target )
			transform.forward = Vector3.MoveTowards( transform.forward , target.transform.position + new Vector3(0,1,0) - transform.position , Time.deltaTime * 4);
		transform.Translate(transform.forward * speed * Time.deltaTime , Space.World);
		
		Vector2 texture_scale = trailrender.material.mainTextureScale;
		texture_scale.x += Time.deltaTime *0.5f;
		trailrender.material.mainTextureScale = texture_scale;
		Vector2 texture_offset = trailrender.material.mainTextureOffset;
		texture_offset.x -= Time.deltaTime *2;
		trailrender.material.mainTextureOffset = texture_offset;
		trailrender.endWidth += Time.deltaTime*1;
		if( transform.position.y < -100)
			Destroy(gameObject);
		
	}
	
}
