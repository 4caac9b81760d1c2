using UnityEngine;

/// <summary>
/// Access to the Android side: the current activity of the Unity player.
/// </summary>
public class TSAndroidPlugin
{
    public static AndroidJavaObject GetCurrentActivity()
    {
        using (AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            return player.GetStatic<AndroidJavaObject>("currentActivity");
        }
    }
}
