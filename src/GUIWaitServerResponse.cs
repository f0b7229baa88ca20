using DG.Tweening;
using UnityEngine;

/// <summary>
/// The panel shown while an answer from a server is awaited; while it is up GUIRoot takes no
/// clicks.
/// </summary>
public class GUIWaitServerResponse : Singleton<GUIWaitServerResponse>
{
	// A closing tween still running would close the panel shown again, so it is stopped first.
	public void Show( float delayTime = 0f )
	{
		transform.DOKill();
		transform.localScale = Vector3.one;
		Open();
	}
}
