/*
 * Builds the battle scene from scratch: an inactive holder of plane prefabs with shared spawn
 * points, a camera carrying the view, mark and arrow scripts, the al object with its plane lists,
 * the in-game UI with its state and final bars, explosion templates, the bianjie object,
 * backgrounds and the ground. Scripts reach each other only through the fields set here. All of it
 * is built while Engine.LoadScene holds back Main, so every field is set before any script's Main
 * or Start runs.
 */
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// cam_sys gets the button's GameObject, which carries a GUITexture.
    /// </summary>
    static GameObject Button(string name) => Obj(name).AddComponent<GUITexture>().gameObject;

    /// <summary>
    /// A marker is an empty object with a TextMesh child called "name".
    /// </summary>
    static GameObject Marker(string name, Transform parent)
    {
        GameObject mark = Obj(name, parent);
        Obj("name", mark.transform).AddComponent<TextMesh>();
        return mark;
    }

    static UILabel Label(string name, Transform parent) => Obj(name, parent).AddComponent<UILabel>();

    /// <summary>The battle.</summary>
    static void Ingame()
    {
        Transform holder = Inactive(Obj("prefabs")).transform;
        GameObject[] planes = PlanePrefabs(holder);
        // Spawns 0 and 1 sit at z -150 facing +z; spawn 2 sits at z 150 and is turned 180 degrees
        // about y, so all three face toward z 0.
        Transform[] spawn = { Obj("spawn0", null, -100, 150, -150).transform, Obj("spawn1", null, 100, 160, -150).transform,
            Obj("spawn2", null, 0, 170, 150).transform };
        spawn[2].eulerAngles = new Vector3(0, 180, 0);
        // Both prefabs get the same array object.
        foreach (GameObject plane in planes) plane.GetComponent<plane_manager>().spawn_pos = spawn;

        GameObject camera = Obj("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        cam_sys cam = camera.AddComponent<cam_sys>();
        cam.guilayer = camera.AddComponent<GUILayer>();
        // Matches the "Player" tag that Plane gives each plane root.
        cam.playertag = "Player";
        cam.fire_button = Button("fire_button");
        cam.sniper_button = Button("sniper_button");
        cam.shootgun_button = Button("shootgun_button");
        cam.viewback_button = Button("viewback_button");
        cam.sniper_fire_button = Button("sniper_fire_button");
        cam.sniper_cancel_button = Button("sniper_cancel_button");
        cam.wind = Obj("wind", camera.transform, 0, 0, 3);
        Emitter(cam.wind);
        mark_sys marks = camera.AddComponent<mark_sys>();
        marks.cam_sys = cam;
        marks.boss_mark = Obj("boss_mark", camera.transform);
        marks.target_point = Marker("target_point", camera.transform);
        marks.player_target_point = Marker("player_target_point", camera.transform);
        dir_mark arrows = camera.AddComponent<dir_mark>();
        arrows.mark_sys = marks;
        arrows.fk = Obj("fk", Obj("dir", camera.transform).transform);

        GameObject al_obj = Obj("al");
        al born = al_obj.AddComponent<al>();
        born.enemy_all = new[] { planes[0], planes[1] };
        // Four entries repeating both prefabs, so boss_all[2] is plane0 again.
        born.boss_all = new[] { planes[0], planes[1], planes[0], planes[1] };
        born.player_all = planes;
        Transform grounp0 = Obj("grounp0").transform;

        GameObject ui_obj = Obj("ingame_ui");
        ingame_ui ui = ui_obj.AddComponent<ingame_ui>();
        ui.music = Obj("music", ui_obj.transform);
        ui.music.AddComponent<AudioSource>();
        // Empty clips so the sound fields are not null.
        ui.ui_sound = new AudioClip(); ui.win_sound = new AudioClip(); ui.lose_sound = new AudioClip();
        ui.born_enemy = born;
        ui.cam_sys = cam;
        ui.grounp0 = grounp0;
        ui.statebar = Obj("statebar", ui_obj.transform);
        Transform state = ui.statebar.transform;
        ui.mission_uilabel = Label("mission_uilabel", state);
        // Each weapon gets an active bar and an inactive "_no" object.
        ui.machinegun_bar = Obj("machinegun_bar", state); ui.machinegun_no = Inactive(Obj("machinegun_no", state));
        ui.shootgun_bar = Obj("shootgun_bar", state); ui.shootgun_no = Inactive(Obj("shootgun_no", state));
        ui.sniper_bar = Obj("sniper_bar", state); ui.sniper_no = Inactive(Obj("sniper_no", state));
        ui.missile_bar = Obj("missile_bar", state); ui.missile_no = Inactive(Obj("missile_no", state));
        ui.energy_bar = Obj("energy_bar", state); ui.energy_no = Inactive(Obj("energy_no", state));
        ui.finalbar = Inactive(Obj("finalbar", ui_obj.transform));
        Transform final = ui.finalbar.transform;
        ui.mission_com_uilabel = Label("mission_com_uilabel", final);
        ui.killed = Obj("killed", final);
        ui.killed_uilabel = Label("killed_uilabel", ui.killed.transform);
        ui.reward = Obj("reward", final);
        ui.reward_uilabel = Label("reward_uilabel", ui.reward.transform);
        ui.coin = Obj("coin", final);

        GameObject explo = Obj("explosion_manager");
        explo.tag = "explo";
        explosion_manager effects = explo.AddComponent<explosion_manager>();
        // Each effect template is an inactive child of the explosion manager whose emitter is
        // already set to emit.
        GameObject Effect(string name)
        {
            GameObject e = Inactive(Obj(name, explo.transform));
            Emitter(e, true);
            return e;
        }
        effects.explosion_big = Effect("explosion_big");
        effects.explosion_mid = Effect("explosion_mid");
        effects.explosion_small = Effect("explosion_small");
        effects.explosion_missile = Effect("explosion_missile");
        effects.smoke_big = Effect("smoke_big");
        effects.spark = Effect("spark");
        effects.smoke_trail = Inactive(Obj("smoke_trail", explo.transform));
        smork_trail trail = effects.smoke_trail.AddComponent<smork_trail>();
        trail.force = 30;
        effects.smoke_trail.AddComponent<Rigidbody>();
        trail.trailRenderer = effects.smoke_trail.AddComponent<TrailRenderer>();

        GameObject edge = Obj("bianjie");
        edge.AddComponent<Renderer>();
        born.bianjie = edge.AddComponent<bianjie>();

        back_manager back = Obj("back_manager").AddComponent<back_manager>();
        back.back_all = new[] { Obj("back0", holder), Obj("back1", holder) };
        back.sky_all = new[] { Obj("sky0", holder), Obj("sky1", holder) };
        // One fog color per background, by index: 0 is a light blue-grey, 1 a warm orange-tan.
        back.fog_color = new[] { new Color(0.6f, 0.7f, 0.8f), new Color(0.8f, 0.6f, 0.5f) };
        back.reflectionprobe = Obj("reflection_probe").AddComponent<ReflectionProbe>();

        GameObject ground = Obj("ground", null, 0, -0.5f, 0);
        ground.tag = "ground";
        // The box is 1 unit high and centred at y -0.5, so its top face lies at y 0.
        ground.AddComponent<BoxCollider>().size = new Vector3(2000, 1, 2000);
    }
}
