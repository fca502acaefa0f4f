/*
 * Turns touch, keyboard and joystick input into flight and weapon commands for one followed plane,
 * and places the camera behind or ahead of that plane. Start sizes and places the on-screen
 * buttons from the screen height. The findplayer coroutine picks the plane to follow and caches
 * its plane_sys and ai_sys components. Update and LateUpdate do nothing until player is set. After
 * that, Update writes steering, boost and firing into plane_sys while tracking sniper mode and
 * field of view, and LateUpdate sets the camera pose after that frame's movement.
 */
using UnityEngine;
using System.Collections;

public class cam_sys : MonoBehaviour {

	public GUILayer guilayer;
	public string playertag;
	public GameObject player;
	public GameObject[] all_player;
	public Vector3 cam_pos;
	public Vector3 cam_look;
	public float cam_dis;
	public float cam_height;
	public Vector2 move_org;
	public Vector2 move_dir;
	public bool addspeed;
	public plane_sys plane_sys;
	public GameObject wind;
	public GameObject sniper_button;
	public GameObject sniper_cancel_button;
	public GameObject sniper_fire_button;
	public GameObject viewback_button;
	public bool viewback;
	public bool sniper_mode;
	public GameObject fire_button;
	public bool fire;
	public ai_sys ai_sys;
	/// <summary>
	/// Largest stick offset in pixels on either axis; steering is later divided by it, so each axis
	/// ends up between -1 and 1.
	/// </summary>
	public float touch_range;
	/// <summary>
	/// Time of the last empty-area tap or boost key press. Touches and space or joystick button 7
	/// share it, so a tap followed by a key press within 0.3 s also counts as a double tap.
	/// </summary>
	public float first_touch_time;
	public bool same_button;
	public float follow_speed;
	public GameObject shootgun_button;
	public float look_dis;
	
	public void Start()
	{
		AudioListener.volume = 0.35f;
		
		fire = false;
		sniper_mode = false;
		addspeed = false;
		move_org = Vector3.zero;
		move_dir = Vector3.zero;
		wind.GetComponent<ParticleEmitter>().emit = false;
		same_button = false;
		follow_speed = 6;
		sniper_fire_button.SetActive(false);
		sniper_cancel_button.SetActive(false);
		
		float button_size = 0;
		
		// Screen.height is an int, so these divisions truncate before the float is stored. For
		// example, a 1080-pixel-high non-iPhone screen gives button_size 180 and touch_range 135,
		// and a 480-pixel one gives 120 and 96. On iPhone the larger ratio applies below 700
		// pixels instead of below 500.
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if(Screen.height < 700)
			{
				button_size = Screen.height/4;
				touch_range = Screen.height/5;
			}
			else
			{
				button_size = Screen.height/7;
				touch_range = Screen.height/10;
			}
		}
		else
		{
			if(Screen.height < 500)
			{
				button_size = Screen.height/4;
				touch_range = Screen.height/5;
			}
			else
			{
				button_size = Screen.height/6;
				touch_range = Screen.height/8;
			}
		}
		
		// Buttons sit in a two-by-two grid in the bottom-right corner, each button_size pixels square.
		fire_button.GetComponent<GUITexture>().pixelInset = new Rect(Screen.width-button_size, 0, button_size, button_size);
		
		sniper_button.GetComponent<GUITexture>().pixelInset = new Rect(Screen.width-button_size, button_size, button_size, button_size);
		
		shootgun_button.GetComponent<GUITexture>().pixelInset = new Rect(Screen.width-button_size*2, 0, button_size, button_size);
		
		viewback_button.GetComponent<GUITexture>().pixelInset = new Rect(Screen.width-button_size*2, button_size, button_size, button_size);
		
