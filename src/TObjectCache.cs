/*
 * Caches one created object per name and parents created GameObjects under a single root so that
 * Clear can remove them together. Objects come from an IAssetElement's
 * CreateGameObjectFromAssetAndRelease, so an asset is turned into an object at most once per name.
 * Later requests for that name return the cached object.
 */
using System.Collections.Generic;
using UnityEngine;

public class TObjectCache<T> where T : UnityEngine.Object
{	
	private Dictionary<string, T>	m_GameObjectCache = new Dictionary<string, T>();
	private string					m_Name;
	private GameObject 				m_RootObj;
	private int						m_Count;

	public TObjectCache( string Name )
	{
		m_Name = Name;
	}

	public void Clear()
	{
		m_GameObjectCache.Clear();
		if( m_RootObj != null )
		{
			// Destroying the root also destroys every cached GameObject parented under it.
			GameObject.Destroy(m_RootObj);
		}
		m_RootObj = null;
		m_Count = 0;
	}

	// 取得暫存器內的T
	public T GetObjectFromCache( string Name, IAssetElement pAsset, bool bShowNotLoadMessage=true )
	{	
		T pObj = null ;
		// 是否已經存在結果庫了?
		if(m_GameObjectCache.ContainsKey(Name) == true)
		{
			pObj = m_GameObjectCache[Name] ;
		}
		else
		{
			// The asset is consulted only for a name that is not cached yet, so a cached object is
			// returned even after its asset has been released.
			if ( !pAsset.IsLoaded() )
			{
				if ( bShowNotLoadMessage ) Debug.LogWarning("角色["+pAsset.GetName()+"]還未載入");
				return null;
			}
			
			pObj = pAsset.CreateGameObjectFromAssetAndRelease() as T;
			if ( pObj == null )
			{
				Debug.LogWarning("資源["+Name+"]無法載入");
				return null;
			}
			m_GameObjectCache.Add(Name, pObj);

			AddRoot(pObj as GameObject);
		}

		if ( pObj == null )
		{
			Debug.LogWarning("暫存器中無法取得["+Name+"]的元件");
		}
		return pObj ;
	}

	public bool AddObjectToCache( string Name, IAssetElement pAsset )
	{	
		// 已經下載完成就存在暫存器中了
		if(pAsset.IsLoaded() == false)
		{
			return false ;
		}

		// 已經存在結果庫了
		if(m_GameObjectCache.ContainsKey(Name) == true)
			return true;

		T pObj = pAsset.CreateGameObjectFromAssetAndRelease() as T;
		if ( pObj == null )
		{
			Debug.LogWarning("資源["+Name+"]無法產生 ");
			return false;
		}

		GameObject pGameObj = (pObj as GameObject);
		if(pGameObj != null)
		{
			// Objects added ahead of use are deactivated, while those created through
			// GetObjectFromCache keep their active state.
			pGameObj.SetActive(false);
		}

		m_GameObjectCache.Add(Name, pObj);

		AddRoot(pObj as GameObject);

		return true ;
	}

	public void AddRoot( GameObject NewObj )
	{
		if ( NewObj == null ) return;
		if ( m_RootObj == null )
		{
			m_RootObj = new GameObject();
		}
		// The previous localPosition is saved before reparenting and restored after it, so it
		// becomes the object's offset under the root.
		Vector3 oldPos = NewObj.transform.localPosition;
		NewObj.transform.parent = m_RootObj.transform;
		NewObj.transform.localPosition = Vector3.zero;
		NewObj.transform.localPosition += oldPos;
		
		m_Count ++ ;
		// Example: after three GameObjects are cached in "Hero", the root is named "Hero[3,3]": the
		// first number counts the GameObjects parented here, the second every cached entry.
		m_RootObj.gameObject.name = string.Format("{0}[{1},{2}]", m_Name, m_Count, m_GameObjectCache.Count);
	}
}
