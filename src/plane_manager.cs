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

	
	public plane_manager()
	{
	}
	
	public virtual void Start()
	{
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
		string[] array = plane_data_in.Split('/');
		if (array.Length <= 8)
		{
			yield break;
		}
		print(array[0]);
		int num = int.Parse(array[5]);
		print(num);
		string[] array2 = array[8].Split('?');
		if (num < 0 || num >= array2.Length)
		{
			yield break;
		}
		string[] array3 = array2[num].Split(',');
		if (array3.Length <= 9)
		{
			yield break;
		}
		print(array2[num]);
		plane_info.player_name = array[0];
		plane_sys.machinegun_sys.playername = array[0];
		plane_info.max_hp = (int)float.Parse(array3[0]);
		if (!ai_sys || !ai_sys.enabled)
		{
			plane_info.max_hp = (int)float.Parse(array3[0]);
		}
		else
		{
			plane_info.max_hp = (int)(float.Parse(array3[0]) * 0.3f);
		}
		plane_info.plane_hp = plane_info.max_hp;
		plane_sys.plane_speed = float.Parse(array3[4]);
		plane_sys.plane_rot = float.Parse(array3[5]);
		plane_sys.plane_enegy_max = float.Parse(array3[6]);
		plane_sys.plane_enegy_speed = float.Parse(array3[7]);
		plane_sys.machinegun_sys.machinegun_damage = (int)float.Parse(array3[8]);
		plane_sys.machinegun_sys.machinegun_coolspeed = float.Parse(array3[9]);
		if ((bool)plane_sys.shootgun_sys)
		{
			plane_sys.shootgun_sys.playername = array[0];
			plane_sys.shootgun_sys.shootgun_damage = (int)float.Parse(array3[10]);
			plane_sys.shootgun_sys.shootgun_reload_max = float.Parse(array3[11]);
		}
		if ((bool)plane_sys.sniper_sys)
		{
			plane_sys.sniper_sys.playername = array[0];
			plane_sys.sniper_sys.sniper_damage = (int)float.Parse(array3[12]);
			plane_sys.sniper_sys.sniper_reload_max = float.Parse(array3[13]);
		}
		yield return new WaitForSeconds(0.5f);
		if ((bool)ai_sys && ai_sys.enabled)
		{
			ai_sys.action = 0;
		}
	}
	
	public virtual IEnumerator setup_ai(string grounp_name_in, string plane_data_in)
	{
		ai_sys = (ai_sys)gameObject.GetComponent("ai_sys");
		ai_sys.enabled = true;
		plane_sys = (plane_sys)gameObject.GetComponent("plane_sys");
		plane_info = (plane_info)gameObject.GetComponent("plane_info");
		grounp_name = grounp_name_in;
		transform.parent = GameObject.Find(grounp_name).transform;
		plane_data = plane_data_in;
		string[] array = plane_data.Split(',');
		plane_info.player_name = "COM";
		plane_sys.machinegun_sys.playername = "COM";
		plane_info.max_hp = (int)float.Parse(array[0]);
		plane_info.max_hp = (int)(float.Parse(array[0]) * 0.35f);
		plane_info.plane_hp = plane_info.max_hp;
		plane_sys.plane_speed = float.Parse(array[4]);
		plane_sys.plane_rot = float.Parse(array[5]);
		plane_sys.plane_enegy_max = float.Parse(array[6]);
		plane_sys.plane_enegy_speed = float.Parse(array[7]);
		plane_sys.machinegun_sys.machinegun_damage = (int)float.Parse(array[8]);
		plane_sys.machinegun_sys.machinegun_coolspeed = float.Parse(array[9]);
		if ((bool)plane_sys.shootgun_sys)
		{
			plane_sys.shootgun_sys.playername = "COM";
			plane_sys.shootgun_sys.shootgun_damage = (int)float.Parse(array[10]);
			plane_sys.shootgun_sys.shootgun_reload_max = float.Parse(array[11]);
		}
		if ((bool)plane_sys.sniper_sys)
		{
			plane_sys.sniper_sys.playername = "COM";
			plane_sys.sniper_sys.sniper_damage = (int)float.Parse(array[12]);
			plane_sys.sniper_sys.sniper_reload_max = float.Parse(array[13]);
		}
		yield return new WaitForSeconds(0.5f);
		if ((bool)ai_sys && ai_sys.enabled)
		{
			ai_sys.action = 0;
		}
	}
	
	public virtual IEnumerator reborn(float time_in, int pos_id)
	{
		Transform rand_pos = spawn_pos[pos_id];
		transform.position = rand_pos.position;
		transform.rotation = rand_pos.rotation;
		yield return new WaitForSeconds(time_in);
		plane_info.dead = false;
		plane_info.client_dead = false;
		plane_info.plane_hp = plane_info.max_hp;
		StartCoroutine(plane_info.cam_sys.findplayer(1f));
		plane_sys.machinegun_sys.machinegun_overheat_count = 0;
		if ((bool)plane_sys.sniper_sys)
		{
			plane_sys.sniper_sys.sniper_reload = 0f;
		}
		if ((bool)plane_sys.shootgun_sys)
		{
			plane_sys.shootgun_sys.shootgun_reload = 0f;
		}
		plane_sys.plane_enegy = 0f;
		if ((bool)ai_sys && ai_sys.enabled)
		{
			ai_sys.action = 0;
		}
		print("reborn!");
	}
	
	public virtual void Main()
	{
	}
}
