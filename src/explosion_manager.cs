/*
 * Spawns explosion, smoke and spark effects by cloning assigned template objects at a given
 * position with this object's rotation. The composite methods call the single-effect spawners in
 * combination. num sets how many smoke trail clones appear, and zero or less spawns none.
 * super_effect plays every effect except the missile explosion at this object's own position.
 */
using UnityEngine;

public class explosion_manager : MonoBehaviour {
	
	public GameObject explosion_big;
	public GameObject explosion_mid;
	public GameObject explosion_small;
	public GameObject explosion_missile;
	public GameObject smoke_big;
	public GameObject smoke_trail;
	
	public GameObject spark;
	
	/// <summary>
	/// Each direct child is deactivated at start, so objects kept under the manager stay hidden
	/// until cloned.
	/// </summary>
	public void Start()
	{
		foreach(Transform element in transform)
		{
			element.gameObject.SetActive(false);
		}
	}
	
	public void sniper_effect(Vector3 pos, int num)
	{
		do_smoke_trail(num, pos);
		do_explosion_mid(pos);
	}
	
	public void dead_effect(Vector3 pos, int num)
	{
		do_smoke_trail(num, pos);
		do_explosion_big(pos);
		do_smoke_big(pos);
		do_spark(pos);
	}
	
	public void cg_bomb_effect(Vector3 pos, int num)
	{
		do_smoke_trail(num, pos);
		do_explosion_big(pos);
		do_spark(pos);
	}
	
	public void super_effect()
	{
		do_smoke_trail(10, transform.position);
		do_explosion_big(transform.position);
		do_explosion_mid(transform.position);
		do_explosion_small(transform.position);
		do_smoke_big(transform.position);
		do_spark(transform.position);
	}
	
	public void do_explosion_big(Vector3 pos)
	{
		// A clone takes the template's active state, so it is activated explicitly in case the
		// template is inactive.
		GameObject element = (GameObject)Instantiate(explosion_big, pos, transform.rotation);
		element.SetActive(true);
	}
	
	public void do_explosion_mid(Vector3 pos)
	{
		GameObject element = (GameObject)Instantiate(explosion_mid, pos, transform.rotation);
		element.SetActive(true);
	}
	
	public void do_explosion_small(Vector3 pos)
	{
		GameObject element = (GameObject)Instantiate(explosion_small, pos, transform.rotation);
		element.SetActive(true);
	}
	
	public void do_explosion_missile(Vector3 pos)
	{
		GameObject element = (GameObject)Instantiate(explosion_missile, pos, transform.rotation);
		element.SetActive(true);
	}
	
	public void do_smoke_big(Vector3 pos)
	{
		GameObject element = (GameObject)Instantiate(smoke_big, pos, transform.rotation);
		element.SetActive(true);
	}
	
	public void do_spark(Vector3 pos)
	{
		GameObject element = (GameObject)Instantiate(spark, pos, transform.rotation);
		element.SetActive(true);
	}
	
	/// <summary>
	/// All num clones spawn at the same spot; for example, super_effect passes 10.
	/// </summary>
	public void do_smoke_trail(int num, Vector3 pos)
	{
		for(int i=0; i<num; i++)
		{
			GameObject element = (GameObject)Instantiate(smoke_trail, pos, transform.rotation);
			element.SetActive(true);
		}
	}
}
