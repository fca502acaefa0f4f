/*
 * Shows rewards unlocked by total purchases. event_refresh_reward reads the running total from
 * PlayerPrefs "iap_count" and sets each event_collect entry's button and label from that total and
 * a per-entry collected flag. event_get_reward stores the flag, refreshes, and sends ui_com_iap
 * with the entry's reward amount to this GameObject. iap_con's record_iab sends
 * event_refresh_reward after each purchase.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;






[Serializable]
public class event_collect
{
    public int charge_need;
    public int reward_amount;
    public UnityEngine.GameObject collect_button;
    public UILabel collect_state_uilabel;
}
[Serializable]
public class event_con : UnityEngine.MonoBehaviour
{
    public event_collect[] event_collect;
    public UILabel charged_amount_uilabel;
    public virtual void Start()
    {
        Debug.Log("+++ Reward");
        this.event_refresh_reward();
    }
    public virtual void event_refresh_reward()
    {
        int charged = default(int);
        charged = (int)(UnityEngine.PlayerPrefs.GetInt("iap_count"));
        int i;
        i = default(int);
        for(; i < UnityScript.Lang.Extensions.get_length((System.Array)(this.event_collect)); i++) 
        {
            // Each entry is in one of three states. Below charge_need the button is hidden. At or
            // above it the button shows until collected, then hides again.
            if(this.event_collect[i].charge_need <= charged)
            {
                // The collected flag lives under "event_reward" plus the entry index; any nonzero
                // value counts as collected.
                if(UnityEngine.PlayerPrefs.GetInt(RuntimeServices.op_Addition("event_reward", i.ToString())) != 0)
                {
                    this.event_collect[i].collect_button.SetActive(false);
                    this.event_collect[i].collect_state_uilabel.text = "COLLECTED";
                }
                else
                {
                    this.event_collect[i].collect_button.SetActive(true);
                    this.event_collect[i].collect_state_uilabel.text = "AVAILABEL";
                }
                 
            }
            else
            {
                this.event_collect[i].collect_button.SetActive(false);
                this.event_collect[i].collect_state_uilabel.text = "NOT AVAILABEL";
            }
             
        }
        // The label shows the stored total followed by " $".
        this.charged_amount_uilabel.text = RuntimeServices.op_Addition(charged.ToString(), " $");
    }
    public virtual void event_get_reward(int id)
    {
        // The flag is stored before the refresh so the button hides at once. id indexes
        // event_collect and must be in range.
        UnityEngine.PlayerPrefs.SetInt(RuntimeServices.op_Addition("event_reward", id.ToString()), 1);
        this.event_refresh_reward();
        this.gameObject.SendMessage("ui_com_iap", this.event_collect[id].reward_amount, UnityEngine.SendMessageOptions.DontRequireReceiver);
    }
    public virtual void Main()
    {
    }
}
