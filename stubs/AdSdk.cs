// Stand-in for the ad/payment SDK (Adunion4Unity, AdVedioCallBack, AdPayCallback), not rebuilt:
// each call prints one line. A video plays at once and the callback set next is its reward. Pay
// answers unpaid unless a test's own call has set paid; CheckVideo is true once for each pending
// SDK request, which the host's input script (`video NAME`) or a test makes.
using System;
using System.Collections.Generic;

public class Adunion4Unity
{
    public static Adunion4Unity Instance = new Adunion4Unity();
    public static int score;
    /// <summary>Only a test switches the stand-in to paid.</summary>
    public bool paid;

    static void Say(string call) => Console.WriteLine("Adunion4Unity." + call);
    public void HiddenVideoIcon() => Say("HiddenVideoIcon");
    public void ShowEndIcon() => Say("ShowEndIcon " + score);
    public void HideGameAd() => Say("HideGameAd");
    public void ShowFirstIcon() => Say("ShowFirstIcon");
    public void CloseBanner() => Say("CloseBanner");
    public void EndCallback() => Say("EndCallback");
    public void MIGCallback() => Say("MIGCallback");
    public void FKCallback() => Say("FKCallback");
    public void Toast(string message) => Say("Toast " + message);

    public void ShowVideoAd(string id)
    {
        Say("ShowVideoAd " + id + ": played");
        AdVedioCallBack.Instance.rewardDue = true;
    }

    public void Pay(int id)
    {
        Say("Pay " + id + (paid ? ": paid" : ": unpaid"));
        AdPayCallback.Instance.paidId = paid ? id : (int?)null;
    }
}

public class AdVedioCallBack
{
    public enum Video { REVIVE, mig, fyber }
    public static AdVedioCallBack Instance = new AdVedioCallBack();
    internal bool rewardDue;
    readonly List<Video> requests = new List<Video>();

    /// <summary>A pending video request from the SDK, made by the host; nothing in the game makes one.</summary>
    public void Request(Video video) => requests.Add(video);
    public bool CheckVideo(Video video) => requests.Remove(video);
    public void DoDelay(string seconds) => Console.WriteLine("AdVedioCallBack.DoDelay " + seconds);

    public void SetCallback(Action callback)
    {
        Console.WriteLine("AdVedioCallBack.SetCallback");
        if (!rewardDue) return;
        rewardDue = false;
        callback();
    }
}

public class AdPayCallback
{
    public static AdPayCallback Instance = new AdPayCallback();
    internal int? paidId;

    public void SetCallback(Action<int> callback)
    {
        Console.WriteLine("AdPayCallback.SetCallback");
        if (paidId is int id)
        {
            paidId = null;
            callback(id);
        }
    }
}
