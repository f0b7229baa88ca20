/*
 * Clears a sound-name list and logs its size on dungeon preload; CheckPreLoadSuccess returns false
 * unconditionally.
 */
using UnityEngine;
using System.Collections.Generic;

public static class ResourcePreLoad
{
	private static List<string> m_PreLoadSoundNames = new List<string>();

	public static void PreloadDungeonResource()
	{
		// 建立擁有要PreLoad的Sound名稱List
		m_PreLoadSoundNames.Clear();
		

		Debug.Log("預載音效:" + m_PreLoadSoundNames.Count);
	}

	public static bool CheckPreLoadSuccess()
	{
		return false;
	}
	
}
