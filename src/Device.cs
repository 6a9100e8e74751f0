/*
 * Android helpers that go through Unity's Java bridge. CheckAppInstalled asks the current
 * activity's PackageManager for a launch intent for the package id and reports true only if one
 * comes back. ShareText builds an ACTION_SEND plain-text intent with a subject and body, wraps it
 * in a chooser, and starts it from the current Unity activity.
 */
using System;
using UnityEngine;


public static class Device
{
    public static bool CheckAppInstalled(string id)
    {
        // The call goes straight to the Android path; no platform branch is taken.
        return CheckAppInstalledAndroid(id);
    }


    private static bool CheckAppInstalledAndroid(string bundleId)
    {
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
        Debug.Log(" ********LaunchOtherApp ");
        AndroidJavaObject launchIntent = null;

        try
        {
            // getLaunchIntentForPackage returns null when the package is absent or has no launcher
            // activity, so both cases read as not installed. An exception is logged and treated
            // the same way.
            launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleId);
        }
        catch(Exception e)
        {
            UnityEngine.Debug.Log("exception" + e.Message);
        }
        if (launchIntent == null)
        {
            return false;
        }
        return true;
    }

    public static void ShareText(string title, string body)
    {
        // 인텐트 생성.

        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");



        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");

        // 인텐트에 `ACTION_SEND` 액션과 `TEXT` 타입 설정.

        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

        // The Intent setters return the Intent, so they are called with an AndroidJavaObject
        // return type.
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");

        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), title);

        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), body);



        // 앱 실행 쓰레드 가져오기.

        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");



        // createChooser 메소드 생성.

        // 타이틀은 고정 텍스트.

        AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share");

        

        // The chooser lets the user pick which app receives the text; startActivity runs it on the
        // activity Unity is hosted in.
        currentActivity.Call("startActivity", jChooser);
    }
}
