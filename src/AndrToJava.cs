/*
 * Forwards requests to the current Android activity. Each request method looks up
 * UnityPlayer.currentActivity over JNI and calls a Java method on it by name. rewardVedioCab
 * raises OnAdRewarded, which GameManagerScript subscribes to.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class AndrToJava : MonoBehaviour
{
    public static AndrToJava Instance;
    public EventHandler<EventArgs> OnAdRewarded;
    public string rewardResult = "success";

    void Start()
    {
        // Instance is null until this runs, so GameManagerScript.Start needs this object started
        // first. The object is kept across scene loads.
        DontDestroyOnLoad(this);
        Instance = this;
    }

    public void quitGame()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("UnityExit");
    }

    public void showRewardAD()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("showRewardVedioAD");
    }

    public void rewardVedioCab(string result)
    {
        Debug.Log("rewardVedioCab");
        OnAdRewarded(this, null);
    }

    public void showInsertAD()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("showInsertAD");
    }


    public void checkPermission()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("checkPermission");
    }
}
