using System;
using Boo.Lang.Runtime;


[Serializable]
public class al : UnityEngine.MonoBehaviour
{
    public UnityEngine.GameObject[] enemy_all;
    public UnityEngine.GameObject[] boss_all;
    public UnityEngine.GameObject cur_plane;
    public UnityEngine.GameObject[] player_all;
    public UnityEngine.GameObject plane_org;
    public bool islastwave;
    public bianjie bianjie;
    public virtual void Start() => islastwave = false;
    public virtual void Update()
    {
    }
    public virtual System.Collections.IEnumerator born_first_wave(int count_in)
    {
        yield return new UnityEngine.WaitForSeconds(1);
        StartCoroutine_Auto(this.born_enemy(count_in));
    }
    public virtual System.Collections.IEnumerator born_last_wave(int count_in)
    {
        yield return new UnityEngine.WaitForSeconds(2);
        islastwave = true;
        StartCoroutine_Auto(this.born_enemy(count_in));
    }
    public virtual System.Collections.IEnumerator born_enemy(int count_in)
    {
        int mission = loading.select_mission;
        for (int i = 0; i < count_in; i++)
        {
            int type = 0;
            if (mission < 2) type = 0;
            else if (mission < 4) type = UnityEngine.Random.Range(0, 3);
            else if (mission < 6) type = UnityEngine.Random.Range(1, 4);
            else type = (int)UnityEngine.Random.Range(mission/55.1f*UnityScript.Lang.Extensions.get_length((System.Array)(this.enemy_all))+1, mission/55.1f*UnityScript.Lang.Extensions.get_length((System.Array)(this.enemy_all))+3);
            type = UnityEngine.Mathf.Clamp(type, 0, UnityScript.Lang.Extensions.get_length((System.Array)(this.enemy_all))-1);
            UnityEngine.GameObject enemy = null;
            if (this.islastwave && loading.bosstype > 0 && i == count_in-1)
            {
                type = loading.select_stage;
                enemy = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(this.boss_all[type], new UnityEngine.Vector3(UnityEngine.Random.Range(-120, 120), UnityEngine.Random.value*40+140, UnityEngine.Random.Range(-200, 100)), this.transform.rotation);
            }
            else enemy = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(this.enemy_all[type], new UnityEngine.Vector3(UnityEngine.Random.Range(-120, 120), UnityEngine.Random.value*40+140, UnityEngine.Random.Range(-200, 100)), this.transform.rotation);
            enemy.transform.parent = this.transform;
            plane_info info = (plane_info)enemy.GetComponent("plane_info");
            if (i == count_in-1 && this.islastwave)
            {
                if (loading.bosstype == 1)
                {
                    info.max_hp = (int)(info.max_hp*1.8f);
                    enemy.transform.localScale = new UnityEngine.Vector3(1.2f,1.2f,1.2f);
                }
                else if (loading.bosstype == 2)
                {
                    info.max_hp = (int)(info.max_hp*2.5f);
                    enemy.transform.localScale = new UnityEngine.Vector3(1.4f,1.4f,1.4f);
                }
            }
            yield return new UnityEngine.WaitForSeconds(3);
        }
    }
    public virtual plane_sys born_plane(int id_in)
    {
        if((bool)(UnityEngine.Object)this.cur_plane)UnityEngine.Object.Destroy((UnityEngine.Object)(this.cur_plane));
        this.cur_plane = (UnityEngine.GameObject)(object)(UnityEngine.Object.Instantiate((UnityEngine.Object)(this.player_all[id_in]), new UnityEngine.Vector3(0, 1, 0), this.transform.rotation));
        this.cur_plane.transform.localScale = new UnityEngine.Vector3(2,2,2);
        plane_sys plane = null;
        plane = (plane_sys)(this.cur_plane.GetComponent("plane_sys"));
        plane.stop = true;
        ai_sys ai = null;
        ai = (ai_sys)(this.cur_plane.GetComponent("ai_sys"));
        ((UnityEngine.Behaviour)(ai)).enabled = false;
        plane.machinegun_sys.Start();
        plane.machinegun_sys.machinegun_damage = (int)(plane.machinegun_damage);
        if((bool)(UnityEngine.Object)plane.shootgun_sys)
        {
            plane.shootgun_sys.Start();
            plane.shootgun_sys.shootgun_damage = (int)(plane.shootgun_damage);
        }
         
        if((bool)(UnityEngine.Object)plane.sniper_sys)
        {
            plane.sniper_sys.Start();
            plane.sniper_sys.sniper_damage = (int)(plane.sniper_damage);
        }
         
        UnityEngine.AudioSource[] audio_sources = null;
        audio_sources = this.cur_plane.GetComponentsInChildren<UnityEngine.AudioSource>();
        UnityEngine.TrailRenderer[] trails = null;
        int i = 0;
        int audio_count;
        for(audio_count = UnityScript.Lang.Extensions.get_length((System.Array)(audio_sources)); i < audio_count; i++) 
        {
            audio_sources[i].volume = (float)(0);
        }
         
        this.cur_plane.transform.rotation = this.plane_org.transform.rotation;
        this.cur_plane.transform.parent = this.plane_org.transform;
        trails = this.cur_plane.GetComponentsInChildren<UnityEngine.TrailRenderer>();
        int j = 0;
        int trail_count;
        for(trail_count = UnityScript.Lang.Extensions.get_length((System.Array)(trails)); j < trail_count; j++) 
        {
            ((UnityEngine.Renderer)(trails[j])).enabled = false;
        }
         
        return plane;
    }
    public virtual UnityEngine.GameObject born_player()
    {
        UnityEngine.GameObject player = null;
        player = (UnityEngine.GameObject)(UnityEngine.Object.Instantiate((UnityEngine.Object)(this.player_all[loading.plane_id]), new UnityEngine.Vector3(0, 140, -100), this.transform.rotation));
        plane_info info = null;
        info = (plane_info)(player.GetComponent("plane_info"));
        plane_sys plane = null;
        plane = (plane_sys)(player.GetComponent("plane_sys"));
        plane.machinegun_damage = (float)(plane.machinegun_damage*(1+0.025f*UnityEngine.PlayerPrefs.GetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition("lv", loading.plane_id.ToString()), "mg"))));
        plane.shootgun_damage = (float)(plane.shootgun_damage*(1+0.025f*UnityEngine.PlayerPrefs.GetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition("lv", loading.plane_id.ToString()), "sg"))));
        plane.sniper_damage = (float)(plane.sniper_damage*(1+0.025f*UnityEngine.PlayerPrefs.GetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition("lv", loading.plane_id.ToString()), "sn"))));
        plane.missile_damage = (float)(plane.missile_damage*(1+0.025f*UnityEngine.PlayerPrefs.GetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition("lv", loading.plane_id.ToString()), "missile"))));
        info.max_hp = (int)(info.max_hp*(1+0.025f*UnityEngine.PlayerPrefs.GetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition("lv", loading.plane_id.ToString()), "armor"))));
        plane.plane_speed = (float)(plane.plane_speed*(1+0.018f*UnityEngine.PlayerPrefs.GetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition("lv", loading.plane_id.ToString()), "speed"))));
        plane.plane_enegy_max = (float)(plane.plane_enegy_max*(1+0.015f*UnityEngine.PlayerPrefs.GetInt(RuntimeServices.op_Addition(RuntimeServices.op_Addition("lv", loading.plane_id.ToString()), "energy"))));
        plane.setup_main_player();
        ai_sys ai = null;
        ai = (ai_sys)(player.GetComponent("ai_sys"));
        ((UnityEngine.Behaviour)(ai)).enabled = false;
        if((bool)(UnityEngine.Object)this.bianjie)this.bianjie.player = (UnityEngine.GameObject)(player);
         
        return player;
    }
    public virtual void Main()
    {
    }
}
