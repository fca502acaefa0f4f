/*
 * Enemy plane steering and firing logic driven by a plane_sys component. Targets are objects
 * tagged "Player" outside this object's own hierarchy, with nearer targets in front preferred.
 * Main schedules find_near_enemy, ai and attack at randomized intervals. ai picks an action mode
 * (0 weave, 1 track target, 2 climb, 3 dive), and Update applies that mode every frame. Action 4
 * suspends ai, no_crash and attack.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ai_sys : MonoBehaviour 
{
	//攻击类
	public GameObject enemy ;
	public GameObject enemy_bad ;
	public plane_sys plane_sys ;
	public string enemytag;
	public GameObject[] enemy_all;
	public float enemy_dis = 0 ;
	public float enemy_bad_dis = 0 ;
	public float now_dis;
	public float trackspeed;
	public float dotvector;
	public int  action;
	public Vector2 move_dir;
	public Vector3 enemy_dir;
	public float next_runaway = 0 ;
	public bool attacked = false ;
	public float ai_level ;
	public float next_rot ;
	public IEnumerator Start ()
	{
		attacked = false ;
		plane_sys = (plane_sys)gameObject.GetComponent("plane_sys");
		enemytag = "Player";
		find_near_enemy();
		ai();
		next_runaway = 0;

		// Difficulty grows with the saved mission number and is capped at 7. For example, mission
		// 20 gives 2.2 + 20/10.1 ≈ 4.18.
		ai_level = 2.2f +  PlayerPrefs.GetInt("mission") / 10.1f;

		if(ai_level>7)
			ai_level = 7;

		yield return new WaitForSeconds(0.1f);
		// Larger planes get a separate, uncapped level: mission 20 gives 5.4 + 20/50.1 ≈ 5.8.
		if(this.transform.localScale.x> 1.1f)
			ai_level = PlayerPrefs.GetInt("mission") / 50.1f + 5.4f;
	}
	public void find_near_enemy()
	{
		// The 9999 sentinel means "none found". If no target exists, enemy stays null and ai
		// treats the distance as far.
		enemy_dis = enemy_bad_dis = 9999;

		enemy_all  = GameObject.FindGameObjectsWithTag(enemytag);
		for(int i=0;i<enemy_all.Length;i++)
		{
			// Objects sharing this plane's root are dropped, so the plane never targets itself.
			if(enemy_all[i].transform.root == this.transform.root)
				enemy_all[i] = null;
		}

		enemy = null;
		enemy_bad =null;
		foreach(GameObject obj in enemy_all)
		{
			if(obj)
			{
				now_dis = Vector3.Distance(transform.position,obj.transform.position);
				// A dot product above 0.1 means the target is within about 84° of forward. Targets
				// behind only fill the fallback slot.
				if(check_aim(0.1f, obj))
				{
					if(enemy_dis > now_dis)
					{
						enemy_dis = now_dis ;
						enemy = obj;
					}
				}
				else
				{
					if(enemy_bad_dis > now_dis)
					{
						enemy_bad_dis = now_dis ;
						enemy_bad = obj;
					}
				}
			}
		}
		if(!enemy)
		{
			enemy = enemy_bad ;
			enemy_dis = enemy_bad_dis ;
		}
	}
	public void ai()
	{
		if(action != 4)
		{
			if(enemy_dis > 100)
			{
				trackspeed = Random.value*2.5f + 1 ;
				action = 1;
			}
			else if(enemy_dis <= 100 && enemy_dis > 50)
			{
				if(Random.value > 0.7f* ((ai_level + 3)/8.1f))
				{
					rot();
					action = 0 ;
				}
				else
				{
					trackspeed = Random.value*2*((ai_level + 3)/8.1f) + 2 ;
					action = 1;
				}
			}
			else if(enemy_dis <= 50)
			{
				if(Random.value > 0.7f* ((ai_level+4)/9.1f))
				{
					rot();
					action = 0 ;
				}
				else
				{
					trackspeed = Random.value*2*((ai_level + 3)/8.1f) + 2 ;
					action = 1;
				}
			}
			// The altitude check runs after the distance choice so that diving overrides it.
			// no_crash runs last so that climbing overrides everything.
			if(this.transform.position.y > Random.Range(300, 400))
			{
				go_lower();
				action = 3 ;
			}
			no_crash();

		}
	}
	
	public void no_crash()
	{
		if(action != 4)
		{
			RaycastHit hit ;
			Physics.Raycast(transform.position,this.transform.forward , out hit , 500);
			// Only ground hit less than 25 units ahead along the 500-unit ray triggers a climb.
			if(hit.collider && hit.collider.tag == "ground" && hit.distance < 25)
			{
				go_higher() ;
				action = 2 ;
			}
		}
	}
	public void rot()
	{
		// Throttled so that a new weave direction is picked at most once every 1.3 to 2.3 seconds.
		if(Time.time > next_rot)
		{
			move_dir = new Vector2(Random.Range(-0.99f, 0.99f),Random.Range(-0.05f, 0.05f));
			next_rot =  Time.time + Random.value + 1.3f ;
		}
	}
	public void turn_around()
	{
		if(Random.value > 0.5f)
			move_dir = new Vector2(1,Random.Range(-0.05f, 0.05f));
		else
			move_dir = new Vector2(-1,Random.Range(-0.05f, 0.05f));
	}
	public void go_higher()
	{
		move_dir = new Vector2(Random.Range(-0.99f, 0.99f),Random.Range(0.2f, 0.5f));
	}
	public void go_lower()
	{
		move_dir = new Vector2(Random.Range(-0.99f, 0.99f),Random.Range(-0.8f, -0.2f));
	}
	public void run_away()
	{
		// next_runaway is counted down in Update, so the turn-or-track choice happens at most
		// every 2 seconds. The speed-or-timer branch below runs on every call.
		if(next_runaway <= 0)
		{
			if(Random.value> 0.5f*((ai_level + 3)/8))
			{
				turn_around();
				action = 0;
			}
			else
			{
				trackspeed = Random.value*1 + 3;
				action = 1 ;
			}
			next_runaway = 2;
		}
		if(Random.value> 0.15f*((ai_level + 3)/8))
		{
			plane_sys.do_addspeed(Random.Range(0.2f, 1.5f));
		}
		else
		{
			plane_sys.yanjingshe_time = 1.2f ;
		}
	}
	public bool check_aim(float acc , GameObject enemy_in)
	{
		dotvector = Vector3.Dot(transform.forward , (enemy_in.transform.position - transform.position).normalized);
		if(dotvector > acc)
		{
			return true ;

		}
		// A side effect on failed checks: a target just outside a tight cone (dot between 0.85 and
		// acc) raises trackspeed and, below altitude 300, forces tracking.
		if(dotvector >  0.85f)
		{
			trackspeed = Random.value*1 + 4;
			if(transform.position.y < 300)
				action = 1;
		}
		return false ;
	}
	public void attack()
	{
		foreach(GameObject obj in enemy_all)
		{
			if(action != 4 && obj)
			{
				// A dot of 0.95 is roughly 18° and 0.9 roughly 26°. The second check_aim only runs
				// when the first fails.
				if(check_aim(0.95f ,obj))
				{
					if(plane_sys.sniper_sys)
					{
						// For example, with ai_level 4.18 the threshold is 0.99 − 0.27 ≈ 0.72,
						// giving about a 28% chance of firing per call.
						if(Random.value > 0.99f - ai_level / 15.4f)
						{
							plane_sys.sniper_fire();
							if(enemy && enemy_dis<80)
							{
								plane_sys.shootgun_fire();
							}
						}
					}
				}
				else if(check_aim(0.9f ,obj))
				{
					if(enemy && enemy_dis<80)
					{
						plane_sys.shootgun_fire();
					}
					plane_sys.machinegun_firetime = 0.5f ;
				}
			}
		}
	}
	public void Update ()
	{
		if(next_runaway > 0)
			next_runaway -= Time.deltaTime ;
		// Weave, climb and dive vectors are normalized before blending, so only their direction
		// matters.
		move_dir = move_dir.normalized ;
		if(action == 0)
		{
			plane_sys.move_dir = Vector2.Lerp(plane_sys.move_dir , move_dir , Time.deltaTime * 5);
		}
		else if(action == 1)
		{
			if(enemy)enemy_dir = (enemy.transform.position - transform.position).normalized;
			// The turn rate scales with trackspeed; trackspeed 3 gives a blend factor of 1.0 per
			// second.
			transform.forward =  Vector3.Lerp(transform.forward , enemy_dir , Time.deltaTime *(0.5f+trackspeed/6) );
			// While tracking, the steering input decays toward zero so that the rotation alone
			// aims the plane.
			plane_sys.move_dir = Vector3.MoveTowards(plane_sys.move_dir , Vector2.zero , Time.deltaTime);
		}
		else if(action == 2)
		{
			plane_sys.move_dir = Vector2.Lerp(plane_sys.move_dir , move_dir , Time.deltaTime * 5);
		}
		else if(action == 3)
		{
			plane_sys.move_dir = Vector2.Lerp(plane_sys.move_dir , move_dir , Time.deltaTime * 5);
		}
	}
	public void Main () 
	{
		InvokeRepeating("find_near_enemy",1f ,0.3f + Random.value );
		InvokeRepeating("ai",1f ,0.5f + Random.value *0.8f );
		InvokeRepeating("attack",5f ,0.2f + Random.value *0.3f );
	}
}
