/*
 * Builds the menu scene: the plane prefabs under an inactive holder, a camera with a mask, one
 * "mainbar" object carrying the shop, charge-reward and free-coin scripts with their buttons and
 * labels as children, an ad camera, the hangar's al object, and the earth and background objects
 * with their scripts. Each script reaches its objects only through the fields set here.
 */
using UnityEngine;

public static partial class Scenes
{
    /// <summary>The menu: shop, charge rewards, free coins, the ad camera, the hangar and the globe.</summary>
    static void Mainbar()
    {
        Transform holder = Inactive(Obj("prefabs")).transform;
        GameObject[] planes = PlanePrefabs(holder);

        GameObject camera = Obj("Main Camera", null, 0, 3, -12);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<cam_effect>();
        GameObject mask = Obj("mask", camera.transform, 0, 0, 1);
        mask.AddComponent<Renderer>();
        mask.AddComponent<mask_effect>();

        GameObject menu = Obj("mainbar");
        Transform ui = menu.transform;
        menu.AddComponent<mainbar_ui>();
        iap_con shop = menu.AddComponent<iap_con>();
        shop.iap_id = new[] { "coin_10000", "coin_29000", "coin_50000", "coin_100000", "coin_250000", "coin_500000",
            "one_999", "one_1999", "one_4999", "one_9999", "ac_time_499", "ac_time_999", "ac_time_1999" };
        shop.product_key = "menu_store_key";
        shop.button_one_999 = Obj("button_one_999", ui);
        shop.button_one_1999 = Obj("button_one_1999", ui);
        shop.button_one_4999 = Obj("button_one_4999", ui);
        shop.button_one_9999 = Obj("button_one_9999", ui);
        event_con rewards = menu.AddComponent<event_con>();
        // need and reward pair by index into four tiers: tier 2 asks a charge of 50 and pays
        // 70000, with collect_button2 and collect_state2.
        int[] need = { 5, 20, 50, 100 }, reward = { 5000, 25000, 70000, 150000 };
        rewards.event_collect = new event_collect[need.Length];
        for (int i = 0; i < need.Length; i++)
            rewards.event_collect[i] = new event_collect
            {
                charge_need = need[i], reward_amount = reward[i],
                collect_button = Obj("collect_button" + i, ui), collect_state_uilabel = Label("collect_state" + i, ui)
            };
        rewards.charged_amount_uilabel = Label("charged_amount", ui);
        free_coin_con free = menu.AddComponent<free_coin_con>();
        free.next_time_uilabel = Label("next_time", ui);
        free.free_coin_button = Obj("free_coin_button", ui);
        Label("free_coin_label", free.free_coin_button.transform);

        GameObject adcam = Obj("ad_camera", null, 0, 100, 0);
        adcam.AddComponent<Camera>();
        lduniad ad = adcam.AddComponent<lduniad>();
        ad.lduniad_url = "http://127.0.0.1:8090/lduniad";
        ad.game_platform = "android";
        ad.uicamera = Obj("ui_camera").AddComponent<UICamera>();
        ad.ad_plane = Inactive(Obj("ad_plane", adcam.transform, 0, 0, 5));
        // A 16:9 collider, 8 wide and 4.5 high; the close button at (3.6, 1.9) lies 0.4 and 0.35
        // inside its top-right corner (half extents 4 and 2.25), just in front at z -0.1.
        ad.ad_plane.AddComponent<BoxCollider>().size = new Vector3(8, 4.5f, 0.1f);
        ad.close_button = Obj("close_button", ad.ad_plane.transform, 3.6f, 1.9f, -0.1f);
        ad.close_button.AddComponent<SphereCollider>().radius = 0.3f;

        al hangar = Obj("al").AddComponent<al>();
        // player_all is the same array PlanePrefabs returned.
        hangar.player_all = planes;
        hangar.plane_org = Obj("plane_org", null, 0, 1, 0);

        GameObject earth = Obj("earth", null, 0, -60, 80);
        earth.AddComponent<earth_rot>();
        Obj("earth_cloud", earth.transform).AddComponent<earth_cloud>();
        Obj("back").AddComponent<back_rot>();
        Obj("back_plane").AddComponent<back_plane_rot>();
    }
}
