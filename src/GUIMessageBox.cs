using System;
using UnityEngine;

/// <summary>
/// The one message box: keeps the message, caption and the callback that OK runs.
/// </summary>
public class GUIMessageBox : Singleton<GUIMessageBox>
{
	public string m_Message = string.Empty;
	public string m_Caption = string.Empty;
	private Action<tk2dUIItem> m_OKCallback;

	// Without its prefab the box makes its OK button itself.
	void Awake()
	{
		if (transform.Find("OK") == null)
		{
			GameObject ok = new GameObject("OK");
			ok.transform.SetParent(transform, false);
			ok.AddComponent<tk2dUIItem>().OnClickUIItem += OnClickOK;
		}
	}

	// One box shows at a time, so a box the caller marks important replaces the shown one too.
	public void Show( string message, string caption, ENUM_MessageBoxType type, Action<tk2dUIItem> okCallback = null, bool important = false )
	{
		m_Message = message;
		m_Caption = caption;
		m_OKCallback = okCallback;
		Debug.Log("MessageBox [" + caption + "] " + message);
		Open();
	}

	// The box closes before the callback runs, so a callback may show the box again.
	public void OnClickOK( tk2dUIItem uiItem )
	{
		Action<tk2dUIItem> callback = m_OKCallback;
		m_OKCallback = null;
		Close();
		if (callback != null)
		{
			callback(uiItem);
		}
	}
}
