/*
 * Plays a timed tutorial: help0 through help5 are shown one at a time and then the game moves on
 * to the main bar through the loading scene.
 */
using System;


[Serializable]
public class help : UnityEngine.MonoBehaviour
{
    public UnityEngine.GameObject help0;
    public UnityEngine.GameObject help1;
    public UnityEngine.GameObject help2;
    public UnityEngine.GameObject help3;
    public UnityEngine.GameObject help4;
    public UnityEngine.GameObject help5;
    public virtual System.Collections.IEnumerator Start()
    {
        // The flag is stored before any waiting, so leaving early still counts the tutorial as
        // seen.
        UnityEngine.PlayerPrefs.SetInt("help", 1);
        // The steps last 2, 5, 4, 10, 10, 12, 7 and 2 seconds, so the scene changes about 52
        // seconds after Start.
        yield return new UnityEngine.WaitForSeconds(2);
        this.help0.SetActive(true);
        yield return new UnityEngine.WaitForSeconds(5);
        this.help0.SetActive(false);
        this.help1.SetActive(true);
        yield return new UnityEngine.WaitForSeconds(4);
        this.help1.SetActive(false);
        this.help2.SetActive(true);
        yield return new UnityEngine.WaitForSeconds(10);
        this.help2.SetActive(false);
        this.help3.SetActive(true);
        yield return new UnityEngine.WaitForSeconds(10);
        this.help3.SetActive(false);
        this.help4.SetActive(true);
        yield return new UnityEngine.WaitForSeconds(12);
        this.help4.SetActive(false);
        this.help5.SetActive(true);
        yield return new UnityEngine.WaitForSeconds(7);
        this.help5.SetActive(false);
        yield return new UnityEngine.WaitForSeconds(2);
        if(loading.showad)Prime31.AdMobAndroid.destroyBanner();
         
        // levelname is set before loading so the loading scene can pick "mainbar" as its target.
        loading.levelname = "mainbar";
        UnityEngine.Application.LoadLevel("loading");
    }
    public virtual void Update()
    {
    }
}
