/*
 * Configures a plane from delimited stat strings and respawns it. setup_player, exposed as an RPC,
 * and setup_ai both fetch the plane's sibling components and parent the plane under a named group
 * object. They then copy health, speed, turn, energy and weapon values into plane_info, plane_sys
 * and its weapon systems. reborn moves the plane to a spawn point, waits, then restores health and
 * clears the dead flags, reloads and energy.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class plane_manager : MonoBehaviour
{
	public plane_sys plane_sys;

	public plane_info plane_info;

	public ai_sys ai_sys;

	public string grounp_name;

	public string plane_data;

	public Transform[] spawn_pos;

	
	public virtual void Start()
	{
		// The setup methods repeat these lookups themselves, so they do not depend on Start having
		// run.
		plane_sys = (plane_sys)gameObject.GetComponent("plane_sys");
		plane_info = (plane_info)gameObject.GetComponent("plane_info");
		ai_sys = (ai_sys)gameObject.GetComponent("ai_sys");
	}
	
	[RPC]
	public virtual IEnumerator setup_player(string grounp_name_in, string plane_data_in)
	{
		plane_sys = (plane_sys)gameObject.GetComponent("plane_sys");
		plane_info = (plane_info)gameObject.GetComponent("plane_info");
		ai_sys = (ai_sys)gameObject.GetComponent("ai_sys");
		grounp_name = grounp_name_in;
		transform.parent = GameObject.Find(grounp_name).transform;
		plane_data = plane_data_in;
		// At least nine '/'-separated fields are required: field 0 is the name, field 5 the plane
		// index, and field 8 a '?'-separated list of per-plane stat strings. For example, plane_id
		// 2 selects the third '?' entry, which is then split on commas.
		string[] player_data = plane_data_in.Split('/');
		if (player_data.Length <= 8)
		{
			yield break;
		}
		print(player_data[0]);
		int plane_id = int.Parse(player_data[5]);
		print(plane_id);
		string[] all_plane_stats = player_data[8].Split('?');
		// An out-of-range plane id ends the coroutine with nothing assigned.
		if (plane_id < 0 || plane_id >= all_plane_stats.Length)
		{
			yield break;
		}
		string[] plane_stats = all_plane_stats[plane_id].Split(',');
		// Fields 0 and 4 to 9 are always read. Fields 10 and 11 are read only with a shotgun
		// system, and 12 and 13 only with a sniper system.
		if (plane_stats.Length <= 9)
		{
			yield break;
		}
		print(all_plane_stats[plane_id]);
		plane_info.player_name = player_data[0];
		plane_sys.machinegun_sys.playername = player_data[0];
		plane_info.max_hp = (int)float.Parse(plane_stats[0]);
		// An enabled AI gets 30% of the listed health, truncated by the int cast: a stat of 205
		// gives max_hp 61.
		if (!ai_sys || !ai_sys.enabled)
		{
			plane_info.max_hp = (int)float.Parse(plane_stats[0]);
		}
		else
		{
			plane_info.max_hp = (int)(float.Parse(plane_stats[0]) * 0.3f);
		}
		plane_info.plane_hp = plane_info.max_hp;
		plane_sys.plane_speed = float.Parse(plane_stats[4]);
		plane_sys.plane_rot = float.Parse(plane_stats[5]);
		plane_sys.plane_enegy_max = float.Parse(plane_stats[6]);
		plane_sys.plane_enegy_speed = float.Parse(plane_stats[7]);
		plane_sys.machinegun_sys.machinegun_damage = (int)float.Parse(plane_stats[8]);
		plane_sys.machinegun_sys.machinegun_coolspeed = float.Parse(plane_stats[9]);
		if (plane_sys.shootgun_sys)
		{
			plane_sys.shootgun_sys.playername = player_data[0];
			plane_sys.shootgun_sys.shootgun_damage = (int)float.Parse(plane_stats[10]);
			plane_sys.shootgun_sys.shootgun_reload_max = float.Parse(plane_stats[11]);
		}
		if (plane_sys.sniper_sys)
		{
			plane_sys.sniper_sys.playername = player_data[0];
			plane_sys.sniper_sys.sniper_damage = (int)float.Parse(plane_stats[12]);
			plane_sys.sniper_sys.sniper_reload_max = float.Parse(plane_stats[13]);
		}
		yield return new WaitForSeconds(0.5f);
		if (ai_sys && ai_sys.enabled)
		{
			ai_sys.action = 0;
		}
	}
	
	public virtual IEnumerator setup_ai(string grounp_name_in, string plane_data_in)
	{
		ai_sys = (ai_sys)gameObject.GetComponent("ai_sys");
		// ai_sys is enabled first, so the action reset after the wait applies unless something
		// disables it in the meantime.
		ai_sys.enabled = true;
		plane_sys = (plane_sys)gameObject.GetComponent("plane_sys");
		plane_info = (plane_info)gameObject.GetComponent("plane_info");
		grounp_name = grounp_name_in;
		transform.parent = GameObject.Find(grounp_name).transform;
		plane_data = plane_data_in;
		// Here plane_data is a single comma-separated stat string with no name or plane-index
		// fields.
		string[] plane_stats = plane_data.Split(',');
		plane_info.player_name = "COM";
		plane_sys.machinegun_sys.playername = "COM";
		plane_info.max_hp = (int)float.Parse(plane_stats[0]);
		// This overwrites the line above, so the AI always gets 35% health: a stat of 200 gives
		// 70.
		plane_info.max_hp = (int)(float.Parse(plane_stats[0]) * 0.35f);
		plane_info.plane_hp = plane_info.max_hp;
		plane_sys.plane_speed = float.Parse(plane_stats[4]);
		plane_sys.plane_rot = float.Parse(plane_stats[5]);
		plane_sys.plane_enegy_max = float.Parse(plane_stats[6]);
		plane_sys.plane_enegy_speed = float.Parse(plane_stats[7]);
		plane_sys.machinegun_sys.machinegun_damage = (int)float.Parse(plane_stats[8]);
		plane_sys.machinegun_sys.machinegun_coolspeed = float.Parse(plane_stats[9]);
		if (plane_sys.shootgun_sys)
		{
			plane_sys.shootgun_sys.playername = "COM";
			plane_sys.shootgun_sys.shootgun_damage = (int)float.Parse(plane_stats[10]);
			plane_sys.shootgun_sys.shootgun_reload_max = float.Parse(plane_stats[11]);
		}
		if (plane_sys.sniper_sys)
		{
			plane_sys.sniper_sys.playername = "COM";
			plane_sys.sniper_sys.sniper_damage = (int)float.Parse(plane_stats[12]);
			plane_sys.sniper_sys.sniper_reload_max = float.Parse(plane_stats[13]);
		}
		yield return new WaitForSeconds(0.5f);
		if (ai_sys && ai_sys.enabled)
		{
			ai_sys.action = 0;
		}
	}
	
	public virtual IEnumerator reborn(float time_in, int pos_id)
	{
		// pos_id must be a valid index into spawn_pos. The plane moves at once but stays flagged
		// dead until time_in seconds pass.
		Transform rand_pos = spawn_pos[pos_id];
		transform.position = rand_pos.position;
		transform.rotation = rand_pos.rotation;
		yield return new WaitForSeconds(time_in);
		plane_info.dead = false;
		plane_info.client_dead = false;
		plane_info.plane_hp = plane_info.max_hp;
		// The coroutine is owned by this component, so it stops if this object is destroyed or
		// deactivated.
		StartCoroutine(plane_info.cam_sys.findplayer(1f));
		plane_sys.machinegun_sys.machinegun_overheat_count = 0;
		if (plane_sys.sniper_sys)
		{
			plane_sys.sniper_sys.sniper_reload = 0f;
		}
		if (plane_sys.shootgun_sys)
		{
			plane_sys.shootgun_sys.shootgun_reload = 0f;
		}
		plane_sys.plane_enegy = 0f;
		if (ai_sys && ai_sys.enabled)
		{
			ai_sys.action = 0;
		}
		print("reborn!");
	}
}
