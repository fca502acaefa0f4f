/*
 * Drive the main menu scene: the hangar model and the globe, the shop's paid packs, the charge
 * rewards, free coins through videos and interstitials, and the ad camera, whose house ads come
 * from a local HTTP server. Tests reach components through Play.Find and steer them with Game.Do
 * commands, which send messages and inject input. They check PlayerPrefs, the active state of
 * buttons and the lines logged to the scene's output writer.
 */
using System;
using System.Buffers.Binary;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void Hangar_shows_the_chosen_plane_muted_stopped_without_trails_and_a_drag_turns_the_globe()
    {
        Play.Start("mainbar");
        al hangar = Play.Find<al>("al");
        Engine.Step();
        // Both plane 0 and plane 1 are requested in the same frame, and only the last one may stay
        // in the hangar.
        Game.Do("send al born_plane 0");
        Game.Do("send al born_plane 1");
        Engine.Step();
        Transform org = hangar.plane_org.transform;
        Assert.Equal(1, org.childCount);
        GameObject shown = org.GetChild(0).gameObject;
        Assert.Equal("plane1(Clone)", shown.name);
        // The hangar model is shown at twice its normal scale.
        Assert.Equal(2f, shown.transform.localScale.x, 3);
        Assert.False(shown.GetComponent<ai_sys>().enabled);
        Assert.True(shown.GetComponent<plane_sys>().stop);
        Assert.All(shown.GetComponentsInChildren<AudioSource>(), a => Assert.Equal(0f, a.volume));
        Assert.All(shown.GetComponentsInChildren<TrailRenderer>(), t => Assert.False(t.enabled));
        // Trails must exist on the model so that the disabled check above has something to test.
        Assert.NotEmpty(shown.GetComponentsInChildren<TrailRenderer>());

        earth_rot globe = Play.Find<earth_rot>("earth");
        float y = globe.transform.eulerAngles.y;
        // The drag moves 360 pixels to the right, which must set the globe spinning faster than
        // 10.
        Game.Do("drag 640 360 1000 360 1");
        float spin = globe.rot_speed;
        Assert.True(spin > 10, "spin " + spin);
        Assert.NotEqual(y, globe.transform.eulerAngles.y);
        Engine.Run(1);
        // Without input the spin slows to less than half its start within 1 s, but does not stop.
        Assert.InRange(globe.rot_speed, 0.01f, spin / 2);
    }

    [Fact]
    public void Shop_inits_the_store_and_only_a_paid_pack_gives_coins_records_it_and_unlocks_the_next_packs()
    {
        var output = Play.Start("mainbar");
        Engine.Step();
        iap_con shop = Play.Find<iap_con>("mainbar");
        Assert.Contains("GoogleIAB.init", output.ToString());
        Assert.True(shop.button_one_999.activeSelf && shop.button_one_1999.activeSelf);
        // At first only the two cheapest pack buttons are shown.
        Assert.False(shop.button_one_4999.activeSelf || shop.button_one_9999.activeSelf);

        Game.Do("send mainbar iap_con_do_iap 6");
        // An unpaid purchase adds no coins and leaves the pack button in place.
        Assert.Contains("Adunion4Unity.Pay 6: unpaid", output.ToString());
        Assert.Equal(0, PlayerPrefs.GetInt("money"));
        Assert.True(shop.button_one_999.activeSelf);

        Adunion4Unity.Instance.paid = true;
        Game.Do("send mainbar iap_con_do_iap 6");
        Assert.Equal(100000, PlayerPrefs.GetInt("money"));
        // The first paid pack adds 100000 coins and hides its button, while the higher packs stay
        // hidden.
        Assert.False(shop.button_one_999.activeSelf);
        Assert.False(shop.button_one_4999.activeSelf);
        Game.Do("send mainbar iap_con_do_iap 7");
        Assert.Equal(300000, PlayerPrefs.GetInt("money"));
        // The second pack adds 200000 coins and brings the charged total to 30, from 10 plus 20.
        Assert.Equal(30, PlayerPrefs.GetInt("iap_count"));
        Assert.Equal(1, PlayerPrefs.GetInt("didiap"));
        Assert.False(shop.button_one_1999.activeSelf);
        // Once both cheap packs have been bought, the two higher packs are shown.
        Assert.True(shop.button_one_4999.activeSelf && shop.button_one_9999.activeSelf);
        string o = output.ToString();
        // A charged total of 30 marks reward row 1 as available in the refreshed labels.
        Assert.Contains("label collect_state1: AVAILABEL\nlabel charged_amount: 30 $", o);
        Assert.Contains("GoogleIAB.consumeProduct one_999\n", o);
        // Each purchase is consumed, with the last purchase last in the log.
        Assert.EndsWith("GoogleIAB.consumeProduct one_1999", o.Trim());
    }

    [Fact]
    public void Charge_rewards_show_each_row_by_the_total_charged_and_collect_once_for_coins()
    {
        var output = Play.Start("mainbar");
        // A total of 20 charged, with reward 0 already collected, sets the starting state of the
        // rows.
        PlayerPrefs.SetInt("iap_count", 20);
        PlayerPrefs.SetInt("event_reward0", 1);
        Engine.Step();
        Assert.Contains("label collect_state0: COLLECTED\nlabel collect_state1: AVAILABEL\n"
            + "label collect_state2: NOT AVAILABEL\nlabel collect_state3: NOT AVAILABEL\nlabel charged_amount: 20 $", output.ToString());
        event_collect[] rows = Play.Find<event_con>("mainbar").event_collect;
        // Only rows that are available and not yet collected show a collect button.
        Assert.Equal(new[] { false, true, false, false }, Array.ConvertAll(rows, r => r.collect_button.activeSelf));

        Game.Do("send mainbar event_get_reward 1");
        Assert.EndsWith("label collect_state1: COLLECTED", output.ToString().Trim());
        Assert.False(rows[1].collect_button.activeSelf);
        // Collecting row 1 gives 25000 coins and turns the row to COLLECTED.
        Assert.Equal(25000, PlayerPrefs.GetInt("money"));
    }

    [Fact]
    public void Free_coins_refresh_each_second_a_video_gives_2000_and_the_interstitial_waits_for_no_purchase()
    {
        var output = Play.Start("mainbar");
        // A stored free time 100 s in the past means the free coins are already due.
        PlayerPrefs.SetString("freetime", DateTime.Now.AddSeconds(-100).ToString());
        free_coin_con free = Play.Find<free_coin_con>("mainbar");
        Engine.Step();
        Assert.Contains("AdMobAndroid.requestInterstitial", output.ToString());
        // The button stays hidden until the first one-second refresh.
        Assert.False(free.free_coin_button.activeSelf);
        Engine.Run(1);
        Assert.Contains("label next_time: FREE COINS IN:0 s\nlabel free_coin_label: ADS+2000", output.ToString());
        Assert.True(free.free_coin_button.activeSelf);

        Game.Do("send mainbar ui_free_coin 0");
        Assert.Contains("Adunion4Unity.ShowVideoAd 20: played\nAdVedioCallBack.SetCallback\n"
            + "Adunion4Unity.Toast Congratulation! Get 2000 coins !", output.ToString());
        // Watching video 20 shows a toast and adds 2000 coins.
        Assert.Equal(2000, PlayerPrefs.GetInt("money"));

        Game.Do("send mainbar show_ad_inter");
        PlayerPrefs.SetInt("didiap", 1);
        Game.Do("send mainbar show_ad_inter");
        // The interstitial is displayed only for the call made while "didiap" was unset.
        Assert.Single(Regex.Matches(output.ToString(), "displayInterstitial"));
        // Across the start of the scene and the two calls, three interstitial requests are logged.
        Assert.Equal(3, Regex.Matches(output.ToString(), "requestInterstitial").Count);
    }

    static byte[] Png(int width)
    {
        var b = new byte[24];
        new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }.CopyTo(b, 0);
        BinaryPrimitives.WriteInt32BigEndian(b.AsSpan(16), width);
        BinaryPrimitives.WriteInt32BigEndian(b.AsSpan(20), 480);
        return b;
    }

    [Fact]
    public void Ad_camera_calls_the_sdk_shows_sdk_videos_and_runs_house_ads_from_a_server()
    {
        // Binding a listener to port 0 gets a free loopback port, which is released at once so the
        // HTTP server can take it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
        probe.Stop();
        string Row(string id, int weight, int first) =>
            $"{{\"id\":\"{id}\",\"url\":\"{url}{id}\",\"pic\":\"{url}{id}.png\",\"weight\":{weight},\"only_first\":{first}}}";
        // The ad list holds three entries: "a" with weight 0, "b" with weight 1, and "c" with
        // weight 1000, which is marked only_first.
        string list = $"{{\"time_space\":100,\"ad_info\":[{Row("a", 0, 0)},{Row("b", 1, 0)},{Row("c", 1000, 1)}]}}";
        var hits = new ConcurrentQueue<string>();
        var server = new HttpListener();
        server.Prefixes.Add(url);
        server.Start();
        Task.Run(() =>
        {
            try
            {
                while (true)
                {
                    // Calling GetContext after server.Stop throws, and the empty catch ends this
                    // loop.
                    HttpListenerContext c = server.GetContext();
                    string path = c.Request.Url.AbsolutePath;
                    hits.Enqueue(path);
                    // The root path returns the ad list. b.png reports a width of 700 and every
                    // other image a width of 800.
                    c.Response.OutputStream.Write(path == "/" ? Encoding.UTF8.GetBytes(list) : Png(path == "/b.png" ? 700 : 800));
                    c.Response.Close();
                }
            }
            catch (Exception) { }
        });
        try
        {
            var output = Play.Start("mainbar");
            lduniad ad = Play.Find<lduniad>("ad_camera");
            ad.lduniad_url = url;
            AdVedioCallBack.Instance.Request(AdVedioCallBack.Video.mig);
            AdVedioCallBack.Instance.Request(AdVedioCallBack.Video.fyber);
            Engine.Step();
            string o = output.ToString();
            // Starting the ad camera hides the game ad, shows the first icon, closes the banner
            // and sets a delay of 10.
            Assert.Contains("Adunion4Unity.HideGameAd\nAdunion4Unity.ShowFirstIcon\nAdunion4Unity.CloseBanner\nAdVedioCallBack.DoDelay 10", o);
            Assert.Contains("ShowVideoAd 22: played\nAdVedioCallBack.SetCallback\nAdunion4Unity.MIGCallback", o);
            // The two requests play videos 22 and 23, each with its own callback.
            Assert.Contains("ShowVideoAd 23: played\nAdVedioCallBack.SetCallback\nAdunion4Unity.FKCallback", o);

            Engine.Run(7);
            // Within 7 s the heavily weighted only_first entry "c", index 2, is chosen and its
            // 800-wide picture is shown.
            Assert.Equal(2, ad.cur_ad_id);
            Assert.Equal(800, ad.ad_tex.width);
            Assert.Single(Regex.Matches(output.ToString(), @"\+\+\+ show_ad"));
            Assert.True(ad.in_show && ad.ad_plane.activeSelf && !ad.uicamera.enabled);
            ad.get_next_show_ad_id();
            // After that, entry "b" is the next choice, because "a" has weight 0.
            Assert.Equal(1, ad.cur_ad_id);
            ad.StartCoroutine(ad.download_ad_tex());
            Engine.Step();
            // The 700-wide b.png is fetched but neither cached nor put in place of the current
            // picture.
            Assert.Null(lduniad.tex_cache[1]);
            Assert.Equal(800, ad.ad_tex.width);
            ad.cur_ad_id = 2;
            ad.ad_tex = null;
            ad.StartCoroutine(ad.download_ad_tex());
            // Entry 2 is already cached, so its texture comes back without waiting for a frame.
            Assert.Equal(800, ad.ad_tex.width);
            Assert.Contains("use cache tex!", output.ToString());
            // The server sees the list once, c.png once and b.png once, in that order, because
            // c.png is served from the cache the second time.
            Assert.Equal(new[] { "/", "/c.png", "/b.png" }, hits);

            Game.Do("drag 640 360 640 360 0.1");
            // A tap opens the shown ad's link, then hides the ad plane and turns the UI camera
            // back on.
            Assert.Contains($"+++ open_ad\nOpenURL {url}c", output.ToString());
            Assert.False(ad.ad_plane.activeSelf);
            Assert.True(ad.uicamera.enabled);
        }
        finally { server.Stop(); }
    }
}
