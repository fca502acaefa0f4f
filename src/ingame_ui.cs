/*
 * Runs the in-battle HUD and the end of a mission. Start sizes the enemy count from the static
 * choices held in loading, spawns the player through born_enemy, hands it to cam_sys and starts
 * the first wave. Update redraws the kill counter and weapon bars every frame, starts the last
 * wave once enough kills are in, and calls battle_end on victory or player death. battle_end runs
 * show_score only once; show_score pays the reward, plays the result animation and returns to the
 * main menu through the loading scene.
 */
using System;
using System.Collections;
using System.Globalization;
using Prime31;
using UnityEngine;

[Serializable]
public class ingame_ui : MonoBehaviour
{
	public GameObject music;
	/// <summary>
	/// When true, Start skips the ad check, player spawning and waves, and Update skips wave and
	/// win/loss handling but still draws the bars.
	/// </summary>
	public bool help;
	public AudioClip ui_sound;
	public AudioClip win_sound;
	public AudioClip lose_sound;
	public UILabel mission_com_uilabel;
	public GameObject killed;
	public UILabel killed_uilabel;
	public GameObject reward;
	public GameObject coin;
	public UILabel reward_uilabel;
	public GameObject finalbar;
	public GameObject statebar;
	/// <summary>
	/// Set when the result screen begins, so battle_end and the Update checks act only once per
	/// battle.
	/// </summary>
	public bool battleend;
	/// <summary>
	/// Becomes true when the kill count reaches first_wave, so the last wave is started a single
	/// time.
	/// </summary>
	public bool lastwave;
	public al born_enemy;
	public int total_enemy;
	public int first_wave;
	/// <summary>
	/// Static, so one count is shared across instances and survives a scene load until Start sets
	/// it back to zero.
	/// </summary>
	[NonSerialized]
	public static int enemy_killed;
	[NonSerialized]
	public static bool player_dead;
	public GameObject machinegun_bar;
	public GameObject machinegun_no;
	public GameObject shootgun_bar;
	public GameObject shootgun_no;
	public GameObject sniper_bar;
	public GameObject sniper_no;
	public GameObject missile_bar;
	public GameObject missile_no;
	public GameObject energy_bar;
	public GameObject energy_no;
	public UILabel mission_uilabel;
	public cam_sys cam_sys;
	public GameObject player;
	public Transform grounp0;

	public virtual void Start()
	{
		if (!loading.showad && !help) checkad();
        // Mission 0 gets 2 enemies; mission 3 gets (int)(3 + 1.58) = 4; mission 10 gets (int)(6 +
        // 1.12) = 7.
        if (loading.select_mission < 6)
		{
        	if (loading.select_mission == 0)
        		total_enemy = 2;
        	else
		  		total_enemy = (int)(3 + loading.select_mission / 1.9f);
		}
		else
			total_enemy = (int)(6 + loading.select_mission / 8.9f);
		if (loading.bosstype > 0)
		{
			// Boss missions add 2 plus 0.4 per stage before truncating: 4 enemies at stage 2
			// become (int)(4 + 2.8) = 6.
			total_enemy = (int)(total_enemy + (2 + loading.select_stage * 0.4f));
		}
        // About a third spawn first: 4 enemies give (int)1.4 = 1 and 2 enemies give 0, in which
        // case Update starts the last wave on its first frame.
        first_wave = (int)(total_enemy * 0.35f);
		if (!help)
		{
			player = born_enemy.born_player();
			player.transform.parent = grounp0;
			StartCoroutine(cam_sys.findplayer(0f));
			cam_sys.player = player;
			cam_sys.plane_sys = (plane_sys)player.GetComponent("plane_sys");
			cam_sys.ai_sys = (ai_sys)player.GetComponent("ai_sys");
			if (!loading.acefight)
			{
				StartCoroutine(born_enemy.born_first_wave(first_wave));
			}
			else
			{
				// Ace fights use a single enemy, so one kill wins; Update then marks lastwave
				// without spawning more.
				total_enemy = 1;
				StartCoroutine(born_enemy.born_first_wave(1));
			}
		}
		// The statics keep values from the previous battle, so they are cleared here before Update
		// reads them.
		lastwave = false;
		battleend = false;
        player_dead = false;
		enemy_killed = 0;
        ad_setup();
	}

