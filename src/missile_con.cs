/*
 * Launches a salvo of missile_count missiles from an inactive template when the missile_fire
 * coroutine runs with the reload timer at zero, then resets the timer to missile_reload_max (6.5
 * from Start). Missiles spawn 0.15 s apart on alternating sides, and each one gets a target from
 * check_enemy plus its own speed, damage, lifetime and side flag.
 */
using UnityEngine;
using System.Collections;

public class missile_con : MonoBehaviour 
{
	public GameObject missile_obj;
		public int missile_count;
		public int damage;
		public float missile_reload ;
		public float missile_reload_max = 5;
		public bool is_player ;
		// Use this for initialization
		void Start ()
	{
		missile_reload_max = 6.5f;
		// The template stays inactive, and each clone is activated only after it is set up.
		missile_obj.SetActive(false);
	}
	
	// Update is called once per frame
	void Update ()
	{
	
		if( missile_reload > 0)
			missile_reload -= Time.deltaTime;
		
	}
	
	public virtual IEnumerator missile_fire ( bool isplayer )
	{
		if( missile_reload <= 0)
		{
			missile_reload = missile_reload_max;
			is_player = isplayer;
			GameObject[] enemy_all = GameObject.FindGameObjectsWithTag("Player");
				GameObject new_missile = null;
			missile missile = null ;
		
			float leftorright = 0;
			
			for(int i=0;i<missile_count;i++)
			{
					// leftorright starts at 0, so the first missile spawns 0.3 to 1.1 units to the
					// right, the next one to the left, and so on.
					if( leftorright>0 )
						leftorright = -0.3f - Random.value * 0.8f;
					else leftorright = 0.3f +  Random.value * 0.8f;
						new_missile  = (GameObject)Instantiate(missile_obj , transform.position +transform.right * leftorright , missile_obj.transform.rotation);
					missile = (missile)new_missile.GetComponent("missile");
				
					missile.target = check_enemy(enemy_all);
					missile.damage = damage;
					missile.rot = 1.5f;
					missile.speed = 25;
					missile.dead_time =4;
					missile.isplayer = isplayer;
				
					
					new_missile.SetActive(true);
				
					yield return new WaitForSeconds(0.15f);
			}
		}
	
	}
	
	
	
	public virtual GameObject check_enemy( GameObject[] enemy_all )
	{
		GameObject target = null;
				// For a player launch, picks a random Player-tagged object, steps to the next one
				// if it shares this root, and wraps to 0 at the end. With exactly one tagged
				// object, no target is chosen.
				if( enemy_all.Length != 1 && is_player )
				{
						int random_id = Random.Range(0 , enemy_all.Length);
						if( enemy_all[random_id].transform.root == transform.root )
						{
								random_id +=1;
								if( random_id == enemy_all.Length) random_id = 0;
							
							}
						target = enemy_all[random_id] ;
						
					}
					
					// For an AI launch, takes the first tagged object outside this root, or none
					// if there is no such object.
					if( !is_player )
					{
							for(int i=0;i<enemy_all.Length;i++)
							{
									if( enemy_all[i].transform.root != transform.root )
									{
										target = enemy_all[i];
										break;
										}
								}
						}
				
					return target;
		
	}
}
