// Stand-in for the Facebook SDK (FB): never logged in; Graph API calls are answered with
// an error a frame later; app events are printed.
using System.Collections.Generic;
using LibTweens;
using UnityEngine;

public delegate void FacebookDelegate(FBResult result);

public enum HttpMethod
{
    GET
}

public class FBResult
{
    public string Text = "";
    public string Error;
    public Texture2D Texture;
}

public static class FB
{
    public static bool IsLoggedIn
    {
        get { return false; }
    }

    public static string UserId
    {
        get { return ""; }
    }

    // The login dialog cannot be shown here: the answer is an error and the user stays logged out.
    public static void Login(string scope, FacebookDelegate callback)
    {
        Answer(callback, "login is not available");
    }

    public static void API(string query, HttpMethod method, FacebookDelegate callback)
    {
        Answer(callback, "not logged in");
    }

    static void Answer(FacebookDelegate callback, string error)
    {
        TweenRunner.Later(() => callback(new FBResult { Error = error }));
    }

    public static class AppEvents
    {
        public static void LogEvent(string logEvent)
        {
            Debug.Log("FB app event: " + logEvent);
        }

        // Printed as "fb_mobile_purchase <amount> currency=<currency>" and the other parameters.
        public static void LogPurchase(float logPurchase, string currency, Dictionary<string, object> parameters)
        {
            string text = " currency=" + currency;
            foreach (KeyValuePair<string, object> kv in parameters)
                text += " " + kv.Key + "=" + kv.Value;
            Debug.Log("FB app event: fb_mobile_purchase " + logPurchase + text);
        }
    }
}

public class FB_friends_data
{
}

public class FB_friends_paging
{
}

public class FB_app_installed_data
{
}

public class FB_app_installed_paging
{
}