	public virtual void battle_end(bool win)
	{
		// Win and loss can both be detected in one Update; this guard keeps the first result.
		if (!battleend)
		{
            music.SetActive(false);
            battleend = true;
			StartCoroutine(show_score(win));
		}
	}

	public virtual IEnumerator show_score(bool win)
	{
		cam_sys.guilayer.enabled = false;
		killed.SetActive(false);
		killed_uilabel.text = string.Empty;
		reward.SetActive(false);
		reward_uilabel.text = string.Empty;
		coin.SetActive(false);
		int earned = 0;
		if (win)
		{
			mission_com_uilabel.text = "MISSION COMPLETE!";
			AudioSource.PlayClipAtPoint(win_sound, Vector3.zero);
			// The first clear of the highest unlocked mission raises the stored "mission" and pays
			// a large reward; the normal case reads the already raised value, so going from 4 to 5
			// pays 600 + 5 * 50 = 850.
			if (loading.select_mission >= PlayerPrefs.GetInt("mission"))
			{
				PlayerPrefs.SetInt("mission", PlayerPrefs.GetInt("mission") + 1);
				if (loading.bosstype == 1)
				{
					earned = 3000 + loading.select_stage * 3000;
				}
				else if (loading.bosstype == 2)
				{
					earned = 5000 + loading.select_stage * 5000;
				}
				else
				{
					earned = 600 + PlayerPrefs.GetInt("mission") * 50;
				}
			}
			else
			{
				// Replaying a cleared mission pays only 50 plus 100 per stage.
				earned = 50 + loading.select_stage * 100;
			}
		}
		else
		{
			mission_com_uilabel.text = "MISSION FAILED!";
			AudioSource.PlayClipAtPoint(lose_sound, Vector3.zero);
			// A loss pays 9 per kill, so 3 kills earn 27.
			earned = enemy_killed * 9;
		}
		// Money is saved before the animation, so the reward is kept even if the scene is left
		// early.
		PlayerPrefs.SetInt("money", PlayerPrefs.GetInt("money") + earned);
		Adunion4Unity.score = earned;
		Debug.Log("+++ ShowScore");
		Adunion4Unity.Instance.ShowEndIcon();
		statebar.SetActive(false);
		// The reveal takes 2 s, then 0.3 s per element, 2.5 s on the full result and 2 s more,
		// about 8 s before the menu loads.
		yield return new WaitForSeconds(2f);
		finalbar.SetActive(true);
		AudioSource.PlayClipAtPoint(ui_sound, Vector3.zero);
		yield return new WaitForSeconds(0.3f);
		killed.SetActive(true);
		AudioSource.PlayClipAtPoint(ui_sound, Vector3.zero);
		yield return new WaitForSeconds(0.3f);
		killed_uilabel.text = enemy_killed.ToString();
		AudioSource.PlayClipAtPoint(ui_sound, Vector3.zero);
		yield return new WaitForSeconds(0.3f);
		reward.SetActive(true);
		AudioSource.PlayClipAtPoint(ui_sound, Vector3.zero);
		yield return new WaitForSeconds(0.3f);
		coin.SetActive(true);
		AudioSource.PlayClipAtPoint(ui_sound, Vector3.zero);
		yield return new WaitForSeconds(0.3f);
		reward_uilabel.text = earned.ToString();
		AudioSource.PlayClipAtPoint(ui_sound, Vector3.zero);
		yield return new WaitForSeconds(2.5f);
		finalbar.SetActive(false);
		yield return new WaitForSeconds(2f);
		show_ad_inter();
		loading.levelname = "mainbar";
		Application.LoadLevel("loading");
	}

