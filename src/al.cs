/*
 * Spawns enemy waves, an optional boss, a preview copy of a player plane and the playable player
 * plane, reading its choices from static fields on loading. born_first_wave and born_last_wave
 * each wait, then start born_enemy. born_enemy creates one craft every three seconds and parents
 * it under this object. born_last_wave sets islastwave before it starts born_enemy, so the final
 * spawn of that wave can be a boss. born_plane builds an inert display plane under plane_org.
 * born_player builds the flying plane with saved upgrades applied and hands it to bianjie.
 */
using System;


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
    /// <summary>
    /// Earlier waves spawn no boss because this starts false; born_last_wave sets it and nothing
    /// here clears it again.
    /// </summary>
    public virtual void Start() => islastwave = false;
    public virtual void Update()
    {
    }
    public virtual System.Collections.IEnumerator born_first_wave(int count_in)
    {
        yield return new UnityEngine.WaitForSeconds(1);
        StartCoroutine(this.born_enemy(count_in));
    }
    public virtual System.Collections.IEnumerator born_last_wave(int count_in)
    {
        yield return new UnityEngine.WaitForSeconds(2);
        islastwave = true;
        StartCoroutine(this.born_enemy(count_in));
    }
    public virtual System.Collections.IEnumerator born_enemy(int count_in)
    {
        // The mission is read once, so a change to loading.select_mission during a running wave
        // does not affect that wave.
        int mission = loading.select_mission;
        for (int i = 0; i < count_in; i++)
        {
            int type = 0;
            // Missions 0–1 always give type 0. Missions 2–3 pick 0–2 and missions 4–5 pick 1–3,
            // since integer Range excludes its upper bound. From mission 6 the float range grows
            // with the mission: with 10 prefabs and mission 11, 11/55.1*10 ≈ 2.0, so values fall
            // between 3.0 and 5.0 and truncate to 3 or 4.
            if (mission < 2) type = 0;
            else if (mission < 4) type = UnityEngine.Random.Range(0, 3);
            else if (mission < 6) type = UnityEngine.Random.Range(1, 4);
            else type = (int)UnityEngine.Random.Range(mission/55.1f*this.enemy_all.Length+1, mission/55.1f*this.enemy_all.Length+3);
            // The clamp keeps the index inside enemy_all for high missions or short arrays;
            // mission 50 with 10 prefabs gives about 10.1–12.1, which clamps to 9.
            type = UnityEngine.Mathf.Clamp(type, 0, this.enemy_all.Length-1);
            UnityEngine.GameObject enemy = null;
            // Only the last spawn of a last wave becomes a boss, and only when bosstype is
            // positive; its prefab comes from boss_all at loading.select_stage, so that index must
            // fit boss_all.
            if (this.islastwave && loading.bosstype > 0 && i == count_in-1)
            {
                type = loading.select_stage;
                // x uses integer Range (-120..119), y is 140–180 and z is -200..99, so each craft
                // appears somewhere in a high band above the field.
                enemy = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(this.boss_all[type], new UnityEngine.Vector3(UnityEngine.Random.Range(-120, 120), UnityEngine.Random.value*40+140, UnityEngine.Random.Range(-200, 100)), this.transform.rotation);
            }
            else enemy = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(this.enemy_all[type], new UnityEngine.Vector3(UnityEngine.Random.Range(-120, 120), UnityEngine.Random.value*40+140, UnityEngine.Random.Range(-200, 100)), this.transform.rotation);
            enemy.transform.parent = this.transform;
            // The component is looked up by name and cast, so every enemy and boss prefab is
            // expected to carry plane_info.
            plane_info info = (plane_info)enemy.GetComponent("plane_info");
            // The final craft of a last wave is buffed by bosstype: type 1 gives ×1.8 hp at scale
            // 1.2, and type 2 gives ×2.5 hp at scale 1.4, so 500 hp becomes 900 or 1250. Any other
            // bosstype leaves it unchanged.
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
            // The wait follows every spawn, including the last, so a wave of count_in craft keeps
            // the coroutine alive for 3*count_in seconds.
            yield return new UnityEngine.WaitForSeconds(3);
        }
    }
    public virtual plane_sys born_plane(int id_in)
    {
        // The previous preview is destroyed first so only one cur_plane exists at a time.
        if(this.cur_plane)UnityEngine.Object.Destroy(this.cur_plane);
        this.cur_plane = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(this.player_all[id_in], new UnityEngine.Vector3(0, 1, 0), this.transform.rotation);
        this.cur_plane.transform.localScale = new UnityEngine.Vector3(2,2,2);
        plane_sys plane = (plane_sys)this.cur_plane.GetComponent("plane_sys");
        // stop and a disabled ai_sys keep the preview from flying or acting on its own.
        plane.stop = true;
        ai_sys ai = (ai_sys)this.cur_plane.GetComponent("ai_sys");
        ai.enabled = false;
        // Start is called by hand so each weapon system is set up before its damage is overwritten
        // with the plane's value, truncated to int. The shotgun and sniper systems are optional;
        // the machine gun is expected to be present.
        plane.machinegun_sys.Start();
        plane.machinegun_sys.machinegun_damage = (int)plane.machinegun_damage;
        if(plane.shootgun_sys)
        {
            plane.shootgun_sys.Start();
            plane.shootgun_sys.shootgun_damage = (int)plane.shootgun_damage;
        }
         
        if(plane.sniper_sys)
        {
            plane.sniper_sys.Start();
            plane.sniper_sys.sniper_damage = (int)plane.sniper_damage;
        }
         
        // Muting every audio source and disabling every trail keeps the display plane silent and
        // free of streaks.
        UnityEngine.AudioSource[] audio_sources = this.cur_plane.GetComponentsInChildren<UnityEngine.AudioSource>();
        for(int i = 0; i < audio_sources.Length; i++) 
        {
            audio_sources[i].volume = 0;
        }
         
        // World rotation is copied first; parenting afterwards keeps that orientation, so the
        // preview faces the same way as plane_org.
        this.cur_plane.transform.rotation = this.plane_org.transform.rotation;
        this.cur_plane.transform.parent = this.plane_org.transform;
        UnityEngine.TrailRenderer[] trails = this.cur_plane.GetComponentsInChildren<UnityEngine.TrailRenderer>();
        for(int j = 0; j < trails.Length; j++) 
        {
            trails[j].enabled = false;
        }
         
        return plane;
    }
    public virtual UnityEngine.GameObject born_player()
    {
        UnityEngine.GameObject player = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(this.player_all[loading.plane_id], new UnityEngine.Vector3(0, 140, -100), this.transform.rotation);
        plane_info info = (plane_info)player.GetComponent("plane_info");
        plane_sys plane = (plane_sys)player.GetComponent("plane_sys");
        // Upgrade levels come from keys "lv"+plane_id+suffix, and a missing key reads 0, so there
        // is no bonus. Each weapon or armor level adds 2.5%, speed 1.8% and energy 1.5%;
        // machine-gun level 4 gives ×1.1, so 20 damage becomes 22. Scaling a fresh instance keeps
        // bonuses from compounding across spawns.
        plane.machinegun_damage = plane.machinegun_damage*(1+0.025f*UnityEngine.PlayerPrefs.GetInt("lv" + loading.plane_id + "mg"));
        plane.shootgun_damage = plane.shootgun_damage*(1+0.025f*UnityEngine.PlayerPrefs.GetInt("lv" + loading.plane_id + "sg"));
        plane.sniper_damage = plane.sniper_damage*(1+0.025f*UnityEngine.PlayerPrefs.GetInt("lv" + loading.plane_id + "sn"));
        plane.missile_damage = plane.missile_damage*(1+0.025f*UnityEngine.PlayerPrefs.GetInt("lv" + loading.plane_id + "missile"));
        info.max_hp = (int)(info.max_hp*(1+0.025f*UnityEngine.PlayerPrefs.GetInt("lv" + loading.plane_id + "armor")));
        plane.plane_speed = plane.plane_speed*(1+0.018f*UnityEngine.PlayerPrefs.GetInt("lv" + loading.plane_id + "speed"));
        plane.plane_enegy_max = plane.plane_enegy_max*(1+0.015f*UnityEngine.PlayerPrefs.GetInt("lv" + loading.plane_id + "energy"));
        // This runs after all stats are scaled, so the setup sees the upgraded values.
        plane.setup_main_player();
        ai_sys ai = (ai_sys)player.GetComponent("ai_sys");
        ai.enabled = false;
        if(this.bianjie)this.bianjie.player = player;
         
        return player;
    }
}