		// Sniper fire and cancel reuse the fire and sniper buttons' rectangles, so entering sniper
		// mode swaps those two in place while the other buttons hide.
		sniper_fire_button.GetComponent<GUITexture>().pixelInset = fire_button.GetComponent<GUITexture>().pixelInset;
		sniper_cancel_button.GetComponent<GUITexture>().pixelInset = sniper_button.GetComponent<GUITexture>().pixelInset;
	}
	
	/// <summary>
	/// Waits time_in seconds, then keeps the current target if it exists and its ai_sys is
	/// disabled. Otherwise it picks a random tagged object and replaces it with the first one whose
	/// ai_sys is disabled, so a non-AI plane wins whenever one exists. Each tagged object needs
	/// ai_sys, plane_sys and a SphereCollider, or the casts and reads below fail.
	/// </summary>
	public IEnumerator findplayer(float time_in)		//find random player to follow: if it is dead then find another
	{
		yield return new WaitForSeconds (time_in);
		all_player = GameObject.FindGameObjectsWithTag("Player");
		// With no tagged objects, the previous target and button states stay as they were.
		if(all_player.Length > 0)
		{
			if(player)
			{
				ai_sys = (ai_sys)player.GetComponent("ai_sys");
				if(ai_sys.enabled)
				{
					player = all_player[Random.Range(0, all_player.Length)];
					foreach(GameObject element in all_player)
					{
						ai_sys = (ai_sys)element.GetComponent("ai_sys");
						if(!ai_sys.enabled)
						{
							player = element;
							break;
						}
					}
				}
			}
			else
			{
				player = all_player[Random.Range(0, all_player.Length)];
				foreach(GameObject element in all_player)
				{
					ai_sys = (ai_sys)element.GetComponent("ai_sys");
					if(!ai_sys.enabled)
					{
						player = element;
						break;
					}
				}
			}
			
			plane_sys = (plane_sys)player.GetComponent("plane_sys");
			// Buttons appear only for weapons this plane's plane_sys references.
			if(plane_sys.sniper_sys) sniper_button.SetActive(true);
			else sniper_button.SetActive(false);
			
			if(plane_sys.shootgun_sys) shootgun_button.SetActive(true);
			else shootgun_button.SetActive(false);
			
			if(plane_sys.missile_con) viewback_button.SetActive(true);
			else viewback_button.SetActive(false);
			
			SphereCollider col = player.GetComponent<Collider>() as SphereCollider;
			// The camera offset grows with the collider radius. A radius of 2 gives cam_dis
			// 2*2*1.5+0.8 = 6.8 and cam_height 2*0.8+0.2 = 1.8.
			cam_dis = col.radius*col.radius*1.5f+0.8f;
			cam_height = col.radius*0.8f+0.2f;
			// Fetched again because the loops above may have left ai_sys pointing at another
			// plane's component; Update reads this field every frame.
			ai_sys = (ai_sys)player.GetComponent("ai_sys");
		}
	}
	
	public void Update()
	{
		if(player)
		{
			// Input is read only while the followed plane has not crashed and is
			// player-controlled, meaning its ai_sys is disabled.
			if(!plane_sys.crash && !ai_sys.enabled)
			{
				for(int i=0; i<Input.touchCount; i++)
				{
					// Left-half touches act as a floating joystick, and right-half touches handle
					// buttons and boost.
					if(Input.touches[i].position.x < Screen.width/2)
					{
						if(Input.touches[i].phase == TouchPhase.Began)
						{
							move_org = Input.touches[i].position;
						}

						// The origin creeps toward the finger at half of deltaTime per frame, so a
						// finger held still slowly recentres the stick and the offset fades.
						move_org = Vector2.Lerp(move_org, Input.touches[i].position, Time.deltaTime*0.5f);
						move_dir = Input.touches[i].position - move_org;
						
						// Each axis is clamped separately. With touch_range 135, a finger 200 px
						// right of the origin gives x = 135, which later becomes full deflection
						// 1.
						if(move_dir.x > touch_range) move_dir.x = touch_range;
						else if(move_dir.x < -touch_range) move_dir.x = -touch_range;
						if(move_dir.y > touch_range) move_dir.y = touch_range;
						else if(move_dir.y < -touch_range) move_dir.y = -touch_range;
						
						if(Input.touches[i].phase == TouchPhase.Ended)
						{
							move_org = Vector2.zero;
							move_dir = Vector2.zero;
						}
					}
					else
					{
						if(Input.touches[i].phase == TouchPhase.Began)
						{
							// All tints are reset to the idle grey before hit testing, so only the
							// newly pressed button shows the darker 0.3 tint.
							fire_button.GetComponent<GUITexture>().color = new Color(0.50f,0.50f,0.50f,0.5f);
							sniper_button.GetComponent<GUITexture>().color = new Color(0.50f,0.50f,0.50f,0.5f);
							shootgun_button.GetComponent<GUITexture>().color = new Color(0.50f,0.50f,0.50f,0.5f);
							sniper_fire_button.GetComponent<GUITexture>().color = new Color(0.50f,0.50f,0.50f,0.5f);
							sniper_cancel_button.GetComponent<GUITexture>().color = new Color(0.50f,0.50f,0.50f,0.5f);
							viewback_button.GetComponent<GUITexture>().color = new Color(0.50f,0.50f,0.50f,0.5f);
							
							if(fire_button.GetComponent<GUITexture>().HitTest(Input.touches[i].position))
							{
								// Outside sniper mode, fire stays true until the touch ends. In
								// sniper mode, one sniper shot fires and the normal button set is
								// restored.
								if(!sniper_mode) 
								{
									fire = true;
									fire_button.GetComponent<GUITexture>().color = new Color(0.30f,0.30f,0.30f,0.5f);
								}
								else
								{
									plane_sys.sniper_fire();
									sniper_mode = false;
									sniper_cancel_button.SetActive(false);
									sniper_fire_button.SetActive(false);
									
									if(plane_sys.sniper_sys) sniper_button.SetActive(true);
									if(plane_sys.shootgun_sys) shootgun_button.SetActive(true);
									
									fire_button.SetActive(true);
									
									if(plane_sys.missile_con) viewback_button.SetActive(true);
									
									sniper_fire_button.GetComponent<GUITexture>().color = new Color(0.30f,0.30f,0.30f,0.5f);
								}
							}
							else if(sniper_button.GetComponent<GUITexture>().HitTest(Input.touches[i].position))
							{
								if(sniper_mode)
								{
									sniper_mode = false;
									sniper_cancel_button.SetActive(false);
									sniper_fire_button.SetActive(false);
									
									if(plane_sys.sniper_sys) sniper_button.SetActive(true);
									if(plane_sys.shootgun_sys) shootgun_button.SetActive(true);
									
									fire_button.SetActive(true);
									
									if(plane_sys.missile_con) viewback_button.SetActive(true);
									
									sniper_cancel_button.GetComponent<GUITexture>().color = new Color(0.30f,0.30f,0.30f,0.5f);
								}
								else
								{
									// Entering sniper mode needs the sniper reloaded and
									// plane_body's local x angle at 80 degrees or more; otherwise
									// only the button tint changes.
									if(plane_sys.sniper_sys.sniper_reload <= 0)
									{
										if(plane_sys.plane_body.transform.localEulerAngles.x >= 80)
										{
											sniper_mode = true;
											sniper_button.SetActive(false);
											shootgun_button.SetActive(false);
											
											fire_button.SetActive(false);
											
											viewback_button.SetActive(false);
											
											sniper_cancel_button.SetActive(true);
											sniper_fire_button.SetActive(true);
										}
									}
									
									sniper_button.GetComponent<GUITexture>().color = new Color(0.30f,0.30f,0.30f,0.5f);
								}
								
								if(addspeed) addspeed = false;
							}
							else if(shootgun_button.GetComponent<GUITexture>().HitTest(Input.touches[i].position))
							{
								if(!sniper_mode) plane_sys.shootgun_fire();
								shootgun_button.GetComponent<GUITexture>().color = new Color(0.30f,0.30f,0.30f,0.5f);
							}
							else if(viewback_button.GetComponent<GUITexture>().HitTest(Input.touches[i].position))
							{
								if(!sniper_mode) plane_sys.missile_fire(true);
								viewback_button.GetComponent<GUITexture>().color = new Color(0.30f,0.30f,0.30f,0.5f);
							}
							else
							{
								// A tap on empty space within 0.3 s of the previous one calls
								// do_yanjingshe(1) and leaves sniper mode, while a slower tap
								// calls do_yanjingshe(0). Either way, the tap also starts a boost
								// when sniper mode is off.
								if(Time.time - first_touch_time < 0.3f)
								{
									plane_sys.do_yanjingshe(1);
									if(sniper_mode)
									{
										sniper_mode = false;
										sniper_cancel_button.SetActive(false);
										sniper_fire_button.SetActive(false);
										
										if(plane_sys.sniper_sys) sniper_button.SetActive(true);
										if(plane_sys.shootgun_sys) shootgun_button.SetActive(true);
										
										fire_button.SetActive(true);
										
										if(plane_sys.missile_con) viewback_button.SetActive(true);
									}
								}
								else plane_sys.do_yanjingshe(0);
								
								first_touch_time = Time.time;
								
								if(!sniper_mode)
								{
									addspeed = true;
									plane_sys.do_addspeed(0.2f);
								}
							}
						}
						
						// Any right-side touch not over a button keeps boosting each frame it is
						// held, except in sniper mode or back view.
						if(sniper_mode || viewback) {}
						else if(!(fire_button.GetComponent<GUITexture>().HitTest(Input.touches[i].position) ||
						sniper_button.GetComponent<GUITexture>().HitTest(Input.touches[i].position) ||
						shootgun_button.GetComponent<GUITexture>().HitTest(Input.touches[i].position) ||
						viewback_button.GetComponent<GUITexture>().HitTest(Input.touches[i].position)))
						{
							addspeed = true;
							plane_sys.do_addspeed(0.2f);
						}
						
						// Releasing any right-half touch clears fire, boost and viewback, even
						// while another right-half finger is still down.
						if(Input.touches[i].phase == TouchPhase.Ended)
						{
							fire = false;
							addspeed = false;
							viewback = false;
							plane_sys.addspeed = false;
							
							fire_button.GetComponent<GUITexture>().color = new Color(0.50f,0.50f,0.50f,0.5f);
							sniper_button.GetComponent<GUITexture>().color = new Color(0.50f,0.50f,0.50f,0.5f);
							shootgun_button.GetComponent<GUITexture>().color = new Color(0.50f,0.50f,0.50f,0.5f);
							sniper_fire_button.GetComponent<GUITexture>().color = new Color(0.50f,0.50f,0.50f,0.5f);
							sniper_cancel_button.GetComponent<GUITexture>().color = new Color(0.50f,0.50f,0.50f,0.5f);
							viewback_button.GetComponent<GUITexture>().color = new Color(0.50f,0.50f,0.50f,0.5f);
						}
					}
				}
				
				// With no touches and no key held, all held inputs and the stick are cleared.
				if(Input.touchCount == 0 && !Input.anyKey)
				{
					fire = false;
					addspeed = false;
					move_org = Vector2.zero;
					move_dir = Vector2.zero;
				}
				
				// Keys mirror the touch buttons, but toggling sniper mode here does not swap
				// button visibility.
				if(Input.GetKeyDown(KeyCode.JoystickButton0) || Input.GetKeyDown("k"))
				{
					if(sniper_mode) sniper_mode = false;
					else
					{
						if(plane_sys.sniper_sys)
						{
							if(plane_sys.sniper_sys.sniper_reload <= 0)
							{
								if(plane_sys.plane_body.transform.localEulerAngles.x >= 80)
								{
									sniper_mode = true;
								}
							}
						}
					}
					
					if(addspeed) addspeed = false;
				}
				// In sniper mode, l, i and j (or joystick buttons 3, 2 and 1) each fire the sniper
				// and leave the mode.
				if(Input.GetKeyDown(KeyCode.JoystickButton3) || Input.GetKeyDown("l"))
				{
					if(!sniper_mode) plane_sys.shootgun_fire();
					else
					{
						plane_sys.sniper_fire();
						sniper_mode = false;
					}
				}
				if(Input.GetKeyDown(KeyCode.JoystickButton2) || Input.GetKeyDown("i"))
				{
					if(!sniper_mode) plane_sys.missile_fire(true);
					else
					{
						plane_sys.sniper_fire();
						sniper_mode = false;
					}
				}
				if(Input.GetKeyDown(KeyCode.JoystickButton1) || Input.GetKeyDown("j"))
				{
					if(!sniper_mode) fire = true;
					else
					{
						plane_sys.sniper_fire();
						sniper_mode = false;
					}
				}
				// Releasing j or joystick button 1 stops machine-gun fire, matching the touch
				// release.
				if(Input.GetKeyUp(KeyCode.JoystickButton1) || Input.GetKeyUp("j")) fire = false;
				
				// Space or joystick button 7 repeats the empty-area tap logic and shares
				// first_touch_time with touches.
				if(Input.GetKeyDown(KeyCode.JoystickButton7) || Input.GetKeyDown("space"))
				{
					if(Time.time - first_touch_time < 0.3f)
					{
						plane_sys.do_yanjingshe(1);
						if(sniper_mode)
						{
							sniper_mode = false;
							sniper_cancel_button.SetActive(false);
							sniper_fire_button.SetActive(false);
							
							if(plane_sys.sniper_sys) sniper_button.SetActive(true);
							if(plane_sys.shootgun_sys) shootgun_button.SetActive(true);
							
							fire_button.SetActive(true);
							if(plane_sys.missile_con) viewback_button.SetActive(true);
						}
					}
					else plane_sys.do_yanjingshe(0);
					
					first_touch_time = Time.time;
					
					if(!sniper_mode)
					{
						addspeed = true;
						plane_sys.do_addspeed(0.2f);
					}
				}
				
				// Holding the key calls do_addspeed(0.2f) every frame, like a held empty-area
				// touch.
				if(Input.GetKey(KeyCode.JoystickButton7) || Input.GetKey("space"))
				{
					if(!sniper_mode)
					{
						addspeed = true;
						plane_sys.do_addspeed(0.2f);
					}
				}
				
				if(Input.GetKeyUp(KeyCode.JoystickButton7) || Input.GetKeyUp("space"))
				{
					addspeed = false;
					plane_sys.addspeed = false;
				}
				
				if(!sniper_mode)
				{
					// machinegun_firetime is refreshed to 0.2 on every frame that fire is true.
					if(fire) plane_sys.machinegun_firetime = 0.2f;
					
					// Boost widens the view toward 90 degrees and turns wind on, but only while
					// yanjingshe_time is not positive and plane_out_enegy is false.
					if(addspeed && plane_sys.yanjingshe_time <= 0 && !plane_sys.plane_out_enegy)	//fov, wind effect
					{
						GetComponent<Camera>().fieldOfView = Mathf.Lerp(GetComponent<Camera>().fieldOfView, 90, Time.deltaTime*2);
						if(!wind.GetComponent<ParticleEmitter>().emit) wind.GetComponent<ParticleEmitter>().emit = true;
					}
					else
					{
						// The return to 60 is slow until the view is within half a degree, then 15
						// times faster, so the lerp does not crawl toward 60 indefinitely.
						if(GetComponent<Camera>().fieldOfView > 60.5f)
							GetComponent<Camera>().fieldOfView = Mathf.Lerp(GetComponent<Camera>().fieldOfView, 60, Time.deltaTime);
						else GetComponent<Camera>().fieldOfView = Mathf.Lerp(GetComponent<Camera>().fieldOfView, 60, Time.deltaTime*15);
						
						if(wind.GetComponent<ParticleEmitter>().emit) wind.GetComponent<ParticleEmitter>().emit = false;
					}
					
					// Touch steering takes priority over the input axes. Dividing move_dir by
					// touch_range puts each axis between -1 and 1; for example, 135/135 = 1.
					if(Input.touchCount > 0) plane_sys.move_dir = move_dir/touch_range;
					else plane_sys.move_dir = new Vector2(Input.GetAxis("Horizontal"),Input.GetAxis("Vertical"));
				}
				else
				{
					if(wind.GetComponent<ParticleEmitter>().emit) wind.GetComponent<ParticleEmitter>().emit = false;
					// Sniper mode narrows the view toward 30 degrees and cuts steering to a fifth
					// for finer aim.
					GetComponent<Camera>().fieldOfView = Mathf.Lerp(GetComponent<Camera>().fieldOfView, 30, Time.deltaTime*5);
					
					if(Input.touchCount > 0) plane_sys.move_dir = move_dir*0.2f/touch_range;
					else plane_sys.move_dir = new Vector2(Input.GetAxis("Horizontal"),Input.GetAxis("Vertical"))*0.2f;
				}
				
				// While been_hit is positive, the camera gets random offsets of up to 27.1 units
				// per second along its own up and right axes.
				if(plane_sys.been_hit > 0)
				{
					transform.Translate(transform.up * Random.Range(-27.1f, 27.1f) * Time.deltaTime, Space.World );
					transform.Translate(transform.right * Random.Range(-27.1f, 27.1f) * Time.deltaTime, Space.World );
				}
			}
			else if(ai_sys.enabled)
			{
				// When the target is AI-controlled, no input is read and the view eases toward 70
				// degrees.
				GetComponent<Camera>().fieldOfView = Mathf.Lerp(GetComponent<Camera>().fieldOfView, 70, Time.deltaTime);
			}
			
			// Checked outside the input branch, so a crash cancels boost and sniper mode whether
			// or not input was being read, and eases the view toward 70.
			if(plane_sys.crash)
			{
				addspeed = false;
				sniper_mode = false;
				if(wind.GetComponent<ParticleEmitter>().emit) wind.GetComponent<ParticleEmitter>().emit = false;
				GetComponent<Camera>().fieldOfView = Mathf.Lerp(GetComponent<Camera>().fieldOfView, 70, Time.deltaTime);
			}
		}
	}

	/// <summary>
	/// Runs after every Update, so cam_pos is built from the plane's position for this frame and
	/// assigned directly.
	/// </summary>
	public void LateUpdate()			//camera movement
	{
		if(player)
		{
			// Holding O, or viewback being true, looks backward: the camera goes ahead of the
			// plane and faces 300 units behind it. With cam_dis 6.8, the camera sits 6.8*1.1+3 =
			// 10.48 units ahead. In sniper mode the normal chase view is kept instead.
			if(Input.GetKey(KeyCode.O) || viewback)
			{
				if(!sniper_mode)
				{
					cam_pos	=	player.transform.position
						+	player.transform.forward * cam_dis * 1.1f
						+	player.transform.forward * 3
						+	player.transform.up * cam_height;
				
					transform.LookAt(player.transform.position - player.transform.forward*300);
				}
				else
				{
					cam_pos	=	player.transform.position
						-	player.transform.forward * cam_dis
						+	player.transform.up * cam_height;
				
					transform.LookAt(player.transform.position + player.transform.forward*300);
				}
			}
			else
			{
				// The default chase view puts the camera cam_dis behind and cam_height above the
				// plane, aimed 300 units ahead along its forward axis.
				cam_pos	=	player.transform.position
						-	player.transform.forward * cam_dis
						+	player.transform.up * cam_height;
				
				transform.LookAt(player.transform.position + player.transform.forward*300);
			}
			
			// While yanjingshe_time is positive, follow_speed and look_dis ease toward 1 and 15;
			// otherwise they ease back toward 6 and 50.
			if(plane_sys.yanjingshe_time <= 0)
			{
				follow_speed = Mathf.Lerp(follow_speed, 6, Time.deltaTime*3);
				look_dis = Mathf.Lerp(look_dis, 50, Time.deltaTime*0.3f);
			}
			else
			{
				follow_speed = Mathf.Lerp(follow_speed, 1, Time.deltaTime*3);
				look_dis = Mathf.Lerp(look_dis, 15, Time.deltaTime*7);
			}
			
			//move camera
			transform.position = cam_pos;
		}
	}
}
