/*
 * Adds a purchase's coin amount to the saved "money" integer, which counts from 0 when unset.
 */
using System;


[Serializable]
public class mainbar_ui : UnityEngine.MonoBehaviour
{
    public virtual void ui_com_iap(int coin)
    {
        UnityEngine.PlayerPrefs.SetInt("money", UnityEngine.PlayerPrefs.GetInt("money")+coin);
    }
}
