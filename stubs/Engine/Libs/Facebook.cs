// Stand-in for the Facebook SDK (FB): never logged in; Graph API calls are answered with
// an error a frame later; app events are recorded in FB.AppEvents.Logged and printed.
using System.Collections.Generic;
using LibTweens;
using UnityEngine;

public delegate void FacebookDelegate(FBResult result);

public enum HttpMethod
{
    GET, POST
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
        if (callback != null)
            TweenRunner.Later(() => callback(new FBResult { Error = error }));
    }

    public static class AppEvents
    {
        public class LoggedEvent
        {
            public string Name;
            public float? Value;
            public Dictionary<string, object> Parameters;
        }

        // Every logged event, in order (a purchase is "fb_mobile_purchase" with a "currency" parameter).
        public static readonly List<LoggedEvent> Logged = new List<LoggedEvent>();

        public static void LogEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            Record(logEvent, valueToSum, parameters);
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            Dictionary<string, object> p = parameters != null ? new Dictionary<string, object>(parameters) : new Dictionary<string, object>();
            p["currency"] = currency;
            Record("fb_mobile_purchase", logPurchase, p);
        }

        static void Record(string name, float? value, Dictionary<string, object> parameters)
        {
            Logged.Add(new LoggedEvent { Name = name, Value = value, Parameters = parameters });
            string text = "";
            if (parameters != null)
                foreach (KeyValuePair<string, object> kv in parameters)
                    text += " " + kv.Key + "=" + kv.Value;
            Debug.Log("FB app event: " + name + (value.HasValue ? " " + value.Value : "") + text);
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
