using UnityEngine;

/// <summary>
/// The game's log: prints through Debug.Log, with the message level in front when one is given.
/// </summary>
public static class DalvitixDebug
{
	public static void Log(string msg, params object[] args)
	{
		Debug.Log(Format(msg, args));
	}

	public static void Log(MsgLv lv, string msg, params object[] args)
	{
		Debug.Log("[" + lv + "] " + Format(msg, args));
	}

	private static string Format(string msg, object[] args)
	{
		return (args == null || args.Length == 0) ? msg : string.Format(msg, args);
	}
}
