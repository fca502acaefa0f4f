/*
 * Holds a plane's hit points and runs its damage, crash and death. gotdamage lowers hp and plays
 * effects by weapon code, and ground collisions and enemy missiles call it. check_state repeats
 * every 0.2 s once Main runs, sets smoke density from the remaining hp and starts a crash at zero
 * hp. A crashing plane calls go_dead when it nears the ground, leaves the play area, or after five
 * seconds; go_dead plays the final explosion, detaches the smoke and destroys the object.
 */
using UnityEngine;

public class plane_info : MonoBehaviour {

	
public int max_hp ;
public GameObject explosion_small ;
public AudioClip[] gun_hit_audio;
public GameObject smork_hurt;
public GameObject smork_dead;
public ai_sys ai_sys;
public plane_sys plane_sys;
public cam_sys cam_sys;
public int plane_hp ;
public string player_name ;
public string enemy_name ;
public int enemy_weapon ;
public float reborn_time ;
public bool dead = false ;
public float dead_time ;
 //网络版使用
public bool client_dead = false ;
public explosion_manager explosion_manager;
public plane_manager plane_manager;
/// <summary>
/// Fraction of a hit point of ground damage, carried from one collision frame to the next.
/// </summary>
float ground_damage ;

	// Use this for initialization
	 public virtual void Start ()
	{
		plane_manager = (plane_manager)gameObject.GetComponent("plane_manager");
		plane_hp = max_hp;
		dead = false;
		client_dead = dead;
		GameObject obj = GameObject.FindWithTag("explo");
		if( obj)
		explosion_manager = (explosion_manager)obj.GetComponent("explosion_manager");
		cam_sys = (cam_sys)Camera.main.GetComponent("cam_sys");
		ParticleAnimator part_anim = (ParticleAnimator)smork_dead.GetComponent("ParticleAnimator");
		// The death smoke has to outlive the plane, so autodestruct stays off until go_dead
		// detaches it.
		part_anim.autodestruct = false;
	
	}

