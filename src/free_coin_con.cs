/*
 * Handles rewarded-video coins and interstitial ads. Start requests an interstitial, hides the
 * button and countdown label, and stores the current time under "freetime" and "setmultitime" if
 * they are empty. It also resets "nextmulti" once 90 minutes have passed since "setmultitime".
 * Main schedules check_time each second. ui_free_coin plays a video and registers
 * VideoCallback_Free, which grants 2000 coins through ui_com_iap.
 */
using System;
using Boo.Lang.Runtime;


[Serializable]
public class free_coin_con : UnityEngine.MonoBehaviour
{
    public UILabel next_time_uilabel;
    public UnityEngine.GameObject free_coin_button;
    public virtual void Start()
    {
        this.get_ad();
        this.free_coin_button.SetActive(false);
        ((UnityEngine.Component)(this.next_time_uilabel)).gameObject.SetActive(false);
        if(String.IsNullOrEmpty(UnityEngine.PlayerPrefs.GetString("freetime")))UnityEngine.PlayerPrefs.SetString("freetime", DateTime.Now.ToString());
         
        if(String.IsNullOrEmpty(UnityEngine.PlayerPrefs.GetString("setmultitime")))UnityEngine.PlayerPrefs.SetString("setmultitime", DateTime.Now.ToString());
         
        // 5400 seconds is 90 minutes. Times are saved with DateTime.ToString and read back with
        // DateTime.Parse, both in the current culture.
        if((DateTime.Now-DateTime.Parse(UnityEngine.PlayerPrefs.GetString("setmultitime"))).TotalSeconds > 5400)UnityEngine.PlayerPrefs.SetInt("nextmulti", 0);
         
    }
    public virtual void check_time()
    {
        TimeSpan elapsed;
        elapsed = (TimeSpan)(DateTime.Now-DateTime.Parse(UnityEngine.PlayerPrefs.GetString("freetime")));
        int multi;
        multi = (int)(UnityEngine.PlayerPrefs.GetInt("nextmulti"));
        int seconds_left;
        // The wait is 35 + 15·multi² seconds minus the time since "freetime", floored at 0; with
        // multi 2 the wait is 95 s, so after 40 s the label reads 55.
        seconds_left = (int)(35+multi*multi*15-elapsed.TotalSeconds);
        if(seconds_left < 0)seconds_left = (int)(0);
         
        this.next_time_uilabel.text = "FREE COINS IN:"+seconds_left.ToString()+" s";
        this.free_coin_button.SetActive(true);
        this.free_coin_button.GetComponentInChildren<UILabel>().text = "ADS+2000";
        ((UnityEngine.Component)(this.next_time_uilabel)).gameObject.SetActive(false);
    }
    public virtual void ui_free_coin(int id)
    {
        Adunion4Unity.Instance.ShowVideoAd("20");
        // The reward callback is registered right after the video request; the coins arrive only
        // through VideoCallback_Free.
        AdVedioCallBack.Instance.SetCallback(new System.Action(VideoCallback_Free));
    }

    public virtual void get_ad()
    {
        Prime31.AdMobAndroid.requestInterstitial("YOUR_ADMOB_INTERSTITIAL_UNIT_ID");
    }
    public virtual void show_ad_inter()
    {
        // The interstitial shows only when loaded and when "didiap" is 0; iap_con sets that flag
        // after any purchase. A new interstitial is requested either way.
        if(Prime31.AdMobAndroid.isInterstitialReady()&& UnityEngine.PlayerPrefs.GetInt("didiap") == 0)Prime31.AdMobAndroid.displayInterstitial();
         
        this.get_ad();
    }
    public virtual void Main()
    {
        // check_time first runs after one second and then repeats every second.
        this.InvokeRepeating("check_time", 1, 1);
    }

    public void VideoCallback_Free()
    {
        this.gameObject.SendMessage("ui_com_iap", 2000, UnityEngine.SendMessageOptions.DontRequireReceiver);
        Adunion4Unity.Instance.Toast("Congratulation! Get 2000 coins !");
    }
}
