/*
 * Checks enemy AI and the camera's target markers in the "ingame" scene. Battle starts the scene,
 * saves the mission number and runs 2.1 s, so only the first enemy has been born under "al". It
 * then returns the spawner, the player plane and that enemy. Clone adds planes from the spawner's
 * templates, and Aim measures how squarely one plane faces another. Each test places planes, runs
 * the engine for set times and reads the AI or marker state.
 */
using System;
using UnityEngine;
using Xunit;

public class AiTests
{
    // Mission 0: the last wave's first enemy (plane0) is born 2 s in, the next one 3 s later.
    static (al born, GameObject player, GameObject enemy) Battle(int mission = 0)
    {
        Play.Start("ingame");
        PlayerPrefs.SetInt("mission", mission);
        Engine.Run(2.1f);
        al born = Play.Find<al>("al");
        Assert.Equal(1, born.transform.childCount);
        return (born, Play.Find<ingame_ui>("ingame_ui").player, born.transform.GetChild(0).gameObject);
    }

    static GameObject Clone(al born, int type, Vector3 position, string parent)
    {
        var plane = (GameObject)UnityEngine.Object.Instantiate(born.enemy_all[type], position, born.transform.rotation);
        // "grounp0" is the player's parent, so a clone there sides with the player, while "al"
        // puts it among the enemies.
        plane.transform.parent = GameObject.Find(parent).transform;
        return plane;
    }

    /// <summary>
    /// Gives 1 when from points straight at to, 0 when to lies square to its side, and a negative
    /// value when to is behind.
    /// </summary>
    static float Aim(GameObject from, GameObject to) =>
        Vector3.Dot(from.transform.forward, (to.transform.position - from.transform.position).normalized);

    [Fact]
    public void An_enemy_turns_toward_the_player_ahead_of_it_and_its_guns_damage_it()
    {
        var (_, player, enemy) = Battle(100);
        // The offset (90, 0, 120) is 150 units along (0.6, 0, 0.8), and the player faces that same
        // way, so it flies straight away while staying off-centre ahead of the enemy.
        player.transform.position = enemy.transform.position + new Vector3(90, 0, 120);
        player.transform.forward = new Vector3(0.6f, 0, 0.8f);
        Assert.InRange(Aim(enemy, player), 0.7f, 0.9f);
        plane_info hurt = player.GetComponent<plane_info>();
        ai_sys ai = enemy.GetComponent<ai_sys>();

        Engine.Run(2);
        Assert.Equal(1, ai.action);
        Assert.Same(player, ai.enemy);
        Assert.Equal(7f, ai.ai_level);
        Engine.Run(2.5f);
        Assert.True(Aim(enemy, player) > 0.95f);
        // At 6.6 s, 4.6 s after its birth, it points almost straight at the player (cosine above
        // 0.95) yet has not hurt it.
        Assert.Equal(hurt.max_hp, hurt.plane_hp);

        // Its attacks start 5 s after it is born; the next enemy's start 3 s after that.
        Engine.Run(2.5f);
        // At 9.1 s, 7.1 s after its birth, hits have landed, and the player keeps weapon 2 as the
        // weapon of its latest hit.
        Assert.True(hurt.plane_hp < hurt.max_hp);
        Assert.Equal(2, hurt.enemy_weapon);
    }

    [Fact]
    public void With_no_target_ahead_the_enemy_takes_the_nearest_one_behind_it()
    {
        var (born, player, enemy) = Battle();
        player.transform.position = enemy.transform.position + new Vector3(0, 0, -100);
        // A farther team mate of the player comes later in the tag list.
        Clone(born, 0, enemy.transform.position + new Vector3(20, 0, -150), "grounp0");
        // The player is 100 units away and the clone about 151 (the square root of 20² + 150²), so
        // distance decides rather than list order.
        Engine.Run(1);
        ai_sys ai = enemy.GetComponent<ai_sys>();
        Assert.Same(player, ai.enemy);
        Assert.InRange(ai.enemy_dis, 99, 101);
    }

    [Fact]
    public void Markers_name_the_enemies_in_view_follow_the_boss_and_arrows_point_off_axis()
    {
        var (born, player, enemy) = Battle();
        Vector3 ahead = player.transform.position;
        enemy.transform.position = ahead + new Vector3(40, 10, 100);
        GameObject boss = Clone(born, 1, ahead + new Vector3(0, 0, 200), "al");
        boss.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        Engine.Run(0.5f);

        mark_sys marks = Play.Find<mark_sys>("Main Camera");
        dir_mark arrows = Play.Find<dir_mark>("Main Camera");
        Camera cam = Camera.main;
        Assert.Equal(new[] { null, enemy, boss }, marks.enemy);
        for (int i = 1; i < 3; i++)
        {
            GameObject mark = marks.target_point_all[i];
            Assert.Equal(marks.enemy[i].GetComponent<plane_info>().player_name, mark.GetComponentInChildren<TextMesh>().text);
            // Each marker sits on its target's viewport spot within 0.01, but only 2 units in
            // front of the camera.
            Vector3 at = cam.WorldToViewportPoint(mark.transform.position), want = cam.WorldToViewportPoint(marks.enemy[i].transform.position);
            Assert.InRange(Math.Abs(at.x - want.x) + Math.Abs(at.y - want.y), 0, 0.01f);
            Assert.Equal(2f, at.z, 3);
        }
        Assert.Equal("HAWK", marks.target_point_all[2].GetComponentInChildren<TextMesh>().text);
        Assert.Equal(marks.target_point_all[2].transform.position, marks.boss_mark.transform.position);
        Vector3 hidden = new Vector3(0, 700, 0);
        // Arrow slots 0 and 2 are parked 700 units up, out of sight, and slot 1 is 2 units ahead.
        Assert.Equal(hidden, arrows.dir_mark_all[0].transform.localPosition);
        Assert.Equal(new Vector3(0, 0, 2), arrows.dir_mark_all[1].transform.localPosition);
        Assert.Equal(hidden, arrows.dir_mark_all[2].transform.localPosition);

        // Behind the camera, the marker goes back to the camera and the boss marker with it.
        boss.transform.position = cam.transform.position - cam.transform.forward * 50;
        Engine.Step();
        Assert.Equal(Vector3.zero, marks.target_point_all[2].transform.localPosition);
        Assert.Equal(Vector3.zero, marks.boss_mark.transform.localPosition);
    }
}
