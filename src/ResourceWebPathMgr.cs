using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// The patch server's resource listing: one C_ResourceWebPath per resource kind ("dbf", "language",
/// "sound", "scenes", "character", "texture"), read from ListName under the patch server's URL. Each
/// child of the listing's root is a kind whose name is also its folder on the server:
/// <ResourcePath><DBF><FileTime Name="citizen.assetbundle" Dir="2017010100" Time="..."/></DBF>...
/// </summary>
public static class ResourceWebPathMgr
{
	public const string ListName = "ResourcePath.xml";

	private static Dictionary<string, C_ResourceWebPath> m_WebPaths = new Dictionary<string, C_ResourceWebPath>();

	/// <summary>
	/// A missing patch server setting or a failed download leaves the listing empty and logs the
	/// failure for each resource kind.
	/// </summary>
	public static IEnumerator Load(string serverURL)
	{
		m_WebPaths.Clear();
		if (string.IsNullOrEmpty(serverURL))
		{
			LoadFail(string.Empty, "no patch server setting");
			yield break;
		}
		string url = serverURL.TrimEnd('/') + "/" + ListName;
		DalvitixDebug.Log(MsgLv.ENUM_DBF, "Read resource listing: " + url);
		WWW www = new WWW(url);
		yield return www;

		if (www.error != null && www.error.Length > 0)
		{
			LoadFail(url, www.error);
			yield break;
		}

		C_ResourceControl.DownLoadSize += www.size;
		Parse(www.text, serverURL.TrimEnd('/'));
	}

	private static void LoadFail(string url, string error)
	{
		Debug.LogError("ResourceWebPathMgr: listing [" + url + "] failed: " + error);
		foreach (ENUM_GameResourceType emType in System.Enum.GetValues(typeof(ENUM_GameResourceType)))
		{
			PackingInfoMgr.CheckLoadUpdateListFail(emType, url, error);
		}
	}

	public static void Parse(string xml, string rootURL)
	{
		m_WebPaths.Clear();
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(xml);
		foreach (XmlNode node in doc.DocumentElement.ChildNodes)
		{
			if (node.NodeType != XmlNodeType.Element)
			{
				continue;
			}
			C_ResourceWebPath webPath = new C_ResourceWebPath();
			webPath.ParserFromXmlNode(node, rootURL, node.Name);
			m_WebPaths[node.Name.ToLower()] = webPath;
			DalvitixDebug.Log(MsgLv.ENUM_DBF, "Resource listing [" + node.Name + "]: " + webPath.GetSize() + " files");
		}
	}

	public static string GetPath(string GameResourceName, string FileName)
	{
		C_ResourceWebPath webPath;
		return m_WebPaths.TryGetValue(GameResourceName, out webPath) ? webPath.GetPath(FileName) : string.Empty;
	}

	public static int GetVersionInt(string GameResourceName, string FileName)
	{
		C_ResourceWebPath webPath;
		return m_WebPaths.TryGetValue(GameResourceName, out webPath) ? webPath.GetVersionInt(FileName) : 0;
	}
}
