// Stand-in for the Facebook SDK (FB): logged out unless a test called TestLogIn(user id); a logged-in user's
// picture request is answered a frame later with a blank texture named by the user id asked for, every other
// Graph API call with an error; app events are printed.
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
    internal static string s_UserId;

    public static bool IsLoggedIn
    {
        get { return s_UserId != null; }
    }

    public static string UserId
    {
        get { return s_UserId ?? ""; }
    }

    // Test control: this user is logged in until the engine resets.
    public static void TestLogIn(string userId)
    {
        s_UserId = userId;
    }

    // The login dialog cannot be shown here: the answer is an error and the user stays logged out.
    public static void Login(string scope, FacebookDelegate callback)
    {
        Answer(callback, "login is not available");
    }

    public static void API(string query, HttpMethod method, FacebookDelegate callback)
    {
        if (!IsLoggedIn || !query.Contains("/picture"))
        {
            Answer(callback, "not available");
            return;
        }
        Texture2D picture = new Texture2D();
        picture.name = query.Split('/')[1];
        TweenRunner.Later(() => callback(new FBResult { Texture = picture }));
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
