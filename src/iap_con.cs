/*
 * Sells coin packs through a payment call. Start initialises Google in-app billing with
 * product_key and sets which offer buttons are visible. iap_con_do_iap requests payment for slot
 * id and registers VideoCallback_Pay, which turns id back into iap_id[id] for iap_con_finish_iap.
 * That method grants coins through ui_com_iap and adds to "iap_count". It also sets one-time
 * flags, marks "didiap", refreshes buttons here and in other listeners, and consumes the product.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;







[Serializable]
public class iap_con : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// The order of iap_id gives each index its meaning. Indices 0–5 are repeatable packs, 6–9 are
    /// one-time offers with flags, and 10–12 set "ac_time" flags.
    /// </summary>
    public string[] iap_id;
    public string product_key;
    public bool isready;
    public UnityEngine.GameObject button_one_999;
    public UnityEngine.GameObject button_one_1999;
    public UnityEngine.GameObject button_one_4999;
    public UnityEngine.GameObject button_one_9999;
    public virtual void Start()
    {
        Debug.Log("+++ IAP Start");
        this.isready = false;
        Prime31.GoogleIAB.init(this.product_key);
        this.refresh_iab_button();
        this.iap_con_ready();
    }
    public virtual void iap_con_ready()
    {
        // isready becomes true straight after init and the button refresh, without waiting on any
        // billing result.
        this.isready = true;
    }
    public virtual void iap_con_do_iap(int id)
    {
        MonoBehaviour.print(RuntimeServices.op_Addition("try buy ", this.iap_id[id]));
        Debug.Log(RuntimeServices.op_Addition("+++ try buy ", this.iap_id[id]));
        Adunion4Unity.Instance.Pay(id);
        AdPayCallback.Instance.SetCallback(new System.Action<int>(VideoCallback_Pay));
    }

    public virtual void iap_con_finish_iap(String productId)
    {
        int index;
        // index starts at 99, which matches no branch, so an unknown product grants nothing; the
        // loop does not stop early, so a duplicated id resolves to its last match.
        index = (int)(99);
        int i;
        i = default(int);
        for(; i < UnityScript.Lang.Extensions.get_length((System.Array)(this.iap_id)); i++) 
        {
            if(productId == this.iap_id[i])index = (int)(i);
             
        }
         
        // Each branch sends a coin amount and a spend amount to record_iab. Index 1 gives 29000
        // coins and adds 5 to "iap_count"; index 6 gives 100000 coins, adds 10, and sets
        // "one_999".
        if(index == 0)
        {
            this.gameObject.SendMessage("ui_com_iap", 10000, UnityEngine.SendMessageOptions.DontRequireReceiver);
            this.record_iab(2);
        }
        else
        {
            if(index == 1)
            {
                this.gameObject.SendMessage("ui_com_iap", 29000, UnityEngine.SendMessageOptions.DontRequireReceiver);
                this.record_iab(5);
            }
            else
            {
                if(index == 2)
                {
                    this.gameObject.SendMessage("ui_com_iap", 50000, UnityEngine.SendMessageOptions.DontRequireReceiver);
                    this.record_iab(10);
                }
                else
                {
                    if(index == 3)
                    {
                        this.gameObject.SendMessage("ui_com_iap", 100000, UnityEngine.SendMessageOptions.DontRequireReceiver);
                        this.record_iab(20);
                    }
                    else
                    {
                        if(index == 4)
                        {
                            this.gameObject.SendMessage("ui_com_iap", 250000, UnityEngine.SendMessageOptions.DontRequireReceiver);
                            this.record_iab(50);
                        }
                        else
                        {
                            if(index == 5)
                            {
                                this.gameObject.SendMessage("ui_com_iap", 500000, UnityEngine.SendMessageOptions.DontRequireReceiver);
                                this.record_iab(100);
                            }
                            else
                            {
                                if(index == 6)
                                {
                                    this.gameObject.SendMessage("ui_com_iap", 100000, UnityEngine.SendMessageOptions.DontRequireReceiver);
                                    // The one-time flags set in branches 6–9 are what
                                    // refresh_iab_button reads to hide the matching buttons.
                                    UnityEngine.PlayerPrefs.SetInt("one_999", 1);
                                    this.record_iab(10);
                                }
                                else
                                {
                                    if(index == 7)
                                    {
                                        this.gameObject.SendMessage("ui_com_iap", 200000, UnityEngine.SendMessageOptions.DontRequireReceiver);
                                        UnityEngine.PlayerPrefs.SetInt("one_1999", 1);
                                        this.record_iab(20);
                                    }
                                    else
                                    {
                                        if(index == 8)
                                        {
                                            this.gameObject.SendMessage("ui_com_iap", 500000, UnityEngine.SendMessageOptions.DontRequireReceiver);
                                            UnityEngine.PlayerPrefs.SetInt("one_4999", 1);
                                            this.record_iab(50);
                                        }
                                        else
                                        {
                                            if(index == 9)
                                            {
                                                this.gameObject.SendMessage("ui_com_iap", 1000000, UnityEngine.SendMessageOptions.DontRequireReceiver);
                                                UnityEngine.PlayerPrefs.SetInt("one_9999", 1);
                                                this.record_iab(100);
                                            }
                                            else
                                            {
                                                if(index == 10)
                                                {
                                                    this.gameObject.SendMessage("ui_com_iap", 55000, UnityEngine.SendMessageOptions.DontRequireReceiver);
                                                    UnityEngine.PlayerPrefs.SetInt("ac_time_499", 1);
                                                    this.record_iab(5);
                                                }
                                                else
                                                {
                                                    if(index == 11)
                                                    {
                                                        this.gameObject.SendMessage("ui_com_iap", 110000, UnityEngine.SendMessageOptions.DontRequireReceiver);
                                                        UnityEngine.PlayerPrefs.SetInt("ac_time_999", 1);
                                                        this.record_iab(10);
                                                    }
                                                    else
                                                    {
                                                        if(index == 12)
                                                        {
                                                            this.gameObject.SendMessage("ui_com_iap", 215000, UnityEngine.SendMessageOptions.DontRequireReceiver);
                                                            UnityEngine.PlayerPrefs.SetInt("ac_time_1999", 1);
                                                            this.record_iab(20);
                                                        }
                                                         
                                                    }
                                                     
                                                }
                                                 
                                            }
                                             
                                        }
                                         
                                    }
                                     
                                }
                                 
                            }
                             
                        }
                         
                    }
                     
                }
                 
            }
             
        }
         
        // These last steps run for every productId, including one that matched no index.
        UnityEngine.PlayerPrefs.SetInt("didiap", 1);
        this.refresh_iab_button();
        this.gameObject.SendMessage("tl_refresh_iap_button", UnityEngine.SendMessageOptions.DontRequireReceiver);
        // Consuming the product lets the same pack be bought again.
        Prime31.GoogleIAB.consumeProduct(productId);
    }
    public virtual void refresh_iab_button()
    {
        // The 999 and 1999 offers show until bought. The 4999 and 9999 offers appear only after
        // both have been bought, and each then hides once bought itself.
        if(UnityEngine.PlayerPrefs.GetInt("one_999") == 1)this.button_one_999.SetActive(false);
        else this.button_one_999.SetActive(true);
         
        if(UnityEngine.PlayerPrefs.GetInt("one_1999") == 1)this.button_one_1999.SetActive(false);
        else this.button_one_1999.SetActive(true);
         
        if(UnityEngine.PlayerPrefs.GetInt("one_999") == 1 && UnityEngine.PlayerPrefs.GetInt("one_1999") == 1)
        {
            if(UnityEngine.PlayerPrefs.GetInt("one_4999") == 1)this.button_one_4999.SetActive(false);
            else this.button_one_4999.SetActive(true);
             
            if(UnityEngine.PlayerPrefs.GetInt("one_9999") == 1)this.button_one_9999.SetActive(false);
            else this.button_one_9999.SetActive(true);
             
        }
        else
        {
            this.button_one_4999.SetActive(false);
            this.button_one_9999.SetActive(false);
        }
         
    }
    public virtual void record_iab(int iap_amount)
    {
        // A missing key reads 0, so the first purchase starts the total from zero. event_con
        // compares this running total with its reward thresholds.
        UnityEngine.PlayerPrefs.SetInt("iap_count", UnityEngine.PlayerPrefs.GetInt("iap_count")+iap_amount);
        this.gameObject.SendMessage("event_refresh_reward", UnityEngine.SendMessageOptions.DontRequireReceiver);
    }
    public virtual void Main()
    {
    }

    public void VideoCallback_Pay(int id)
    {
        // id is the same slot passed to Pay, so it must index iap_id.
        String product = this.iap_id[id];
        this.iap_con_finish_iap(product);
    }
}
