// Stands in for the game's servers as one console program: an argument may give the client version, standard input pushes server packets.
using System;
using System.Collections.Generic;
using System.Threading;

namespace ServerStandIn
{
	public static class Program
	{
		const string Help = @"commands (to every connected game client):
  sys <text>                      system message (bulletin)
  fix <type> [s1=..] [s2=..] [i1=N]   fixed-system message
                                  (type 0-4 shutdown/1 min/10 min/duplicate login/evil; 10-15 with i1 a data id)
  zone <name> <text>              zone message from role <name>
  msgbox <msgId> <caption>        simple message box (string ids)
  errbox <msgId> <errId>          error message box
  closewait                       close the wait panel
  help, quit";

		public static int Main(string[] args)
		{
			ServerOptions o = new ServerOptions { Echo = true };
			for (int i = 0; i < args.Length; i += 2)
			{
				if (args[i] != "--client-version")
				{
					Console.Error.WriteLine("unknown argument " + args[i]);
					return 2;
				}
				if (i + 1 == args.Length)
				{
					Console.Error.WriteLine(args[i] + " needs a value");
					return 2;
				}
				o.ClientVersion = args[i + 1];
			}
			ServerHost host = ServerHost.Start(o);
			Console.WriteLine(Help);
			string line;
			while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
			{
				try
				{
					Command(host, line.Trim());
				}
				catch (Exception e)
				{
					Console.WriteLine("bad command: " + e.Message);
				}
			}
			if (line == null)
			{
				// No console (e.g. started in the background): serve until the process is stopped.
				Thread.Sleep(Timeout.Infinite);
			}
			host.Stop();
			return 0;
		}

		static void Command(ServerHost host, string line)
		{
			string[] w = line.Split(new[] { ' ' }, 2);
			string rest = w.Length > 1 ? w[1].Trim() : string.Empty;
			string[] a = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			switch (w[0])
			{
			case "": break;
			case "help": Console.WriteLine(Help); break;
			case "sys": host.Push(new JSONPG_StoC_SystemMsg { emType = ENUM_SystemMsgType.ENUM_SystemMsg_Bulletin, SystemMsg = rest }); break;
			case "fix": host.Push(Fix(a)); break;
			case "zone":
				Account role = host.FindAccount(a[0]);
				host.Push(new JSONPG_StoC_ZoneMsg
				{
					iRoleDBID = role == null ? 0 : role.RoleDBID,
					strRoleName = a[0],
					SendTime = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"),
					strContent = rest.Substring(a[0].Length).Trim(),
				});
				break;
			case "msgbox": host.Push(new JSONPG_StoC_SimpleMsgBox { PKID = (int)PacketID.ENUM_JSONPG_StoC_SimpleMsgBox, iMsgID = int.Parse(a[0]), iCaption = int.Parse(a[1]) }); break;
			case "errbox": host.Push(new JSONPG_StoC_SimpleErrorMsgBox { PKID = (int)PacketID.ENUM_JSONPG_StoC_SimpleErrorMsgBox, iMsgID = int.Parse(a[0]), iErrorID = int.Parse(a[1]) }); break;
			case "closewait": host.Push(new JSONPG_SimplePacketData { PKID = (int)PacketID.ENUM_JSONPG_StoC_CloseWaitPanel }); break;
			default: Console.WriteLine("unknown command; help lists them"); break;
			}
		}

		static JSONPG_StoC_FixSystemMsg Fix(string[] a)
		{
			Dictionary<string, string> kv = new Dictionary<string, string>();
			for (int i = 1; i < a.Length; i++)
			{
				string[] pair = a[i].Split(new[] { '=' }, 2);
				kv[pair[0]] = pair[1];
			}
			Func<string, string> s = k => kv.ContainsKey(k) ? kv[k] : string.Empty;
			Func<string, int> n = k => kv.ContainsKey(k) ? int.Parse(kv[k]) : 0;
			return new JSONPG_StoC_FixSystemMsg
			{
				emType = (ENUM_FixSystemMsgType)int.Parse(a[0]),
				str1 = s("s1"), str2 = s("s2"),
				iArgu1 = n("i1"),
			};
		}
	}
}
