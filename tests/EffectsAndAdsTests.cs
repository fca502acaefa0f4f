/*
 * Smoke-test the battle and menu scenes for their visual effects, their scenery and the battle's
 * ad calls, driving each scene frame by frame with Engine and checking scene objects and the
 * logged output. The tests do not depend on each other, because each one starts its own scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EffectsAndAdsTests
{
    [Fact]
    public void Effects_clone_active_templates_smoke_trails_fly_and_vanish_and_the_scenery_is_picked()
    {
        Play.Start("ingame");
        Engine.Step();
        // The effect templates on the object tagged "explo" must stay inactive, so that only their
        // clones ever show.
        var effects = GameObject.FindWithTag("explo").GetComponent<explosion_manager>();
        Assert.All(new[] { effects.smoke_trail, effects.explosion_big, effects.spark }, t => Assert.False(t.activeSelf));
        // The second argument sets how many smoke trails are spawned, which is why seven are
        // expected after one frame.
        effects.dead_effect(new Vector3(5, 50, 5), 7);
        Engine.Step();
        // The trails carry no tag, so they are picked out by their smork_trail component.
        smork_trail[] trails = GameObject.FindGameObjectsWithTag("Untagged").Select(o => o.GetComponent<smork_trail>()).Where(t => t != null).ToArray();
        Assert.Equal(7, trails.Length);
        foreach (string name in new[] { "explosion_big(Clone)", "smoke_big(Clone)", "spark(Clone)" })
            Assert.Equal(new Vector3(5, 50, 5), GameObject.Find(name).transform.position);
        foreach (smork_trail t in trails)
        {
            Assert.InRange(t.trailRenderer.endWidth, 1f, 7f);
            Assert.InRange(t.trailRenderer.startWidth, 0.1f, 0.6f);
            Assert.True(t.GetComponent<Rigidbody>().useGravity);
        }
        // After one frame, at least one trail must already have left the blast point, since its
        // Rigidbody is moving.
        Assert.Contains(trails, t => t.transform.position != new Vector3(5, 50, 5));
        Engine.Run(9.1f);
        // Unity's overloaded == makes a destroyed component compare equal to null, so this checks
        // that every trail is gone by 9.1 s.
        Assert.All(trails, t => Assert.True(t == null));

        Assert.InRange(RenderSettings.fogDensity, 0.0003f, 0.0014f);
        // The fog colour must be one of the entries in back_manager.fog_color.
        Assert.Contains(RenderSettings.fogColor, Play.Find<back_manager>("back_manager").fog_color);
        // One of the two background prefabs and one of the two sky prefabs must have been cloned.
        Assert.NotNull(GameObject.Find("back0(Clone)") ?? GameObject.Find("back1(Clone)"));
        Assert.NotNull(GameObject.Find("sky0(Clone)") ?? GameObject.Find("sky1(Clone)"));
        Assert.Equal(1, Play.Find<ReflectionProbe>("reflection_probe").renderCount);
    }

    [Fact]
    public void Flame_flickers_and_the_propeller_turns()
    {
        Play.Start("ingame");
        Engine.Run(0.5f);
        // The flame and the propeller are looked up by name among the direct children of the
        // player's plane_body.
        Transform body = Play.Find<ingame_ui>("ingame_ui").player.GetComponent<plane_sys>().plane_body.transform;
        Transform flame = body.Cast<Transform>().First(t => t.name == "flame"), propeller = body.Cast<Transform>().First(t => t.name == "propeller");
        Quaternion turned = propeller.localRotation;
        Vector3 scale = flame.localScale;
        // A single frame must both turn the propeller and rescale the flame.
        Engine.Step();
        Assert.NotEqual(turned.z, propeller.localRotation.z);
        Assert.NotEqual(scale, flame.localScale);
        Assert.InRange(flame.localScale.x, 0.8f, 1.2f);
        Assert.InRange(flame.localScale.z, 0.72f, 1.8f);
    }

    [Fact]
    public void Battle_ads_turn_on_after_the_date_show_interstitials_without_a_purchase_and_revive_videos()
    {
        var output = Play.Start("ingame");
        Engine.Step();
        // Battle ads are switched on and "ad" is stored as 1.
        Assert.True(loading.showad);
        Assert.Equal(1, PlayerPrefs.GetInt("ad"));
        Assert.Contains("AdMobAndroid.requestInterstitial", output.ToString());
        ingame_ui ui = Play.Find<ingame_ui>("ingame_ui");
        // While "didiap" is 1, the interstitial must not be displayed.
        PlayerPrefs.SetInt("didiap", 1);
        ui.show_ad_inter();
        Assert.DoesNotContain("displayInterstitial", output.ToString());
        PlayerPrefs.SetInt("didiap", 0);
        ui.show_ad_inter();
        ui.show_ad_inter();
        // Two calls with "didiap" at 0 produce exactly one display line.
        Assert.Single(output.ToString().Split('\n'), l => l.Contains("displayInterstitial"));

        AdVedioCallBack.Instance.Request(AdVedioCallBack.Video.REVIVE);
        Engine.Step();
        // The revive request shows the video with id 21 and then reaches the end callback.
        Assert.Contains("ShowVideoAd 21", output.ToString());
        Assert.Contains("Adunion4Unity.EndCallback", output.ToString());
    }
}

public class MenuSceneryTests
{
    [Fact]
    public void Menu_scenery_spins_slowly_the_camera_shakes_near_its_start_and_the_mask_fades()
    {
        Play.Start("mainbar");
        Engine.Step();
        Transform camera = GameObject.Find("Main Camera").transform, cloud = GameObject.Find("earth_cloud").transform;
        Transform back = GameObject.Find("back").transform, plane = GameObject.Find("back_plane").transform;
        Vector3 start = camera.position;
        float cloudY = cloud.eulerAngles.y;
        Quaternion backTurn = back.rotation, planeTurn = plane.rotation;
        mask_effect mask = Play.Find<mask_effect>("mask");
        Material look = mask.GetComponent<Renderer>().material;
        Assert.Equal(1f, look.color.a);
        mask.bright();
        Engine.Run(0.5f);
        // The cloud turns 1 degree in 0.5 s, which is 2 degrees per second, checked to two
        // decimals.
        Assert.Equal(cloudY + 1, cloud.eulerAngles.y, 2);
        Assert.NotEqual(backTurn.y, back.rotation.y);
        Assert.NotEqual(planeTurn, plane.rotation);
        Assert.NotEqual(start, camera.position);
        // The camera shakes but stays within 0.2 units of its starting position.
        Assert.True((camera.position - start).magnitude < 0.2f);
        // After bright(), the mask's alpha goes from 1 to 0.25 in 0.5 s and reaches 0 after
        // another 0.5 s.
        Assert.Equal(0.25f, look.color.a, 2);
        Engine.Run(0.5f);
        Assert.Equal(0f, look.color.a);
    }
}
