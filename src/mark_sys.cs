/*
 * Places on-screen markers over other planes. Start builds two pools of fifteen marker objects
 * under this camera. Once Main starts them, find_enemy and find_player run every half second to
 * fill the enemy and player arrays and write plane names into each marker's text mesh. Update then
 * projects each tracked plane through this object's camera and moves its marker onto a plane two
 * units in front. When the plane is behind, too close or gone, the marker is parked at this
 * object's origin instead.
 */
using UnityEngine;

[System.Serializable]
public class mark_sys : MonoBehaviour
{
	public cam_sys cam_sys;

	public GameObject boss_mark;

	public GameObject target_point;

	public GameObject player_target_point;

	public GameObject[] enemy;

	public Vector3[] view_position;

	public GameObject[] target_point_all;

	public string[] enemy_name_all;

	public TextMesh[] enemy_name_textmesh;

	public GameObject[] player;

	public Vector3[] player_view_position;

	public GameObject[] player_target_point_all;

	public string[] player_name_all;

	public TextMesh[] player_name_textmesh;

	public plane_info plane_info;

	
	public virtual void Start()
	{
		// Every per-slot array has size 15, so at most fifteen planes of each kind get markers,
		// and the find methods index these arrays directly by slot.
		target_point_all = new GameObject[15];
		player_target_point_all = new GameObject[15];
		view_position = new Vector3[15];
		player_view_position = new Vector3[15];
		player_name_all = new string[15];
		enemy_name_all = new string[15];
		enemy_name_textmesh = new TextMesh[15];
		player_name_textmesh = new TextMesh[15];
		for (int i = 0; i < target_point_all.Length; i++)
		{
			// Markers are parented here, so a localPosition of zero means the marker is parked on
			// this object rather than over a plane.
			target_point_all[i] = (GameObject)Object.Instantiate(target_point, transform.position, target_point.transform.rotation);
			target_point_all[i].transform.parent = transform;
		}
		for (int j = 0; j < player_target_point_all.Length; j++)
		{
			player_target_point_all[j] = (GameObject)Object.Instantiate(player_target_point, transform.position, player_target_point.transform.rotation);
			player_target_point_all[j].transform.parent = transform;
		}
	}
	
	public virtual void find_enemy()
	{
		if (cam_sys.player)
		{
			// Every object tagged Player is collected. The one sharing a root with the camera's
			// own plane is nulled after its name is written, so Update skips it, but its marker
			// text is still set.
			enemy = GameObject.FindGameObjectsWithTag("Player");
			for (int i = 0; i < enemy.Length; i++)
			{
				plane_info = (plane_info)enemy[i].GetComponent("plane_info");
				enemy_name_all[i] = plane_info.player_name;
				enemy_name_textmesh[i] = (TextMesh)target_point_all[i].GetComponentInChildren(typeof(TextMesh));
				enemy_name_textmesh[i].text = enemy_name_all[i];
				if (enemy[i].transform.root == cam_sys.player.transform.root)
				{
					enemy[i] = null;
				}
			}
		}
	}
	
	public virtual void find_player()
	{
		if (!cam_sys.player)
		{
			return;
		}
		// The array is sized by the root's child count and indexed by child position, because num
		// advances for every child. Slots for untagged children stay null.
		player = new GameObject[cam_sys.player.transform.root.childCount];
		int num = 0;
		foreach (Transform item in cam_sys.player.transform.root)
		{
			if (item.tag == "Player")
			{
				player[num] = item.gameObject;
				plane_info = (plane_info)player[num].GetComponent("plane_info");
				player_name_all[num] = plane_info.player_name;
				player_name_textmesh[num] = (TextMesh)player_target_point_all[num].GetComponentInChildren(typeof(TextMesh));
				player_name_textmesh[num].text = player_name_all[num];
			}
			num++;
		}
	}
	
	public virtual void Update()
	{
		// The boss marker is re-parked every frame and only moves when a visible enemy has an x
		// scale above 1.1.
		boss_mark.transform.localPosition = Vector3.zero;
		for (int i = 0; i < view_position.Length; i++)
		{
			if (enemy != null && i < enemy.Length && enemy[i] && cam_sys.player)
			{
				view_position[i] = GetComponent<Camera>().WorldToViewportPoint(enemy[i].transform.position);
				// z is the distance in front of the camera. Markers are drawn at depth 2, so
				// planes closer than 2 units or behind the camera are parked instead.
				if (view_position[i].z > 2f)
				{
					target_point_all[i].transform.position = GetComponent<Camera>().ViewportToWorldPoint(new Vector3(view_position[i].x, view_position[i].y, 2f));
					if (enemy[i].transform.localScale.x > 1.1f)
					{
						boss_mark.transform.position = target_point_all[i].transform.position;
					}
				}
				else if (target_point_all[i].transform.localPosition != Vector3.zero)
				{
					target_point_all[i].transform.localPosition = Vector3.zero;
				}
			}
			else if (view_position[i] != Vector3.zero)
			{
				view_position[i] = Vector3.zero;
				target_point_all[i].transform.localPosition = Vector3.zero;
			}
		}
		for (int j = 0; j < player_view_position.Length; j++)
		{
			// find_player keeps the camera's own plane in the array, so it is excluded here by
			// direct comparison.
			if (player != null && j < player.Length && player[j] && cam_sys.player && player[j] != cam_sys.player)
			{
				player_view_position[j] = GetComponent<Camera>().WorldToViewportPoint(player[j].transform.position);
				if (player_view_position[j].z > 2f)
				{
					player_target_point_all[j].transform.position = GetComponent<Camera>().ViewportToWorldPoint(new Vector3(player_view_position[j].x, player_view_position[j].y, 2f));
				}
				else if (player_target_point_all[j].transform.localPosition != Vector3.zero)
				{
					player_target_point_all[j].transform.localPosition = Vector3.zero;
				}
			}
			else if (player_view_position[j] != Vector3.zero)
			{
				player_view_position[j] = Vector3.zero;
				player_target_point_all[j].transform.localPosition = Vector3.zero;
			}
		}
	}
	
	public virtual void Main()
	{
		// Both scans run immediately and then every 0.5 seconds; Update only reads the arrays they
		// fill.
		InvokeRepeating("find_enemy", 0f, 0.5f);
		InvokeRepeating("find_player", 0f, 0.5f);
	}
}
