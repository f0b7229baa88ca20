/*
 * Defines the resource database contract and a generic implementation backed by a dictionary keyed
 * by resource ID. InitDB must run before lookups, since the query methods work on the dictionary
 * it creates, and ResetDB drops that dictionary again. AddResource, CreateResource and
 * ResourceTools.Add each choose between two element types: R when the type is local, A for the
 * network. In the network case CreateResource and Add fall back to R when the packaged copy is new
 * enough.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class IResourceDB
{
    //初始化資料
    abstract public bool        InitDB(ENUM_ResourceType RType);
    /// <summary>
	/// 讀取一代表的暫存的模型，資源模式是沒有的
	/// </summary>
     virtual public void        ReleaseAssetBundle()
	{
		Debug.LogWarning("子類叨別沒有實作");
	}
	/// <summary>
	/// 解開模型的Reference
	/// </summary>
	abstract public void		ResetDB();
	//取得一筆資料
	abstract public IAssetElement GetResource(ResourceQuery Query);

    /// <summary>
    /// 取回需要再下載的資料
    /// </summary>
    abstract public void GetNeedReDownLoadAsset(List<IAssetElement> pList);
    //要求加下暫存的資料
    abstract public void GetPreLoadAsset(List<IAssetElement> pList);
    abstract public int GetPreLoadAssetSize();


    #region 工具
    /// <summary>
    /// 增加新的資源
    /// </summary>
    public void AddResource<T, R, A>(ENUM_ResourceType RType, string ID, Dictionary<string, T> ResourceDB)
		where T : IAssetElement
		where R : IAssetElement, new()
		where A : IAssetElement, new()
	{
		if (RType == ENUM_ResourceType.RESOURCE_Local)
		{
			R newData = new R();
			newData.SetName(ID);
			ResourceDB.Add(ID, newData as T);
		}
		else
		{
			A newData = new A();
			newData.SetName(ID);
			ResourceDB.Add(ID, newData as T);
		}
	}

	public T CreateResource<T, R, A>(ENUM_ResourceType RType, bool bInResource, int ResourcePackTime, string ResourceName)
		where T : IAssetElement
		where R : IAssetElement, new()
		where A : IAssetElement, new()
	{
		bool bCreate = false;
		if (RType == ENUM_ResourceType.RESOURCE_Local) //協助Creat R類別的物件，使用R或A都可以
		{
			bCreate = true;	//調整為建立
		}
		else
		{
			// For a network type, the A is returned if the asset is not packaged or its version is
			// higher than ResourcePackTime. For example, version 5 against 3 returns the A, while
			// version 3 against 3 falls through to an R.
			A newData = new A();	//若想模仿到網路中取得，所以先建立網路中的資料
			newData.SetName(ResourceName);
			if (bInResource == false)//東西是否本身在資料中，如果在本身的檔案中，有包必須檢查版本是否不同
			{
				return newData as T;	//東西在網路中，只是指要到網路中取得，實際中使用的是子類別中實作的AssetElement，GetGameObect怎麼取實作會不同
			}
			else if (newData.GetAssetVersionInt() > ResourcePackTime)	//版本不同，東西要從網路中取得
			{
				return newData as T;	//東西在網路中，只是指要到網路中取得，實際中使用的是子類別中實作的AssetElement，GetGameObect怎麼取實作會不同
			}
			else	//版本相同，直接從Resource中取得
			{
				bCreate = true;
			}
		}

		if (bCreate)	//網路取得，直接有defalut值的東西，直接創一個，GameObejct會是空的
		{
			R newData = new R();
			newData.SetName(ResourceName);
			return newData as T;
		}

		return null;
	}
	#endregion
	
}
///////////////////////////////////////////////////////////
	
public abstract class TResourceDB< T> : IResourceDB where T : IAssetElement
{
	protected Dictionary<string, T>	m_DB;

	/// <summary>
	/// Returns null with a warning before InitDB or for a null query or ID, and returns null
	/// without a warning for an unknown ID.
	/// </summary>
	override public IAssetElement GetResource(ResourceQuery Query)
	{
		if (m_DB == null)
		{
			Debug.LogWarning("GetResource:資源的DB沒有被初始過");
			return null;
		}
		if (Query == null)
		{
			Debug.LogWarning("查詢條件是空的");
			return null;
		}
		if (Query.ID == null)
		{
			Debug.LogWarning("查詢條件的ID是空的");
			return null;
		}
		if (m_DB.ContainsKey(Query.ID))
		{
			return m_DB[Query.ID];
		}

		return null;
	}
	/// <summary>
	/// Appends to pList without clearing it, so results from several databases can be gathered into
	/// one list.
	/// </summary>
	override public void GetNeedReDownLoadAsset(List<IAssetElement> pList)
	{
		if (m_DB == null)
		{
			Debug.LogWarning("GetNeedReDownLoadAsset:資源的DB沒有被初始過");
			return ;
		}
		foreach (var item in from tItem in m_DB.Values
							 where tItem.NeedDownLoadFromServer() == true
							 select tItem)
		{
			pList.Add(item);
		}
	}
	/// <summary>
	/// Collects the entries whose location is AssetBundle. GetPreLoadAssetSize counts the same set.
	/// </summary>
	override public void GetPreLoadAsset(List<IAssetElement> pList)
	{
		foreach (var item in from tItem in m_DB.Values
							 where tItem.GetAssetLocation() == ENUM_AssetLocation.AssetBundle
							 select tItem)
		{
			pList.Add(item);
		}
	}

	override public int GetPreLoadAssetSize()
	{
		int iSize = 0;
		foreach (var item in from item in m_DB.Values
							 where item.GetAssetLocation() == ENUM_AssetLocation.AssetBundle
							 select item)
		{
			iSize ++;
		}
		return iSize;
	}

	protected TResourceDB()
	{
	}
	/// <summary>
	/// 初始化資料
	/// </summary>
	override public bool InitDB(ENUM_ResourceType RType)
	{
		// A second InitDB keeps the existing entries and returns false.
		if (m_DB != null)	//已被創建、初始化
		{
			return false;
		}

		m_DB = new Dictionary<string, T>();
		return true;
	}
	/// <summary>
	/// 解開Reference，可Declea，死掉程式才會關
	/// </summary>
	override public void ResetDB()
	{
		// Setting the dictionary to null after clearing it returns the database to its
		// uninitialized state, so InitDB can create it again and GetResource warns until then.
		if (m_DB != null)
		{
			m_DB.Clear();
            m_DB = null;
        }
	}
}
///////////////////////////////////////////////////////////


/// <summary>
/// Resource的工具群
/// </summary>
public class ResourceTools
{
	/// <summary>
	/// 增加新的資源
	/// </summary>
	public void Add<T, R, A>(ENUM_ResourceType RType, string ID, bool bInResource, int ResourcePackTime, Dictionary<string, T> ResourceDB) 
		where T : IAssetElement
		where R : IAssetElement, new()
		where A : IAssetElement, new()
	{
		bool bCreate = false;
		if (RType == ENUM_ResourceType.RESOURCE_Local) //協助Creat R類別的物件，使用R或A都可以
		{
			bCreate = true;
		}
		else
		{
			// Makes the same choice as CreateResource, but adds the chosen element to ResourceDB
			// under ID, so a duplicate ID throws.
			A newData = new A();
			newData.SetName(ID);
			if (bInResource == false)
			{
				ResourceDB.Add(ID, newData as T);	//東西在網路中，只是指要到網路中取得，實際中使用的是子類別中實作的AssetElement，GetGameObect怎麼取實作會不同
			}
			else if (newData.GetAssetVersionInt() > ResourcePackTime)
			{
				ResourceDB.Add(ID, newData as T);	//東西在網路中，只是指要到網路中取得，實際中使用的是子類別中實作的AssetElement，GetGameObect怎麼取實作會不同
			}
			else
			{
				bCreate = true;
			}
		}

		if (bCreate)
		{
			R newData = new R();
			newData.SetName(ID);
			ResourceDB.Add(ID, newData as T);
		}
	}
}
