// Stand-in for device plug-ins: NPBinding's bundle identifier, the Android account reader (PastelStudios) and its accounts.
using System.Collections.Generic;

public static class NPBinding
{
    public static class Utility
    {
        // The installed app's bundle identifier.
        public static string GetBundleIdentifier()
        {
            return "com.example.project2";
        }
    }
}

namespace PastelStudios.Unity.Plugin
{
    public class Account
    {
        readonly string m_Email;
        readonly string m_Type;

        public Account(string email, string type)
        {
            m_Email = email;
            m_Type = type;
        }

        public string getEmail()
        {
            return m_Email;
        }

        public string getType()
        {
            return m_Type;
        }
    }

    public static class AndroidAccountReader
    {
        // The accounts on the device (settable; none by default). Google accounts have type "com.google".
        public static readonly List<Account> Accounts = new List<Account>();

        public static List<Account> getAccountEmails()
        {
            return new List<Account>(Accounts);
        }
    }
}
