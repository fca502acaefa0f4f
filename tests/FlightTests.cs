/*
 * Exercise the player plane in the battle scene: steering by keys and touches, boosting and its
 * energy lockout, the chase and look-back cameras, and the machine gun, shotgun, sniper and
 * missile weapons against a stationary enemy. Each test calls Begin first, which starts the scene
 * and stores the log writer in the shared static field. Enemy then places a stopped target a given
 * distance ahead, and Press or Input.SetKey drives the controls. The damage expectations assume
 * that the player fires straight ahead at a target on the same line.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class FlightTests
{
    /// <summary>
    /// Assigned only by Begin, so it holds the log of the scene started by the current test.
    /// </summary>
    static StringWriter output;

    /// <summary>The battle at mission 0, run until the player flies; the player plane.</summary>
    static plane_sys Begin()
    {
        output = Play.Start("ingame");
        // Running 0.1 s lets the battle spawn the player before the plane is looked up.
        Engine.Run(0.1f);
        return Play.Find<ingame_ui>("ingame_ui").player.GetComponent<plane_sys>();
    }

    /// <summary>An enemy of the scene's prefab, born under "al" as al.born_enemy does, held still ahead.</summary>
    static plane_info Enemy(plane_sys player, int type, float ahead)
    {
        al born = Play.Find<al>("al");
        Transform t = player.transform;
        // The enemy is spawned at the player's position plus `ahead` units along its forward axis
        // and with the same rotation, so shots fired straight ahead hit it.
        var enemy = (GameObject)Object.Instantiate(born.enemy_all[type], t.position + t.forward * ahead, t.rotation);
        enemy.transform.parent = born.transform;
        // With stop set, the enemy stays where it was placed.
        enemy.GetComponent<plane_sys>().stop = true;
        return enemy.GetComponent<plane_info>();
    }

    /// <summary>Holds a key for n frames, then one frame released.</summary>
    static void Press(string key, int n = 1)
    {
        Input.SetKey(key, true);
        for (int i = 0; i < n; i++) Engine.Step();
        Input.SetKey(key, false);
        // The extra released frame lets a key-down effect complete before the caller goes on.
        Engine.Step();
    }

    /// <summary>
    /// The check passes when the two vectors are within 0.01 units of each other, and its message
    /// shows both.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.01f, $"{expected} != {actual}");

    [Fact]
    public void Flight_steers_by_keys_and_touch_boosts_until_locked_out_dives_and_the_camera_chases()
    {
        plane_sys p = Begin();
        Transform t = p.transform, c = Camera.main.transform;
        cam_sys cam = c.GetComponent<cam_sys>();
        // The fire button and the view-back button are 120-pixel squares, and the fire button's
        // right edge sits at x 1280.
        Assert.Equal(new Rect(1160, 0, 120, 120), cam.fire_button.GetComponent<GUITexture>().pixelInset);
        Assert.Equal(new Rect(1040, 120, 120, 120), cam.viewback_button.GetComponent<GUITexture>().pixelInset);
        // The chase camera sits 6.8 units behind the plane and 1.8 units above it.
        Near(t.position - t.forward * 6.8f + t.up * 1.8f, c.position);

        Game.Do("hold left 0.5");
        // Holding left for 0.5 s turns the yaw to 335, a 25-degree turn, while the plane banks
        // between 50 and 80 degrees.
        Assert.Equal(335, t.localEulerAngles.y, 1);
        Assert.InRange(t.localEulerAngles.z, 50, 80);
        Game.Do("wait 2");
        // Once the key is released, the bank returns to level within 2 s.
        Assert.InRange(t.localEulerAngles.z, 0, 1);
        Game.Do("hold up 0.5");
        // Holding up for 0.5 s pitches the plane by 50 × 0.5 / 1.5 ≈ 16.67 degrees, so
        // localEulerAngles.x ≈ 343.33.
        Assert.Equal(360 - 50 * 0.5f / 1.5f, t.localEulerAngles.x, 2);
        Game.Do("hold up 3");
        // After a longer hold, the pitch stays at 300, a 60-degree climb.
        Assert.Equal(300, t.localEulerAngles.x, 2);

        Input.SetTouches(new Touch { position = new Vector2(300, 360), phase = TouchPhase.Began });
        Engine.Step();
        Input.SetTouches(new Touch { position = new Vector2(500, 160), phase = TouchPhase.Moved });
        Engine.Step();
        // The drag from (300,360) to (500,160) is a move of (+200,−200), which steers as (1,−1).
        Assert.Equal(new Vector2(1, -1), p.move_dir);
        Input.SetTouches(new Touch { position = new Vector2(800, 600), phase = TouchPhase.Began });
        Engine.Step();
        // A new touch at (800,600) switches the boost on.
        Assert.True(p.addspeed);
        Input.SetTouches();
        Engine.Run(0.5f);

        Game.Do("hold space 1");
        // Boosting widens the field of view to 80–90 and pushes plane_addspeed above 10.
        Assert.InRange(Camera.main.fieldOfView, 80, 90);
        Assert.True(p.plane_addspeed > 10);
        Input.SetKey("o", true);
        Engine.Step();
        // While "o" is held, the camera moves 6.8 × 1.1 + 3 = 10.48 units ahead of the plane and
        // 1.8 up, and looks back at it.
        Near(t.position + t.forward * (6.8f * 1.1f + 3) + t.up * 1.8f, c.position);
        Near(-t.forward, c.forward);
        Input.SetKey("o", false);

        Press("space");
        float energy = p.plane_enegy;
        Press("space");
        // A second tap of space raises plane_enegy by between 1.4 and 1.5.
        Assert.InRange(p.plane_enegy - energy, 1.4f, 1.5f);
        Assert.True(p.yanjingshe_time > 0.9f);
        Assert.True(p.plane_body.transform.localEulerAngles.x < 80);
        Game.Do("wait 2");
        // The body's x rotation rises toward 80 and reaches it after 2 s.
        Assert.Equal(80, p.plane_body.transform.localEulerAngles.x, 2);

        Input.SetKey("space", true);
        while (!p.plane_out_enegy) Engine.Step();
        Assert.True(p.plane_enegy >= p.plane_enegy_max - 0.1f);
        while (p.plane_enegy > 0)
        {
            Engine.Step();
            // The lockout holds for every frame while the energy drains to 0.
            Assert.True(p.plane_out_enegy);
        }
        Assert.InRange(p.plane_addspeed, -1, 1);
        Engine.Run(0.1f);
        // Once the energy is empty, the lockout clears within 0.1 s and energy builds up again.
        Assert.False(p.plane_out_enegy);
        Assert.True(p.plane_enegy > 0);
        Assert.DoesNotContain("Exception", output.ToString());
    }

    [Fact]
    public void Machine_gun_hits_other_planes_after_travel_time_heats_and_locks_until_cold()
    {
        plane_sys p = Begin();
        // Stopping the player keeps the target straight ahead for the whole test.
        p.stop = true;
        plane_info target = Enemy(p, 0, 100);
        machinegun_sys gun = p.machinegun_sys;
        Input.SetKey("j", true);
        Engine.Step();
        // One frame adds 0.2 heat and cools by coolspeed × frame time, 1.5 / 30, so the count
        // becomes 0.2 − 0.05 = 0.15.
        Assert.Equal(0.2f - 1.5f / 30, gun.machinegun_overheat_count, 3);
        Engine.Run(0.3f);
        // Over 100 units, no round has landed within 0.3 s.
        Assert.Equal(300, target.plane_hp);
        Engine.Step();
        // In the next frame two rounds of 6 damage land together, so hp is 300 − 12 = 288.
        Assert.Equal(300 - 2 * 6, target.plane_hp);

        while (!gun.machinegun_overheat) Engine.Step();
        Engine.Run(0.4f);
        // After 0.4 s, any rounds fired before the lock have landed, so any later change in hp
        // would come from firing while locked.
        int hp = target.plane_hp;
        while (gun.machinegun_overheat) Engine.Step();
        Assert.True(gun.machinegun_overheat_count <= 0);
        // While the gun is locked, the target takes no further damage.
        Assert.Equal(hp, target.plane_hp);
        Engine.Step();
        // As soon as the heat reaches zero, the held key fires again and adds heat.
        Assert.True(gun.machinegun_overheat_count > 0);
        Input.SetKey("j", false);
        // The player's own fire never damages the player.
        Assert.Equal(p.plane_info.max_hp, p.plane_info.plane_hp);
        Assert.DoesNotContain("Exception", output.ToString());
    }

    [Fact]
    public void Shotgun_fires_fifteen_pellets_when_reloaded_with_recoil()
    {
        plane_sys p = Begin();
        p.stop = true;
        plane_info target = Enemy(p, 0, 6);
        Input.SetKey("l", true);
        Engine.Step();
        // The shot gives a recoil of −1.5 × 30 = −45, which the same frame scales by 1 − 2/30,
        // giving −42.
        Assert.Equal(-1.5f * 30 * (1 - 2f / 30), p.plane_addspeed, 3);
        Assert.Equal(300, target.plane_hp);
        Input.SetKey("l", false);
        Engine.Step();
        // At 6 units, all 15 pellets of 5 damage land, taking 75 hp.
        Assert.Equal(300 - 15 * 5, target.plane_hp);
        Press("l");
        Engine.Run(0.2f);
        // A press 0.2 s after the shot does nothing while the gun reloads.
        Assert.Equal(300 - 15 * 5, target.plane_hp);
        Engine.Run(1.7f);
        Press("l");
        Engine.Step();
        // After about 2 s in total the gun has reloaded and a second volley lands.
        Assert.Equal(300 - 30 * 5, target.plane_hp);
        Engine.Run(2);
        Press("joystick button 3");
        Engine.Step();
        // Joystick button 3 also fires the shotgun.
        Assert.Equal(300 - 45 * 5, target.plane_hp);
        // No shotgun shot creates an object tagged as a missile.
        Assert.Empty(GameObject.FindGameObjectsWithTag("missile"));
        Assert.DoesNotContain("Exception", output.ToString());
    }

    [Fact]
    public void Sniper_mode_zooms_and_damps_steering_then_one_shot_with_bullet_recoil_and_reload()
    {
        plane_sys p = Begin();
        p.stop = true;
        plane_info target = Enemy(p, 0, 100);
        cam_sys cam = Camera.main.GetComponent<cam_sys>();
        Press("k");
        Assert.True(cam.sniper_mode);
        Input.SetTouches(new Touch { position = new Vector2(800, 600), phase = TouchPhase.Stationary });
        Engine.Step();
        Input.SetTouches();
        // In sniper mode, the touch at (800,600) that boosts in normal flight does not switch the
        // boost on.
        Assert.False(p.addspeed);
        Input.SetKey("left", true);
        Engine.Step();
        Input.SetKey("left", false);
        // Steering is scaled to 0.2, so a left key gives (−0.2, 0).
        Assert.Equal(new Vector2(-0.2f, 0), p.move_dir);
        Engine.Run(1);
        // In sniper mode the camera zooms to a 30-degree field of view within 1 s.
        Assert.InRange(Camera.main.fieldOfView, 30, 30.1f);

        Input.SetKey("j", true);
        Engine.Step();
        Input.SetKey("j", false);
        Assert.False(cam.sniper_mode);
        // Firing leaves sniper mode and gives a recoil of −30 × (1 − 2/30) = −28.
        Assert.Equal(-30 * (1 - 2f / 30), p.plane_addspeed, 3);
        GameObject bullet = GameObject.Find("bullet(Clone)");
        Assert.NotNull(bullet);
        Engine.Run(0.2f - 1 / 30f);
        Assert.Equal(300, target.plane_hp);
        Engine.Step();
        // The bullet lands exactly 0.2 s after the shot, six frames minus one plus one, and deals
        // 60 damage.
        Assert.Equal(300 - 60, target.plane_hp);
        // After the hit the bullet carries on past the target instead of stopping.
        Assert.True(bullet.transform.position.z > target.transform.position.z);
        Assert.Contains("+++ sniper_sys", output.ToString());
        Press("k");
        // While the rifle reloads, pressing "k" does not bring back sniper mode.
        Assert.False(cam.sniper_mode);
        Engine.Run(1.8f);
        // The bullet has been removed 2 s after the shot.
        Assert.True(bullet == null);
        Assert.DoesNotContain("Exception", output.ToString());
    }

    [Fact]
    public void Missiles_fire_a_volley_that_homes_and_hits_an_enemy_once_each_then_reload()
    {
        plane_sys p = Begin();
        p.stop = true;
        plane_info target = Enemy(p, 0, 40);
        var missiles = new List<missile>();
        var times = new List<float>();
        Input.SetKey("i", true);
        // Over 30 frames, each missile is recorded with the time it first appears.
        for (int i = 0; i < 30; i++)
        {
            Engine.Step();
            Input.SetKey("i", false);
            foreach (GameObject m in GameObject.FindGameObjectsWithTag("missile"))
                if (!missiles.Contains(m.GetComponent<missile>()))
                {
                    missiles.Add(m.GetComponent<missile>());
                    times.Add(Time.time);
                    // Missiles launch on alternating sides: odd-numbered ones at x > 0.29 and
                    // even-numbered ones at x < −0.29.
                    Assert.True(m.transform.position.x * (missiles.Count % 2 == 1 ? 1 : -1) > 0.29f);
                }
        }
        Assert.Equal(4, missiles.Count);
        // A single press fires four missiles about 0.16 s apart.
        for (int i = 1; i < 4; i++) Assert.InRange(times[i] - times[i - 1], 0.15f, 0.17f);
        Assert.All(missiles, m => Assert.Same(target.gameObject, m.target));
        Engine.Run(1.5f);
        Assert.All(missiles, m => Assert.True(m == null));
        // All four missiles hit once each, taking 4 × 60 hp and leaving 60.
        Assert.Equal(300 - 4 * 60, target.plane_hp);

        Press("i");
        Assert.Empty(GameObject.FindGameObjectsWithTag("missile"));
        Engine.Run(4.5f);
        Press("i");
        // A press during reload fires nothing, and after 4.5 s one press fires exactly one
        // missile.
        Assert.Single(GameObject.FindGameObjectsWithTag("missile"));
        Assert.DoesNotContain("Exception", output.ToString());
    }
}