	[RPC]
//刺激传入：受伤害，敌人姓名，和武器
public virtual void gotdamage(int damage_in , string enemy_name_in , int enemy_weapon_in)
{
		
	
	
	// A plane at zero hp or below ignores further hits, although the killing hit can push hp below
	// zero.
	if( plane_hp >0)
	{
		plane_hp -= damage_in;
		enemy_name = enemy_name_in;
		enemy_weapon = enemy_weapon_in;
		
		
					
		// Codes 0 and 1 are guns, 2 is the sniper, and 3 is ground contact or a missile.
		if( enemy_weapon_in == 0 || enemy_weapon_in == 1)
		{
			smork_hurt.GetComponent<ParticleEmitter>().emit =true;
			explosion_small.GetComponent<ParticleEmitter>().Emit();
			AudioSource.PlayClipAtPoint(gun_hit_audio[Random.Range(0 , gun_hit_audio.Length)] ,transform.position );
		} 
		else if( enemy_weapon_in == 2)
		{
			smork_hurt.GetComponent<ParticleEmitter>().emit =true;
			explosion_manager.sniper_effect( transform.position , 3);
		}
		else if( enemy_weapon_in == 3) //平台与飞机的碰撞
		{
				smork_hurt.GetComponent<ParticleEmitter>().emit =true;
			AudioSource.PlayClipAtPoint(gun_hit_audio[Random.Range(0 , gun_hit_audio.Length)] ,transform.position );
		}
		
		
		plane_sys.been_hit = 0.1f;
					
		// An AI plane reacts to any hit by running away.
		if( ai_sys.enabled == true )
			ai_sys.run_away();
		
		}
	
}

public virtual void check_state ()
{
			// While alive, the plane stops death smoke, ends any crash and gets its Player tag
			// back, so the weapons target it again.
			if( plane_hp > 0 )
			{
				client_dead =false;
				
				if( smork_dead.GetComponent<ParticleEmitter>().emit == true )
					{
						smork_dead.GetComponent<AudioSource>().enabled = false;
						smork_dead.GetComponent<ParticleEmitter>().emit =false;
					}
				
					if( plane_sys.crash ) plane_sys.crash = false;
					if( gameObject.tag != "Player" ) gameObject.tag = "Player";
				
			}
			
				// A dead plane has its body, collider and plane_sys turned off; these are turned
				// back on otherwise.
				if( dead == true )
				{
					
					if( plane_sys.enabled == true )
					{
						plane_sys.enabled = false;
						GetComponent<Collider>().enabled = false;
						plane_sys.plane_body.SetActive( false );
					}
					
					
					if( smork_dead.GetComponent<ParticleEmitter>().emit == true )
					{
						smork_dead.GetComponent<AudioSource>().enabled = false;
						smork_dead.GetComponent<ParticleEmitter>().emit =false;
					}
				}else {
						if( plane_sys.enabled == false )
						{
							plane_sys.enabled = true;
							GetComponent<Collider>().enabled = true;
							plane_sys.plane_body.SetActive( true );
						}
				}
				
				
				
				// Smoke bands for max_hp 100: above 70 there is none, 51–70 gives rate 5–6, 21–50
				// gives 10–16, and 1–20 gives 15–25.
				if( plane_hp > max_hp *0.7f )
				{
					if( smork_hurt.GetComponent<ParticleEmitter>().emit== true )
							smork_hurt.GetComponent<ParticleEmitter>().emit =false;
				} else if( plane_hp > max_hp *0.5f && plane_hp <= max_hp * 0.7f ) 
			{
					if( smork_hurt.GetComponent<ParticleEmitter>().emit == false )
							smork_hurt.GetComponent<ParticleEmitter>().emit =true;
					if( smork_hurt.GetComponent<ParticleEmitter>().minEmission != 5 )
					{
						smork_hurt.GetComponent<ParticleEmitter>().minEmission = 5;
						smork_hurt.GetComponent<ParticleEmitter>().maxEmission = 6;
					}
				} else if( plane_hp > max_hp *0.2f && plane_hp <=  max_hp * 0.5f )
				{
						if( smork_hurt.GetComponent<ParticleEmitter>().emit == false )
							smork_hurt.GetComponent<ParticleEmitter>().emit =true;
						if( smork_hurt.GetComponent<ParticleEmitter>().minEmission != 10 )
						{
							smork_hurt.GetComponent<ParticleEmitter>().minEmission = 10;
							smork_hurt.GetComponent<ParticleEmitter>().maxEmission = 16;
						}
						
					}
				else if( plane_hp <= max_hp * 0.2f && plane_hp > 0) 
				{
				
					if( smork_hurt.GetComponent<ParticleEmitter>().emit == false )
							smork_hurt.GetComponent<ParticleEmitter>().emit =true;
				if( smork_hurt.GetComponent<ParticleEmitter>().minEmission != 15 )
				{
						smork_hurt.GetComponent<ParticleEmitter>().minEmission = 15;
						smork_hurt.GetComponent<ParticleEmitter>().maxEmission = 25;
					}
				}
				
				else if ( plane_hp <= 0 )
				{
						if( ai_sys ) ai_sys.action = 4;//ai停止工作
										// The first check at zero hp starts the crash: retag as
										// dead_plane so targeting skips it, play the fall effects,
										// record dead_time and update the kill or death stats.
										// Later checks watch for the end of the fall.
										if( plane_sys.crash == false ) //掉下来的时候
										{
   															gameObject.tag = "dead_plane";
                            
														plane_sys.been_hit = 0.07f;
														
														explosion_manager.dead_effect(transform.position , 7 );
														//插入飞机沉没特效
														if(smork_dead.GetComponent<ParticleEmitter>().emit ==false)
														{
															smork_dead.GetComponent<ParticleEmitter>().emit =true;
															smork_dead.GetComponent<AudioSource>().enabled = true;
														}
														if( smork_hurt.GetComponent<ParticleEmitter>().emit ==true)
																smork_hurt.GetComponent<ParticleEmitter>().emit =false;
																																		
														dead_time = Time.time;
														plane_sys.crash = true;
														
														if( ai_sys.enabled == true )
															ingame_ui.enemy_killed ++;  //记录击毁数
														else ingame_ui.player_dead = true;
														
												}	else {
												
														RaycastHit info ;
														// Ground less than 3 units straight ahead ends the
														// fall early.
														Physics.Raycast( transform.position , transform.forward , out info , 500);
														if( info.collider )
														{
																
																//很低的地方直接去爆炸
																if( info.collider.tag == "ground" && info.distance < 3 && dead == false )
																{
																				go_dead();
																	}
																}
														
															// Leaving the ±500 box in x and z, or the range -50
															// to 500 in y, ends the fall.
															if( transform.position.y < -50 ||  transform.position.y > 500 || transform.position.x > 500 || transform.position.x < -500 || transform.position.z > 500 || transform.position.z < -500 )
														{	
															if( dead == false )
															{
																go_dead();
															}
																
														}
													//死亡倒计时	
															if( Time.time - dead_time >= 5)
															{
															// Five seconds after the crash began, the plane is
															// removed anyway.
															if( dead == false )
															{
																go_dead();
															}
															}																	
														}
					}
	
}

[RPC]
public virtual void go_dead()
{
	
		// Only the player plane moves the camera, after half a second.
		if( ai_sys.enabled == false ) StartCoroutine( cam_sys.findplayer( 0.5f ));
		
		smork_dead.GetComponent<AudioSource>().enabled =false;
		smork_dead.GetComponent<ParticleEmitter>().emit =false;
		// client_dead makes the large explosion play once per death. check_state clears it while
		// hp is positive.
		if( client_dead == false )
		{
				explosion_manager.dead_effect(transform.position , 12 );
				client_dead = true;
				}
	
		dead = true;
        ai_sys.action = 0 ;
			        
			// The smoke is detached and set to self-destruct, so its particles can finish after
			// this object is destroyed.
			ParticleAnimator part_anim = (ParticleAnimator)smork_dead.GetComponent("ParticleAnimator");
			part_anim.autodestruct = true;
			smork_dead.GetComponent<ParticleEmitter>().emit =false;
			smork_dead.transform.parent = null;
	
		
		Destroy( gameObject );
	
}

	
	public virtual void OnCollisionStay(Collision collisionInfo)
	{
		//撞地会直接扣血
		if( collisionInfo.gameObject.tag == "ground" ) 
				{
							// Ground contact stops acceleration and sets down_speed to the current
							// speed.
							plane_sys.plane_addspeed = 0;	
							plane_sys.down_speed = plane_sys.plane_speed;
					int added_damage = 0 ;
					
					// Ground contact deals damage per frame. The player loses 4 times max_hp per
					// second, which is a quick death. AI planes lose 0.1 times max_hp per second
					// and are pushed to climb. Fractions of a point carry over to the next step.
					if(ai_sys.enabled == false )
						ground_damage += max_hp * Time.deltaTime * 4;
					else 
						ground_damage += max_hp * Time.deltaTime * 0.1f;
					// With max_hp 100 at 60 fps, an AI plane builds up about 0.167 per frame, so 1
					// point lands about every sixth frame.
					added_damage = (int)ground_damage;
					ground_damage -= added_damage;
					
					gotdamage(added_damage , "ground" , 3);
					if(ai_sys.enabled == true){
				//机器人怎么爬升都爬不出去，所以干脆直接写个爬升吧
					ai_sys.go_higher();
                    ai_sys.action = 2;
					}
				}
		
		
		}
		
		public virtual void OnTriggerEnter( Collider other )
		{
			// Missiles only hurt the other side. Player missiles hit AI planes, AI missiles hit
			// the player plane, and a missile that hits is destroyed.
			if( other.tag == "missile" ) //如果是导弹
			{
				missile missile = (missile)other.gameObject.GetComponent("missile");
				if (missile){
					if( missile.isplayer == true && ai_sys.enabled == true )
					{
						gotdamage( missile.damage , "no" , 3 );

								explosion_manager.do_explosion_missile (transform.position);
						
								
						Destroy( other.gameObject );
					}
					
					if( missile.isplayer == false && ai_sys.enabled == false )
					{
							gotdamage( missile.damage , "no" , 3 );

								explosion_manager.do_explosion_missile (transform.position);
						
								
						Destroy( other.gameObject );
					}
				}
			}
		}
	
	
	
	        public virtual void Main()
        {
        
			// Runs check_state after 0.5 s, then every 0.2 s.
			InvokeRepeating("check_state", 0.5f, 0.2f);
        }

}
