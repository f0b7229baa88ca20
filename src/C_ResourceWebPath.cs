/*
 * Parses an XML node whose child elements each describe one remote file. For each file name it
 * keeps the full URL, the time string and the directory, and the directory also serves as the
 * version. ParserFromXmlNode must run first. The getters then look entries up by file name and
 * return an empty string, or 0 for GetVersionInt, when the name is absent.
 */
using System;
using System.Collections.Generic;
using System.Xml;

public class C_ResourceWebPath
{
    public struct FileInfo
    {
        public string Path;
        public string Time;
        public string Version;
    }

    /// <summary>
    /// Keyed by the Name attribute; when a name repeats, the first entry read is the one kept.
    /// </summary>
    private Dictionary<string, FileInfo>    m_ResourcePath = new Dictionary<string, FileInfo>();

    public C_ResourceWebPath ()
    {
    }

    public int GetSize()
    {
        if (null != m_ResourcePath)
        {
            return m_ResourcePath.Count;
        }
        
        return 0;
    }

    public bool ParserFromXmlNode(XmlNode node,string root_url,string ResourceName)
    {
        // Cleared before the null check, so even a failed parse leaves the table empty rather than
        // holding the previous entries.
        m_ResourcePath.Clear();

        if (null == node)
        {
            return false;
        }


        // 逐一取得本節點下的網址
        XmlNodeList resource_list = node.ChildNodes;
        foreach(XmlNode resource in resource_list)
        {
            // Every child must be an element; a comment or text child makes this cast throw
            // InvalidCastException.
            XmlElement        xmlresource  = (XmlElement)resource;

            // ResourcePath節點下有:		
            //	<FileTime Name="" Dir="" Time="">
            
            string strFilename      =   xmlresource.GetAttribute("Name");
            string strDir           =   xmlresource.GetAttribute("Dir");
            string strTime          =   xmlresource.GetAttribute("Time");

            // A missing Time attribute reads as an empty string; the entry is only logged and is
            // still stored.
            if(strTime.Length==0)
            {
                UnityEngine.Debug.Log("FileName[" + strFilename + "] Dir[" + strDir + "] FileTime[" + strTime + "]");
            }

            // Joins the four parts with slashes, e.g. root_url "r", ResourceName "DBF", Dir "d"
            // and Name "f" give "r/DBF/d/f".
            string strPath          =   string.Format("{0}/{1}/{2}/{3}",
                                                        root_url,               // 根目錄
                                                        ResourceName,           // 所要取的資源類型,EX:DBF
                                                        strDir,                 // 檔案路徑
                                                        strFilename);           // 檔案名稱

            // A repeated name is logged and skipped, so it never overwrites the earlier entry.
            if (m_ResourcePath.ContainsKey(strFilename))
            {
                UnityEngine.Debug.LogWarning("[" + root_url + "]ResourcePath的設定中有重覆的FileName[" + strFilename + "]");
                continue;    
            }

            FileInfo info       =   new FileInfo();
            info.Path           =   strPath;
            info.Time           =   strTime;
            info.Version        =   strDir;
            
            m_ResourcePath.Add(strFilename, info);
        }

        return true;
    }
    public string GetPath (string FileName)
    {
        if (null == m_ResourcePath)
        {
            return string.Empty;
        }
        
        if (m_ResourcePath.ContainsKey(FileName))
        {
            return m_ResourcePath[FileName].Path;
        }
        else
        {
            return string.Empty;
        }
    }

    public string GetTime(string FileName)
    {
        if (null == m_ResourcePath)
        {
            return string.Empty;
        }

        if (m_ResourcePath.ContainsKey(FileName))
        {
            return m_ResourcePath[FileName].Time;
        }
        else
        {
            return string.Empty;
        }
    }

    // 取得要下載的檔案在遠端Server的版本(以日期為版本號的Server路徑)
    public string GetVersion(string FileName)
    {
        if (null == m_ResourcePath)
        {
            return string.Empty;
        }

        if (m_ResourcePath.ContainsKey(FileName))
        {
            return m_ResourcePath[FileName].Version;
        }
        else
        {
            return string.Empty;
        }
    }

    public int GetVersionInt(string FileName)
    {
        string Version = GetVersion(FileName);

        if(Version.Length==0)
        {
            return 0;
        }

        // Dashes are removed before parsing, so a Dir of "1-2-3" becomes 123. Text that is not a
        // whole number, or that overflows int, makes TryParse leave 0.
        Version = Version.Replace("-", string.Empty);

        int iVersion = 0;
        int.TryParse(Version, out iVersion);

        return iVersion;
    }
}
