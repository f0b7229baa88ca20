using UnityEngine;

/// <summary>
/// Calls into the device's own plug-in.
/// </summary>
public static class PluginSystem
{
    public static void OpenGooglePlay(string url)
    {
        new AndroidJavaObject("com.dalvitix.plugin.PluginSystem").CallStatic("OpenGooglePlay", url);
    }
}