	public virtual void Update()
	{
		// Checked every frame; when a revive video is pending it is shown and VideoCallback_End is
		// registered for its finish.
		if (AdVedioCallBack.Instance.CheckVideo(AdVedioCallBack.Video.REVIVE))
		{
            Adunion4Unity.Instance.ShowVideoAd("21");
            AdVedioCallBack.Instance.SetCallback(new System.Action(this.VideoCallback_End));
		}
		mission_uilabel.text = enemy_killed.ToString() + " / " + total_enemy.ToString();
		if (cam_sys.plane_sys)
		{
			if (!help)
			{
				// Equality is used, so the last wave starts only on the frame the count equals
				// first_wave.
				if (enemy_killed == first_wave && !lastwave)
				{
					if (!loading.acefight)
					{
						StartCoroutine(born_enemy.born_last_wave(total_enemy - first_wave));
						lastwave = true;
					}
					else
					{
						lastwave = true;
					}
				}
				if (enemy_killed >= total_enemy && !battleend)
				{
					battle_end(true);
				}
				if (player_dead && !battleend)
				{
					battle_end(false);
				}
			}
			// Each bar's x scale is the remaining fraction: overheat max 10 with count 4 gives (10
			// - 4) / 10 = 0.6.
			float machinegun_scale = (cam_sys.plane_sys.machinegun_sys.machinegun_overheat_max - cam_sys.plane_sys.machinegun_sys.machinegun_overheat_count) / cam_sys.plane_sys.machinegun_sys.machinegun_overheat_max;
			Vector3 machinegun_local = machinegun_bar.transform.localScale;
			machinegun_local.x = machinegun_scale;
			machinegun_bar.transform.localScale = machinegun_local;
			// Computed from max minus current energy, so the bar is full at 0 energy and empty at
			// max.
			float energy_scale = (cam_sys.plane_sys.plane_enegy_max - cam_sys.plane_sys.plane_enegy) / cam_sys.plane_sys.plane_enegy_max;
			Vector3 energy_local = energy_bar.transform.localScale;
			energy_local.x = energy_scale;
			energy_bar.transform.localScale = energy_local;
			if (cam_sys.plane_sys.machinegun_sys.machinegun_overheat)
			{
				if (!machinegun_no.activeSelf)
				{
					machinegun_no.SetActive(true);
				}
			}
			else if (machinegun_no.activeSelf)
			{
				machinegun_no.SetActive(false);
			}
			if (cam_sys.plane_sys.sniper_sys)
			{
				float sniper_scale = (cam_sys.plane_sys.sniper_sys.sniper_reload_max - cam_sys.plane_sys.sniper_sys.sniper_reload) / cam_sys.plane_sys.sniper_sys.sniper_reload_max;
				Vector3 sniper_local = sniper_bar.transform.localScale;
				sniper_local.x = sniper_scale;
				sniper_bar.transform.localScale = sniper_local;
				if (cam_sys.plane_sys.sniper_sys.sniper_reload > 0)
				{
					if (!sniper_no.activeSelf)
					{
						sniper_no.SetActive(true);
					}
				}
				else if (sniper_no.activeSelf)
				{
					sniper_no.SetActive(false);
				}
			}
			else
			{
				// Without this weapon the bar is collapsed to zero and its "no" marker stays on.
				if (sniper_bar.transform.localScale.x != 0f)
				{
					Vector3 sniper_local = sniper_bar.transform.localScale;
					sniper_local.x = 0f;
					sniper_bar.transform.localScale = sniper_local;
				}
				if (!sniper_no.activeSelf)
				{
					sniper_no.SetActive(true);
				}
			}
			if (cam_sys.plane_sys.shootgun_sys)
			{
				float shootgun_scale = (cam_sys.plane_sys.shootgun_sys.shootgun_reload_max - cam_sys.plane_sys.shootgun_sys.shootgun_reload) / cam_sys.plane_sys.shootgun_sys.shootgun_reload_max;
				Vector3 shootgun_local = shootgun_bar.transform.localScale;
				shootgun_local.x = shootgun_scale;
				shootgun_bar.transform.localScale = shootgun_local;
				if (cam_sys.plane_sys.shootgun_sys.shootgun_reload > 0)
				{
					if (!shootgun_no.activeSelf)
					{
						shootgun_no.SetActive(true);
					}
				}
				else if (shootgun_no.activeSelf)
				{
					shootgun_no.SetActive(false);
				}
			}
			else
			{
				if (shootgun_bar.transform.localScale.x != 0f)
				{
					Vector3 shootgun_local = shootgun_bar.transform.localScale;
					shootgun_local.x = 0f;
					shootgun_bar.transform.localScale = shootgun_local;
				}
				if (!shootgun_no.activeSelf)
				{
					shootgun_no.SetActive(true);
				}
			}
			if (cam_sys.plane_sys.missile_con)
			{
				float missile_scale = (cam_sys.plane_sys.missile_con.missile_reload_max - cam_sys.plane_sys.missile_con.missile_reload) / cam_sys.plane_sys.missile_con.missile_reload_max;
				Vector3 missile_local = missile_bar.transform.localScale;
				missile_local.x = missile_scale;
				missile_bar.transform.localScale = missile_local;
				if (cam_sys.plane_sys.missile_con.missile_reload > 0)
				{
					if (!missile_no.activeSelf)
					{
						missile_no.SetActive(true);
					}
				}
				else if (missile_no.activeSelf)
				{
					missile_no.SetActive(false);
				}
			}
			else
			{
				if (missile_bar.transform.localScale.x != 0f)
				{
					Vector3 missile_local = missile_bar.transform.localScale;
					missile_local.x = 0f;
					missile_bar.transform.localScale = missile_local;
				}
				if (!missile_no.activeSelf)
				{
					missile_no.SetActive(true);
				}
			}
			if (cam_sys.plane_sys.plane_out_enegy)
			{
				if (!energy_no.activeSelf)
				{
					energy_no.SetActive(true);
				}
			}
			else if (energy_no.activeSelf)
			{
				energy_no.SetActive(false);
			}
		}
	}

