/*
 * Base class for UI screens. It holds the screen name, shows and hides the GameObject, plays the
 * open sound at most once per open, and logs the name for the user guide. OpenEX first moves the
 * guild channel panel out and closes an active combat record window, unless this screen is one of
 * those two. It then tweens the scale back from 1.2 and calls Open. CloseEX grows the screen to
 * 1.2 and calls Close when the tween completes. Subclasses override OpenDone and
 * OnDeviceReturnBtnPress.
 */
using UnityEngine;
using DG.Tweening;

public class cSingleton : MonoBehaviour 
{
    public const float m_OPEN_SCALETIME = 0.25f;
    public const float m_CLOSE_SCALETIME = 0.25f;

    private string m_UIName;        //!< 畫面名稱
    private bool m_IsPlayingOpenSound = false;  //!< 開畫面時PlayOpenSound的work around，畫面開啟的動畫有幾個就會被呼叫到幾次

    //! 使用DoubleTap讓隔壁執行的功能	從gui要求，常常不小心連點2次
    [HideInInspector]
    public static float m_BlockDoubleClickTime = 0.25f;

    /// <summary>
    /// 設定UI的名稱
    /// </summary>
    /// <param name="UIName">UI名稱</param>
    public virtual void SetUIName(string UIName)
    {
        m_UIName = UIName;
    }
    /// <summary>
    /// UI的名稱
    /// </summary>
    /// <returns>UI的名稱</returns>
    public virtual string UIName()
    {
        return m_UIName;
    }

    /// <summary>
    /// 將自己UI的名稱記Log(這是給教學用的Log)
    /// </summary>
    public virtual void UserGuideUITip()
    {
        // The root screen and the translucent mask are not logged.
        bool IsNoCheck = false;
        if (m_UIName == typeof(GUIRoot).Name)
        {
            IsNoCheck = true;
        }
        if (m_UIName == typeof(GUITranslucentMask).Name)
        {
            IsNoCheck = true;
        }

        if (IsNoCheck == true)
        {
            return;
        }
        
        //打開畫面（打開詳細資訊，打開GM權限，重開遊戲失敗提示。等等
		DalvitixDebug.Log(MsgLv.ENUM_UserGuide, string.Format("教學確認:{0}", m_UIName));
    }

    /// <summary>
    /// 開啟畫面
    /// </summary>
    public virtual void Open()
    {
        PlayOpenSound();

        gameObject.SetActive(true);

        // PlayOpenSound sets the flag, and it is cleared only here, so when OpenEX calls
        // PlayOpenSound and then Open, the second call plays nothing.
        m_IsPlayingOpenSound = false;

        #region 送GUUI的教學顯示
        UserGuideUITip();
        #endregion
    }

    /// <summary>
    /// 多一層縮小放大
    /// </summary>
	public virtual void OpenEX()	
	{
        // Skipped when this screen is one of the two, so it does not move itself out or close
        // itself.
        if (!(this is GUIGuildChannel) && !(this is ChannelCombatRecordWindow))
        {
            if (Singleton<GUIGuildChannel>.m_IsAwake == true)
            {
                Singleton<GUIGuildChannel>.instance.MoveOut();
            }
            if (Singleton<ChannelCombatRecordWindow>.m_IsAwake == true)
            {
                // Closed only if it is currently active in the hierarchy.
                if (Singleton<ChannelCombatRecordWindow>.instance.gameObject.activeInHierarchy == true)
                {
                    Singleton<ChannelCombatRecordWindow>.instance.CloseEX();
                }
            }
        }

        PlayOpenSound();

        // With From(true) the given scale is taken relative to the current one and the tween eases
        // back to it. SetUpdate(true) runs it on unscaled time, so it plays even while
        // Time.timeScale is 0.
        gameObject.transform.DOScale(new Vector3(1.2f, 1.2f, 1f), m_OPEN_SCALETIME).From(true).SetEase(Ease.OutQuart).SetUpdate(true).OnComplete(OpenDone);

        // Open runs immediately, so the object is active during the tween. OpenDone fires only
        // when the tween finishes.
        Open();
    }

    /// <summary>
    /// 多一層縮小放大
    /// </summary>
    /// <param name="scaleTime">弄出動畫的時間</param>
    public virtual void OpenEX(float scaleTime)
    {
        // This overload takes its own duration and skips the channel and combat record handling.
        gameObject.transform.DOScale(new Vector3(1.2f, 1.2f, 1f), scaleTime).From(true).SetEase(Ease.OutQuart).SetUpdate(true).OnComplete(OpenDone);

        Open();
    }

    /// <summary>
    /// 開啟動畫全部播完的訊號，只有特別要做開啟完，開下一個畫面所需要的地方需要掛此
    /// </summary>
    public virtual void OpenDone()
    {
	}

    /// <summary>
    /// 關閉畫面
    /// </summary>
    public virtual void Close()
    {
        gameObject.SetActive(false);
        // Resets the scale that CloseEX grew to 1.2, so the next open starts from 1.
        gameObject.transform.localScale = new Vector3(1, 1, 1);
    }

    /// <summary>
    /// 多一層縮放
    /// </summary>
	public virtual void CloseEX()
	{
        // Not relative: the screen grows to 1.2, then Close hides it and restores the scale.
        gameObject.transform.DOScale(new Vector3(1.2f, 1.2f, 1f), m_CLOSE_SCALETIME).SetEase(Ease.InQuart).SetUpdate(true).OnComplete(Close);
	}

    /// <summary>
    /// 播放開啟音效
    /// </summary>
    public virtual void PlayOpenSound()
    {
        if (m_IsPlayingOpenSound == false)
        {
            Project2App.PlaySoundEffectOneShotByGUID(20000);
        }

        m_IsPlayingOpenSound = true;
    }

    /// <summary>
    /// 拿按下實體Return按幾有沒有ationByte
    /// 返回值: true為畫面有反應
    ///     false為畫面沒反應
    /// </summary>
    public virtual bool OnDeviceReturnBtnPress()
    {
        // The default reports that the screen did not react to the return key.
        Debug.LogWarning("手機的Return鍵按下，[" + UIName() + "]沒有實作OnDeviceReturnBtnPress");
        return false;
    }

}
