/*
 * Plays whole battles in the "ingame" scene. Each test passes settings to Play.Start and may set
 * PlayerPrefs before the first Engine.Step. It then runs the engine for set times and reads scene
 * objects, saved prefs and the label output that Play.Start returns. Ui, Player and Enemies look
 * objects up again on every use, so they follow a scene that is started again within the same
 * test.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests
{
    static ingame_ui Ui => Play.Find<ingame_ui>("ingame_ui");
    static GameObject Player => Ui.player;
    /// <summary>
    /// Every plane_info under "al", downed ones included until destroyed, so callers filter on
    /// plane_hp.
    /// </summary>
    static plane_info[] Enemies => Play.Find<al>("al").GetComponentsInChildren<plane_info>();

    static void KillEnemies()
    {
        // 100000 is far above any hp met here (the boss has 540), so one hit downs each living
        // enemy.
        foreach (plane_info enemy in Enemies.Where(e => e.plane_hp > 0)) enemy.gotdamage(100000, "test", 0);
    }

    [Fact]
    public void Setup_counts_enemies_by_mission_boss_and_ace_fight()
    {
        // Each case gives the settings, then the expected total_enemy and first_wave, both in
        // place after the first step.
        foreach (var (settings, total, first) in new[] {
            (new[] { "select_mission=4" }, 5, 1),
            (new[] { "select_mission=4", "bosstype=1", "select_stage=3" }, 8, 2),
            (new[] { "select_mission=9", "acefight=true" }, 1, 2) })
        {
            Play.Start("ingame", settings);
            Engine.Step();
            Assert.Equal(total, Ui.total_enemy);
            Assert.Equal(first, Ui.first_wave);
        }
    }

    [Fact]
    public void Player_is_born_with_its_upgrades_followed_by_the_camera_and_the_first_wave_appears()
    {
        Play.Start("ingame", "select_mission=4", "plane_id=0");
        // Prefs set after Start but before the first step are read when the player plane is built;
        // here every plane 0 upgrade is at level 4.
        foreach (string part in new[] { "mg", "armor", "speed", "energy" }) PlayerPrefs.SetInt("lv0" + part, 4);
        Engine.Step();
        plane_sys plane = Player.GetComponent<plane_sys>();
        // At level 4 the gun does 6 × 1.1 = 6.6, the speed is 30 × 1.072 = 32.16 and the energy 5
        // × 1.06 = 5.3.
        Assert.Equal(6 * 1.1f, plane.machinegun_damage, 3);
        Assert.Equal(330, Player.GetComponent<plane_info>().plane_hp);
        Assert.Equal(30 * 1.072f, plane.plane_speed, 3);
        Assert.Equal(5 * 1.06f, plane.plane_enegy_max, 3);
        Assert.Same(Ui.grounp0, Player.transform.parent);
        Assert.False(Player.GetComponent<ai_sys>().enabled);
        Engine.Run(0.9f);
        Assert.Same(Player, Ui.cam_sys.player);
        // A positive dot of the player's facing with the camera-to-player line means the camera
        // trails it.
        Assert.True(Vector3.Dot(Player.transform.forward, Player.transform.position - Ui.cam_sys.transform.position) > 0);
        Assert.Empty(Enemies);
        Engine.Run(0.2f);
        Assert.Single(Enemies);
        Assert.True(Enemies[0].GetComponent<ai_sys>().enabled);
    }

    [Fact]
    public void Last_wave_spawns_once_after_the_first_wave_falls_with_the_boss_last()
    {
        Play.Start("ingame", "select_mission=4", "bosstype=1", "select_stage=0");
        Engine.Run(4.2f);
        Assert.Equal(2, Enemies.Length);
        KillEnemies();
        Engine.Run(0.5f);
        Assert.Equal(2, ingame_ui.enemy_killed);
        // The two dead fail the plane_hp filter, so exactly five living planes show the last wave
        // spawned once.
        Engine.Run(25f);
        plane_info[] wave = Enemies.Where(e => e.plane_hp > 0).ToArray();
        Assert.Equal(5, wave.Length);
        Assert.All(wave.Take(4), e => Assert.Equal(1f, e.transform.localScale.x));
        Assert.Equal(1.2f, wave[4].transform.localScale.x, 3);
        Assert.Equal(540, wave[4].max_hp);
    }

    [Fact]
    public void A_first_clear_pays_and_unlocks_once_shows_the_panels_in_turn_and_returns_to_the_menu()
    {
        var output = Play.Start("ingame", "select_mission=3", "acefight=true");
        // Saved progress equals the selected mission, so the win is a first clear: progress moves
        // to 4 and 800 is paid.
        PlayerPrefs.SetInt("mission", 3);
        Engine.Run(1.1f);
        KillEnemies();
        Engine.Run(0.5f);
        Assert.True(Ui.battleend);
        Assert.Contains("label mission_com_uilabel: MISSION COMPLETE!", output.ToString());
        Assert.Equal(4, PlayerPrefs.GetInt("mission"));
        Assert.Equal(800, PlayerPrefs.GetInt("money"));
        Player.GetComponent<plane_info>().gotdamage(100000, "test", 0);
        Engine.Run(1.5f);
        Assert.DoesNotContain("MISSION FAILED!", output.ToString());
        Assert.False(Ui.finalbar.activeSelf);
        // The final panel appears between 1.5 s and 3.7 s after the player's death.
        Engine.Run(2.2f);
        Assert.True(Ui.finalbar.activeSelf && Ui.killed.activeSelf && Ui.reward.activeSelf && Ui.coin.activeSelf);
        Assert.Equal("1", Ui.killed_uilabel.text);
        Assert.Equal("800", Ui.reward_uilabel.text);
        // After 4.5 s more the scene is loading "mainbar", and money still reads 800, so the pay
        // came only once.
        Engine.Run(4.5f);
        Assert.Equal("loading", Engine.currentScene);
        Assert.Equal("mainbar", loading.levelname);
        Assert.Equal(800, PlayerPrefs.GetInt("money"));
    }

    [Fact]
    public void A_replay_pays_by_stage_and_a_loss_pays_nine_a_kill()
    {
        Play.Start("ingame", "select_mission=3", "select_stage=2", "acefight=true");
        // Progress 5 is past mission 3, so this is a replay: stage 2 pays 250 and progress stays
        // at 5.
        PlayerPrefs.SetInt("mission", 5);
        Engine.Run(1.1f);
        KillEnemies();
        Engine.Run(0.5f);
        Assert.Equal(250, PlayerPrefs.GetInt("money"));
        Assert.Equal(5, PlayerPrefs.GetInt("mission"));

        var output = Play.Start("ingame", "select_mission=4");
        Engine.Run(1.1f);
        KillEnemies();
        Engine.Run(0.5f);
        Player.GetComponent<plane_info>().gotdamage(100000, "test", 0);
        Engine.Run(0.5f);
        Assert.True(ingame_ui.player_dead);
        Assert.Contains("MISSION FAILED!", output.ToString());
        // One kill pays 9, with nothing carried over from the first battle's 250.
        Assert.Equal(9, PlayerPrefs.GetInt("money"));
        Assert.Equal(0, PlayerPrefs.GetInt("mission"));
    }

    [Fact]
    public void Hud_counts_kills_and_scales_the_weapon_and_energy_bars()
    {
        var output = Play.Start("ingame", "select_mission=4");
        Engine.Run(1.2f);
        Assert.Contains("label mission_uilabel: 0 / 5", output.ToString());
        plane_sys plane = Player.GetComponent<plane_sys>();
        plane.sniper_fire();
        plane.machinegun_firetime = 0.2f;
        plane.do_addspeed(1f);
        Engine.Run(0.5f);
        // Each bar's x scale tracks its state within 0.02: an overheat count of 0.5 gives (2 −
        // 0.5) / 2 = 0.75, and a sniper reload of 4 gives (5 − 4) / 5 = 0.2.
        Assert.Equal((2 - plane.machinegun_sys.machinegun_overheat_count) / 2, Ui.machinegun_bar.transform.localScale.x, 0.02);
        Assert.Equal((plane.plane_enegy_max - plane.plane_enegy) / plane.plane_enegy_max, Ui.energy_bar.transform.localScale.x, 0.02);
        Assert.True(Ui.energy_bar.transform.localScale.x < 1);
        Assert.Equal((5 - plane.sniper_sys.sniper_reload) / 5, Ui.sniper_bar.transform.localScale.x, 0.02);
        Assert.True(Ui.sniper_no.activeSelf);
        Assert.False(Ui.shootgun_no.activeSelf);
        KillEnemies();
        Engine.Run(0.5f);
        Assert.Contains("label mission_uilabel: 1 / 5", output.ToString());

        // With plane_id 1, sniper_bar, shootgun_bar and missile_bar stay at 0, and each matching
        // _no object is shown.
        Play.Start("ingame", "plane_id=1");
        Engine.Run(0.5f);
        foreach (GameObject bar in new[] { Ui.sniper_bar, Ui.shootgun_bar, Ui.missile_bar }) Assert.Equal(0f, bar.transform.localScale.x);
        Assert.True(Ui.sniper_no.activeSelf && Ui.shootgun_no.activeSelf && Ui.missile_no.activeSelf);
    }

    [Fact]
    public void Hits_show_their_weapon_effects_and_smoke_follows_the_health_bands()
    {
        Play.Start("ingame", "select_mission=4");
        Engine.Run(1.6f);
        plane_info enemy = Enemies[0];
        ParticleEmitter hurt = enemy.smork_hurt.GetComponent<ParticleEmitter>();
        enemy.gotdamage(10, "gun", 0);
        Assert.True(hurt.emit);
        Assert.True(enemy.explosion_small.GetComponent<ParticleEmitter>().particleCount > 0);
        Assert.Equal(0.1f, enemy.plane_sys.been_hit);
        enemy.gotdamage(10, "sniper", 2);
        Assert.Equal(("sniper", 2), (enemy.enemy_name, enemy.enemy_weapon));
        Assert.NotNull(GameObject.Find("explosion_mid(Clone)"));
        Engine.Run(0.25f);
        Assert.False(hurt.emit);
        // After the first 20, damage totals reach 90, 140 and 200, and each keeps the hurt smoke
        // on at bands of 5, 10 and 15.
        foreach (var (damage, band) in new[] { (70, 5f), (50, 10f), (60, 15f) })
        {
            enemy.gotdamage(damage, "gun", 3);
            Engine.Run(0.25f);
            Assert.True(hurt.emit);
            Assert.Equal(band, hurt.minEmission);
        }
    }

    [Fact]
    public void A_downed_plane_retags_crashes_counts_a_kill_and_explodes_after_five_seconds_or_out_of_the_box()
    {
        Play.Start("ingame", "select_mission=4");
        Engine.Run(1.2f);
        plane_info enemy = Enemies[0];
        enemy.gotdamage(1000, "gun", 0);
        Engine.Run(0.6f);
        Assert.Equal("dead_plane", enemy.tag);
        Assert.True(enemy.plane_sys.crash);
        Assert.Equal(1, ingame_ui.enemy_killed);
        Assert.True(enemy.smork_dead.GetComponent<ParticleEmitter>().emit);
        // The wreck is still there 5.0 s after the hit and gone by 5.6 s; == null follows Unity's
        // rule for destroyed objects.
        Engine.Run(4.4f);
        Assert.True(enemy != null);
        Engine.Run(0.6f);
        Assert.True(enemy == null);
        // The dead smoke is unparented and set to autodestruct, so it can outlast the plane.
        Assert.Null(enemy.smork_dead.transform.parent);
        Assert.True(enemy.smork_dead.GetComponent<ParticleAnimator>().autodestruct);

        plane_info player = Player.GetComponent<plane_info>();
        player.gotdamage(1000, "gun", 0);
        Engine.Run(0.25f);
        Assert.True(ingame_ui.player_dead);
        // At x 600, outside the arena, the downed player is removed within 0.25 s, not after 5 s,
        // and its death adds no kill.
        Player.transform.position = new Vector3(600, 150, 0);
        Engine.Run(0.25f);
        Assert.True(player == null);
        Assert.Equal(1, ingame_ui.enemy_killed);
    }

    [Fact]
    public void Ground_contact_hurts_the_player_fast_and_makes_an_ai_plane_climb()
    {
        Play.Start("ingame", "select_mission=4");
        Engine.Run(1.2f);
        plane_info enemy = Enemies[0], player = Player.GetComponent<plane_info>();
        enemy.transform.position = new Vector3(100, 1, 0);
        player.transform.position = new Vector3(-100, 1, 0);
        Engine.Step();
        // The AI loses a tenth of max_hp per second and the player 4 × 300 = 1200 hp per second,
        // each cut to a whole number.
        Assert.Equal((int)(enemy.max_hp * Engine.step * 0.1f), enemy.max_hp - enemy.plane_hp);
        Assert.Equal(2, enemy.ai_sys.action);
        Assert.True(enemy.ai_sys.move_dir.y > 0);
        Assert.Equal((int)(300 * Engine.step * 4), 300 - player.plane_hp);
        Assert.Equal(("ground", 3), (player.enemy_name, player.enemy_weapon));
        player.transform.position = new Vector3(-100, 150, 0);
        // The player is lifted clear while the stopped enemy is pinned at y = 1 for 29 more steps,
        // 30 in all.
        enemy.plane_sys.stop = true;
        for (int i = 1; i < 30; i++)
        {
            enemy.transform.position = new Vector3(100, 1, 0);
            Engine.Step();
        }
        // The total comes to a tenth of max_hp or one below it.
        Assert.InRange(enemy.max_hp - enemy.plane_hp, (int)(enemy.max_hp * 0.1f) - 1, (int)(enemy.max_hp * 0.1f));
    }

    [Fact]
    public void A_missile_hurts_only_the_other_side_once_and_is_removed()
    {
        Play.Start("ingame", "select_mission=4");
        Engine.Run(1.2f);
        plane_info enemy = Enemies[0], player = Player.GetComponent<plane_info>();
        GameObject template = Player.GetComponent<plane_sys>().missile_con.missile_obj;
        missile Fire(Vector3 at, bool isplayer)
        {
            var m = ((GameObject)Object.Instantiate(template, at, Quaternion.identity)).GetComponent<missile>();
            m.isplayer = isplayer;
            m.damage = 50;
            // Speed 0 keeps each missile on the spot where it is placed.
            m.speed = 0;
            m.gameObject.SetActive(true);
            return m;
        }
        missile own = Fire(player.transform.position, true), hit = Fire(enemy.transform.position, true);
        missile back = Fire(enemy.transform.position, false);
        // The player-side missile on the player and the enemy-side one on the enemy do nothing and
        // stay; the player-side one on the enemy deals 50 and is removed.
        Engine.Run(0.1f);
        Assert.Equal(300, player.plane_hp);
        Assert.True(own != null && back != null);
        Assert.Equal(enemy.max_hp - 50, enemy.plane_hp);
        Assert.True(hit == null);
        Fire(player.transform.position, false);
        Engine.Run(0.1f);
        Assert.Equal(250, player.plane_hp);
    }

    [Fact]
    public void Boundary_warning_fades_in_outside_the_arena_and_out_inside()
    {
        Play.Start("ingame");
        Engine.Run(0.5f);
        bianjie edge = Play.Find<bianjie>("bianjie");
        Material look = edge.GetComponent<Renderer>().material;
        Assert.Equal(0f, look.color.a);
        // z = 450 is outside the arena; one second there raises the warning and lifts the alpha
        // above 0.5.
        Player.transform.position = new Vector3(0, 150, 450);
        Engine.Run(1f);
        Assert.True(edge.warning);
        float shown = look.color.a;
        Assert.True(shown > 0.5f);
        Player.transform.position = new Vector3(0, 150, 0);
        Engine.Run(0.5f);
        Assert.False(edge.warning);
        // Back at the centre the warning clears and the alpha falls, with no need to reach 0.
        Assert.True(look.color.a < shown);
    }
}