	public virtual void ui_quit()
	{
		Debug.Log("+++ ui_quit");
		loading.levelname = "mainbar";
		Application.LoadLevel("loading");
	}

	public virtual void checkad()
	{
		if (!loading.showad)
		{
			// Once the current time passes the fixed moment, ads are turned on and the choice is
			// saved in "ad".
			TimeSpan timeSpan = DateTime.Now - DateTime.Parse("10/27/2016 1:00:00 AM", CultureInfo.InvariantCulture);
			if (timeSpan.TotalSeconds > 1.0)
			{
				loading.showad = true;
				PlayerPrefs.SetInt("ad", 1);
			}
		}
		// The stored "ad" flag has the final say, so a later launch keeps the saved setting.
		if (PlayerPrefs.GetInt("ad") == 1)
		{
			loading.showad = true;
		}
		else
		{
			loading.showad = false;
		}
	}

	public virtual void ad_setup()
	{
		AdMobAndroid.requestInterstitial("YOUR_ADMOB_INTERSTITIAL_UNIT_ID");
	}

	public virtual void show_ad_inter()
	{
		// The interstitial shows only without a recorded purchase, with ads enabled and when one
		// has loaded after ad_setup's request.
		if (PlayerPrefs.GetInt("didiap") == 0 && PlayerPrefs.GetInt("ad") == 1 && AdMobAndroid.isInterstitialReady())
			AdMobAndroid.displayInterstitial();
	}

	public void VideoCallback_End()
	{
		Adunion4Unity.Instance.EndCallback();
	}
}
