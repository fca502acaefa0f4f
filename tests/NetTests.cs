/*
 * Test the battle's network-facing plane setup: plane_manager's setup_player, setup_ai and reborn,
 * and plane_net_data's stats upload. The setup tests feed the slash-, comma- and
 * question-mark-separated data strings directly and read the resulting fields. Upload starts a
 * local HTTP server on a free port, points the player's update_url at it and runs the scene until
 * the form is posted.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class NetTests
{
    /// <summary>
    /// A player string whose stats follow the question mark. The tests expect the stats to be taken
    /// from the list after the '?'.
    /// </summary>
    const string Data = "ACE/1/2/3/4/1/6/7/100,0,0,0,20,30,4,0.2,3,1,2,1,40,3?500,0,0,0,45,60,8,0.3,9,2.5,7,1.5,80,4";

    /// <summary>
    /// Returns the first plane_manager found under the "al" enemy root.
    /// </summary>
    static plane_manager Enemy() => GameObject.Find("al").GetComponentInChildren<plane_manager>();

    [Fact]
    public void Setup_player_and_setup_ai_take_group_and_stats_from_the_data_strings()
    {
        Play.Start("ingame", "select_mission=1");
        Engine.Run(1.5f);
        plane_manager player = GameObject.Find("grounp0").GetComponentInChildren<plane_manager>(), enemy = Enemy();
        player.StartCoroutine(player.setup_player("grounp0", Data));
        plane_sys p = player.plane_sys;
        // All three weapons take the player name, and both the hp and the maximum hp become 500.
        Assert.Equal(new object[] { "ACE", "ACE", "ACE", "ACE", 500, 500, 45f, 60f, 8f, 0.3f, 9, 2.5f, 7, 1.5f, 80, 4f },
            new object[] { player.plane_info.player_name, p.machinegun_sys.playername, p.shootgun_sys.playername, p.sniper_sys.playername,
                player.plane_info.max_hp, player.plane_info.plane_hp, p.plane_speed, p.plane_rot, p.plane_enegy_max, p.plane_enegy_speed,
                p.machinegun_sys.machinegun_damage, p.machinegun_sys.machinegun_coolspeed, p.shootgun_sys.shootgun_damage,
                p.shootgun_sys.shootgun_reload_max, p.sniper_sys.sniper_damage, p.sniper_sys.sniper_reload_max });

        enemy.StartCoroutine(enemy.setup_player("grounp0", "ACE/1/2/3/4/1/6/7"));
        // With no stats in the string, setup_player still moves the plane under the named group,
        // while its name stays FALCON and its hp stays 300.
        Assert.Equal("grounp0", enemy.transform.parent.name);
        Assert.Equal(("FALCON", 300), (enemy.plane_info.player_name, enemy.plane_info.max_hp));

        enemy.StartCoroutine(enemy.setup_ai("al", "500,0,0,0,45,60,8,0.3,9,2.5,7,1.5,80,4"));
        enemy.ai_sys.action = 4;
        Assert.Equal("al", enemy.transform.parent.name);
        // setup_ai names the plane and its weapons COM, and gives it 175 hp and 9 machine gun
        // damage.
        Assert.Equal(("COM", "COM", 175, 9), (enemy.plane_info.player_name, enemy.plane_sys.sniper_sys.playername,
            enemy.plane_info.plane_hp, enemy.plane_sys.machinegun_sys.machinegun_damage));
        Engine.Run(0.4f);
        Assert.Equal(4, enemy.ai_sys.action);
        Engine.Run(0.1f);
        // A forced action of 4 holds for at least 0.4 s and has been reset to 0 by 0.5 s.
        Assert.Equal(0, enemy.ai_sys.action);

        enemy.StartCoroutine(enemy.setup_player("al", Data));
        // Under "al", the same full data string yields a maximum hp of 150 instead of 500.
        Assert.Equal(150, enemy.plane_info.max_hp);

        var fresh = ((GameObject)Object.Instantiate(Play.Find<al>("al").enemy_all[0], Vector3.zero, Quaternion.identity)).GetComponent<plane_manager>();
        fresh.GetComponent<ai_sys>().enabled = false;
        fresh.StartCoroutine(fresh.setup_player("grounp0", Data));
        // A fresh enemy with its AI disabled takes the full stats from the string.
        Assert.Equal((500, 500, 45f), (fresh.plane_info.max_hp, fresh.plane_info.plane_hp, fresh.plane_sys.plane_speed));
    }

    [Fact]
    public void Reborn_puts_a_shot_down_plane_on_its_spawn_point_and_revives_it()
    {
        var output = Play.Start("ingame", "select_mission=1");
        Engine.Run(1.5f);
        plane_manager enemy = Enemy();
        plane_sys p = enemy.plane_sys;
        enemy.plane_info.gotdamage(1000, "ACE", 0);
        Engine.Run(0.3f);
        // After the killing damage, the plane is retagged dead_plane within 0.3 s.
        Assert.Equal("dead_plane", enemy.tag);
        p.machinegun_sys.machinegun_overheat_count = 2;
        p.shootgun_sys.shootgun_reload = 1;
        p.sniper_sys.sniper_reload = 3;
        // Raising these counters ensures the reset checked below is not trivially true.
        p.plane_enegy = 5;

        enemy.StartCoroutine(enemy.reborn(1f, 2));
        Transform spawn = GameObject.Find("spawn2").transform;
        // reborn moves the plane onto spawn point 2 at once, before its delay.
        Assert.Equal((spawn.position, spawn.rotation), (enemy.transform.position, enemy.transform.rotation));
        Engine.Run(0.9f);
        // The plane is still dead 0.9 s into the 1 s delay.
        Assert.True(enemy.plane_info.plane_hp <= 0);
        // The loop waits up to five more frames for the "reborn!" line.
        for (int i = 0; i < 5 && !output.ToString().Contains("reborn!"); i++) Engine.Step();
        // A revive restores 300 hp, clears both dead flags and zeroes the weapon counters, the
        // energy and the AI action.
        Assert.Equal((300, false, false, 0f, 0f, 0f, 0f, 0), (enemy.plane_info.plane_hp, enemy.plane_info.dead, enemy.plane_info.client_dead,
            p.machinegun_sys.machinegun_overheat_count, p.shootgun_sys.shootgun_reload, p.sniper_sys.sniper_reload, p.plane_enegy, enemy.ai_sys.action));
        Engine.Run(0.3f);
        // The Player tag returns a little later, with the crash flag clear.
        Assert.Equal(("Player", false), (enemy.tag, p.crash));
    }

    static (string form, string output) Upload(int plane_id)
    {
        var output = Play.Start("ingame", "plane_id=" + plane_id);
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        using var server = new HttpListener();
        server.Prefixes.Add($"http://127.0.0.1:{port}/");
        server.Start();
        // The server answers the first request with "stored" and returns that request's body as
        // the posted form.
        Task<string> form = server.GetContextAsync().ContinueWith(t =>
        {
            string body = new StreamReader(t.Result.Request.InputStream).ReadToEnd();
            t.Result.Response.OutputStream.Write(Encoding.UTF8.GetBytes("stored"));
            t.Result.Response.Close();
            return body;
        });
        Engine.Step();
        var net = GameObject.Find("grounp0").GetComponentInChildren<plane_net_data>();
        net.update_url = $"http://127.0.0.1:{port}/update";
        // Overriding these fields shows that the form prints speed as a decimal and machine gun
        // range as an integer, 150.9 becoming 150.
        net.plane_speed = 30.5f; net.machinegun_dis = 150.9f;
        Engine.Run(1.9f);
        // After about 1.93 s nothing has been posted yet. The post arrives before about 2.13 s.
        Assert.False(form.IsCompleted);
        Engine.Run(0.2f);
        // The wait allows 10 s of real time, because the request is served on another thread.
        Assert.True(form.Wait(10000));
        return (form.Result, output.ToString());
    }

    [Fact]
    public void Stats_upload_posts_the_form_two_seconds_after_start_and_prints_the_answer()
    {
        var (form, output) = Upload(0);
        // The form fields are URL-encoded, so the name's parentheses appear as %28 and %29.
        Assert.Equal("name=plane0%28Clone%29&max_hp=300&machinegun=1&shootgun=1&sniper=1&plane_speed=30.5&plane_rot=50&max_upangle=60"
            + "&plane_enegy_max=5&plane_enegy_speed=0.4&machinegun_damage=6&machinegun_coolspeed=1.5&machinegun_overheat_max=2"
            + "&machinegun_dis=150&shootgun_damage=5&shootgun_dis=70&shootgun_reload_max=2&sniper_damage=60&sniper_dis=400"
            + "&sniper_reload_max=5&plane_price=0&plane_type=0&plane_unlock=1", form);
        Assert.Contains("stored", output);

        (form, _) = Upload(1);
        // Plane 1 posts zeros for all of its shotgun and sniper stats.
        Assert.Contains("&shootgun_damage=0&shootgun_dis=0&shootgun_reload_max=0&sniper_damage=0&sniper_dis=0&sniper_reload_max=0&", form);
    }
}
