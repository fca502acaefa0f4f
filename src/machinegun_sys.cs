/*
 * Fires a multi-barrel machine gun while fire_time is above zero, with a heat meter that locks
 * firing when it reaches machinegun_overheat_max and unlocks only after cooling back to zero.
 * Start treats each direct child as a barrel and keeps one child of each barrel as its muzzle
 * flash. Update counts down the timers, switches the sound, flash and particles on or off, and
 * calls gun_fire every 0.1 s. gun_fire raycasts from each barrel, sizes the tracer particles to
 * the hit distance, and starts attack_enemy, which deals damage through plane_info after a travel
 * delay.
 */
using UnityEngine;
using System.Collections;

public class machinegun_sys : MonoBehaviour 
{
	
	 public int machinegun_damage;
	 public float machinegun_coolspeed;
	 public float machinegun_overheat_max ;
	 public float machinegun_dis ;
	 public string playername;
	 		
	 /// <summary>
	 /// Rises by 0.2 per shot and falls by machinegun_coolspeed per second.
	 /// </summary>
	 public float machinegun_overheat_count;
	 /// <summary>
	 /// Seconds of firing left. Update counts it down, and the gun shoots and plays sound only
	 /// while it is above zero.
	 /// </summary>
	 public float fire_time ;
     public GameObject[] weapon_fire;
	 GameObject[] weapon_effect;
	 /// <summary>
	 /// Delay until the next shot is allowed. gun_fire sets it to 0.1, so a barrel shoots at most
	 /// about ten times a second.
	 /// </summary>
	 float next_shoot ;
	 public bool machinegun_overheat ;
	 float machinegun_p_energy;
	 public bool net_ismine = false;

public void Start ()
{
	machinegun_dis = 130;
	machinegun_overheat_count = 0;
	machinegun_overheat = false;
	fire_time =0;
	next_shoot =0;
    // Both arrays are sized by child count, so every direct child becomes a barrel.
    weapon_fire = new GameObject[transform.childCount];
    weapon_effect = new GameObject[transform.childCount];
	int i = 0;
	foreach( Transform weapon_tran in transform)
	{
		weapon_fire[i] = weapon_tran.gameObject ;
		// Each pass overwrites weapon_effect[i], so the last child is kept as the flash, though
		// every child's renderer is hidden.
		foreach( Transform node in weapon_fire[i].transform ){
			weapon_effect[i] = node.gameObject ;
			weapon_effect[i].GetComponent<Renderer>().enabled = false;
			
			}
		i++;
	}
}

void Update ()
{

	if( fire_time > 0)
	{
		fire_time -= Time.deltaTime;
		
		// Heat is added only when a shot is actually taken, so holding fire while overheated does
		// not raise the meter further.
		if( next_shoot <= 0 && machinegun_overheat == false )
		{
				gun_fire();
				machinegun_overheat_count +=0.2f;				
				
		}

		if( machinegun_overheat == false) 
		{
			
			if(  GetComponent<AudioSource>().enabled == false )
			{	
				
				GetComponent<AudioSource>().enabled = true;
				
				
			}
	            
		} else {
				if( GetComponent<AudioSource>().enabled == true ) 
					{
						GetComponent<AudioSource>().enabled = false;
					}
			}
		
	} else {
			if( GetComponent<AudioSource>().enabled == true ) 
					GetComponent<AudioSource>().enabled = false;
			
	   	  }
	
	  // Overheat is checked before cooling. With max 3 and a count of 3.0, firing locks this
	  // frame, and it unlocks only once the count is zero or below, not as soon as it drops under
	  // max.
	  if( machinegun_overheat_count >0)  
		  {
				if( machinegun_overheat_count >= machinegun_overheat_max )
					machinegun_overheat = true;

				machinegun_overheat_count -= Time.deltaTime * machinegun_coolspeed;
		  } else {
				if( machinegun_overheat )
					machinegun_overheat = false;
			}
	
	
	if( next_shoot > 0 )
				next_shoot -= Time.deltaTime;
	
	for(int i=0; i < weapon_fire.Length; i++)
	{
	
		// While firing, the flash renderer flips each frame and the barrel gets a random roll,
		// which makes a flicker. Otherwise emission and flash are switched off.
		if( fire_time >0 && machinegun_overheat == false )
		{
			if(weapon_fire[i].GetComponent<ParticleEmitter>().emit == false)	
				weapon_fire[i].GetComponent<ParticleEmitter>().emit = true;
			if( weapon_effect[i].GetComponent<Renderer>().enabled == true )
				weapon_effect[i].GetComponent<Renderer>().enabled = false; else weapon_effect[i].GetComponent<Renderer>().enabled = true;
			
			int sheheng = Random.Range(0,360); //随机发射角度
			Vector3 the_weaponfire = weapon_fire[i].transform.localEulerAngles;
			the_weaponfire.z = sheheng;
			weapon_fire[i].transform.localEulerAngles = the_weaponfire;
		} else {
					if(weapon_fire[i].GetComponent<ParticleEmitter>().emit == true )	
						weapon_fire[i].GetComponent<ParticleEmitter>().emit = false;
						if( weapon_effect[i].GetComponent<Renderer>().enabled == true )
								weapon_effect[i].GetComponent<Renderer>().enabled = false; 	
			}
		
		
	}
	
	
}	
	
	
public virtual void gun_fire ()
{
	// Used for shots that hit nothing: particles live 1 s at a rate of 8.
	machinegun_p_energy = 1 ;

	for(int i=0; i < weapon_fire.Length; i++)
		{
			RaycastHit hit ;
			
			//射线检测，看看发到哪里了
			Physics.Raycast( weapon_fire[i].transform.position ,transform.forward, out hit ,machinegun_dis);
			//没碰到这句返回的hit为假
			if( hit.collider )
			{
				// The root check keeps the gun from damaging the plane it is mounted on.
				if( hit.collider.tag == "Player" && hit.transform.root != transform.root )
				{
					StartCoroutine( attack_enemy(hit.distance , hit.collider.gameObject ) );
				}
			// Particle life and rate follow the hit distance, so tracers end near the hit. At 70
			// units, energy is 0.2 s and emission is about 34.
			weapon_fire[i].GetComponent<ParticleEmitter>().minEnergy =	hit.distance/350 ;
			weapon_fire[i].GetComponent<ParticleEmitter>().maxEnergy = hit.distance/350 ;
			weapon_fire[i].GetComponent<ParticleEmitter>().minEmission = 2400/hit.distance;
			weapon_fire[i].GetComponent<ParticleEmitter>().maxEmission = 2400/hit.distance ;
			} else {
						// Fixed values for a miss are written only when they differ from the
						// current ones.
						if( weapon_fire[i].GetComponent<ParticleEmitter>().minEnergy != machinegun_p_energy )
						{
								weapon_fire[i].GetComponent<ParticleEmitter>().minEnergy = machinegun_p_energy ;
								weapon_fire[i].GetComponent<ParticleEmitter>().maxEnergy = machinegun_p_energy;
								weapon_fire[i].GetComponent<ParticleEmitter>().minEmission = 8;
								weapon_fire[i].GetComponent<ParticleEmitter>().maxEmission = 8 ;	
						}
					}
				
			}
			
		next_shoot = 0.1f;
}


/// <summary>
/// Simulates bullet travel time at 300 units per second, so a hit at 150 units lands 0.5 s later.
/// A target that is gone or has no plane_info by the time the delay ends takes no damage.
/// </summary>
public virtual IEnumerator attack_enemy (float dis ,GameObject enemy)
{
		float destroy_time = dis/300;  //子弹是瞬间的，其实不存在碰撞体，所以比较平均一点
			 //yield返回值 WaitForSeconds设定延迟时间后再调用之前的函数
		yield return new WaitForSeconds(destroy_time ); 
	  
	     plane_info plane_info = null;
	
		 if(enemy) plane_info = (plane_info)enemy.GetComponent("plane_info");
		
		// Weapon code 0 makes gotdamage play the spark effect and the hit sound.
		if(plane_info) plane_info.gotdamage(machinegun_damage ,playername, 0 );
	
	}
	
}
