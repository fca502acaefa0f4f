/*
 * Supplies the small builders every scene uses (Obj, Inactive, Emitter) and the two plane prefabs.
 * Plane makes a root with collider, gravity-free Rigidbody, plane_sys, plane_info, ai_sys and
 * plane_manager plus the body, machine gun and effect children, and links plane_sys and plane_info
 * to each other; Shotgun, Sniper and Missiles then mount extra weapons on plane0. NetData must run
 * last, because it copies values from plane_sys and the weapons already attached.
 */
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// The position is set after parenting, so x, y and z are local to the parent, or world values
    /// for a root.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.parent = parent;
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    /// <summary>
    /// Returns the same object so a call can wrap Obj.
    /// </summary>
    static GameObject Inactive(GameObject g)
    {
        g.SetActive(false);
        return g;
    }

    /// <summary>
    /// Emitters stay off unless emit is asked for.
    /// </summary>
    static ParticleEmitter Emitter(GameObject g, bool emit = false)
    {
        var e = g.AddComponent<ParticleEmitter>();
        e.emit = emit;
        return e;
    }

    /// <summary>
    /// The plane prefabs, kept under an inactive holder so they never run: plane0 carries the machine
    /// gun, shotgun, sniper gun and missiles, plane1 the machine gun only.
    /// </summary>
    public static GameObject[] PlanePrefabs(Transform holder)
    {
        // Arguments after the pilot name are hp, speed, rotation and energy: plane0 has 300 hp, 30
        // speed, 50 rotation and 5 energy.
        GameObject full = Plane(holder, "plane0", "FALCON", 300, 30, 50, 5);
        plane_sys arms = full.GetComponent<plane_sys>();
        arms.machinegun_damage = 6; arms.shootgun_damage = 5; arms.sniper_damage = 60;
        arms.missile_damage = 60; arms.missile_count = 4;
        Shotgun(arms, 2f);
        Sniper(arms, 400, 5f);
        Missiles(arms);
        GameObject light = Plane(holder, "plane1", "HAWK", 240, 40, 55, 4);
        light.GetComponent<plane_sys>().machinegun_damage = 5;
        NetData(full, 0, 0, 1);
        NetData(light, 20000, 1, 0);
        return new[] { full, light };
    }

    /// <summary>
    /// plane_net_data holding the plane's own scene values (the guns' ranges as their Start sets
    /// them), posting them to the stand-in web server.
    /// </summary>
    static void NetData(GameObject root, int price, int type, int unlock)
    {
        plane_sys p = root.GetComponent<plane_sys>();
        plane_net_data net = root.AddComponent<plane_net_data>();
        net.update_url = "http://127.0.0.1:8090/plane_data";
        net.max_hp = p.plane_info.max_hp;
        // The weapon flags are 1 only where the gun was mounted: plane0 sends 1, 1, 1 and plane1
        // 1, 0, 0.
        net.machinegun = 1; net.shootgun = p.shootgun_sys ? 1 : 0; net.sniper = p.sniper_sys ? 1 : 0;
        net.plane_speed = p.plane_speed; net.plane_rot = p.plane_rot; net.max_upangle = p.max_upangle;
        net.plane_enegy_max = p.plane_enegy_max; net.plane_enegy_speed = p.plane_enegy_speed;
        // Damage values are cut to int; the machine gun and shotgun ranges are the fixed 130 and
        // 70, while the sniper range comes from its sniper_sys.
        net.machinegun_damage = (int)p.machinegun_damage; net.machinegun_dis = 130;
        net.machinegun_coolspeed = p.machinegun_sys.machinegun_coolspeed;
        net.machinegun_overheat_max = p.machinegun_sys.machinegun_overheat_max;
        // Without a shotgun or sniper, plane1's matching fields keep their type defaults.
        if (p.shootgun_sys)
        {
            net.shootgun_damage = (int)p.shootgun_damage; net.shootgun_dis = 70;
            net.shootgun_reload_max = p.shootgun_sys.shootgun_reload_max;
        }
        if (p.sniper_sys)
        {
            net.sniper_damage = (int)p.sniper_damage; net.sniper_dis = p.sniper_sys.sniper_dis;
            net.sniper_reload_max = p.sniper_sys.sniper_reload_max;
        }
        net.plane_price = price; net.plane_type = type; net.plane_unlock = unlock;
    }

    static GameObject Plane(Transform holder, string name, string pilot, int hp, float speed, float rot, float energy)
    {
        GameObject root = Obj(name, holder);
        // The "Player" tag is the one cam_sys.playertag names in the battle scene.
        root.tag = "Player";
        root.AddComponent<SphereCollider>().radius = 2;
        root.AddComponent<Rigidbody>().useGravity = false;
        plane_sys plane = root.AddComponent<plane_sys>();
        plane_info info = root.AddComponent<plane_info>();
        ai_sys ai = root.AddComponent<ai_sys>();
        root.AddComponent<plane_manager>();
        plane.plane_speed = speed; plane.plane_rot = rot; plane.max_upangle = 60;
        plane.plane_enegy_max = energy; plane.plane_enegy_speed = 0.4f;
        plane.plane_length = 4; plane.plane_height = 1;
        plane.plane_info = info;

        plane.plane_body = Obj("plane_body", root.transform);
        plane.plane_body.transform.localEulerAngles = new Vector3(80, 0, 0);
        plane.plane_body.AddComponent<AudioSource>();
        Obj("propeller", plane.plane_body.transform, 0, 0, 2).AddComponent<luoxuanjiang>();
        Obj("flame", plane.plane_body.transform, 0, 0, -2).AddComponent<weiyan_con>();
        Obj("wing_trail0", root.transform, -3, 0, 0).AddComponent<TrailRenderer>();
        Obj("wing_trail1", root.transform, 3, 0, 0).AddComponent<TrailRenderer>();

        GameObject gun = Obj("machinegun", root.transform, 0, 0, 1);
        plane.machinegun_sys = gun.AddComponent<machinegun_sys>();
        plane.machinegun_sys.machinegun_coolspeed = 1.5f;
        plane.machinegun_sys.machinegun_overheat_max = 2;
        plane.machinegun_sys.playername = pilot;
        // The machine gun's AudioSource starts disabled, as does the one on smork_dead.
        gun.AddComponent<AudioSource>().enabled = false;
        for (int i = 0; i < 2; i++)
        {
            // i 0 gives x -1 and i 1 gives x +1: one muzzle on each side of the gun.
            GameObject muzzle = Obj("muzzle" + i, gun.transform, i == 0 ? -1 : 1, 0, 0);
            Emitter(muzzle);
            Obj("flash", muzzle.transform).AddComponent<Renderer>();
        }

        info.max_hp = hp;
        // player_name must be set here before Shotgun and Sniper run, since they copy it into
        // their playername.
        info.player_name = pilot;
        info.ai_sys = ai;
        info.plane_sys = plane;
        info.gun_hit_audio = new[] { new AudioClip(), new AudioClip() };
        info.explosion_small = Obj("explosion_small", root.transform);
        Emitter(info.explosion_small);
        info.smork_hurt = Obj("smork_hurt", root.transform, 0, 0, -2);
        Emitter(info.smork_hurt);
        info.smork_dead = Obj("smork_dead", root.transform, 0, 0, -2);
        Emitter(info.smork_dead);
        info.smork_dead.AddComponent<ParticleAnimator>();
        info.smork_dead.AddComponent<AudioSource>().enabled = false;
        return root;
    }

    static void Shotgun(plane_sys plane, float reload)
    {
        // Mounts differ in height: shotgun at y -0.5, sniper +0.5, launcher -1, all relative to
        // the plane root.
        GameObject gun = Obj("shootgun", plane.transform, 0, -0.5f, 1);
        plane.shootgun_sys = gun.AddComponent<shootgun_sys>();
        plane.shootgun_sys.shootgun_reload_max = reload;
        plane.shootgun_sys.playername = plane.plane_info.player_name;
        plane.shootgun_sys.shootgun_spark = Obj("spark", gun.transform);
        Emitter(gun);
        gun.AddComponent<AudioSource>();
    }

    static void Sniper(plane_sys plane, float range, float reload)
    {
        GameObject gun = Obj("sniper", plane.transform, 0, 0.5f, 1);
        plane.sniper_sys = gun.AddComponent<sniper_sys>();
        plane.sniper_sys.sniper_dis = range;
        plane.sniper_sys.sniper_reload_max = reload;
        plane.sniper_sys.playername = plane.plane_info.player_name;
        plane.sniper_sys.sniper_fire_spark = Obj("spark", gun.transform);
        // The bullet template is inactive and carries its own sniper_sys and a trail.
        plane.sniper_sys.sniper_zidan = Inactive(Obj("bullet", gun.transform));
        plane.sniper_sys.sniper_zidan.AddComponent<sniper_sys>();
        plane.sniper_sys.sniper_zidan.AddComponent<TrailRenderer>();
        Emitter(gun);
        gun.AddComponent<AudioSource>();
    }

    static void Missiles(plane_sys plane)
    {
        GameObject launcher = Obj("missile_launcher", plane.transform, 0, -1, 0);
        plane.missile_con = launcher.AddComponent<missile_con>();
        GameObject m = Inactive(Obj("missile", launcher.transform));
        // The missile template is tagged "missile", has a trigger sphere of radius 1, and its
        // missile script holds the TrailRenderer added to the same object.
        m.tag = "missile";
        var trigger = m.AddComponent<SphereCollider>();
        trigger.isTrigger = true;
        trigger.radius = 1;
        m.AddComponent<missile>().trailrender = m.AddComponent<TrailRenderer>();
        plane.missile_con.missile_obj = m;
    }
}
