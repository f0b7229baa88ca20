/*
 * A plain class, not a component, that wraps one ball button's hierarchy. Init finds each child by
 * a fixed path under the given tk2dUIItem. It records the ball's untrimmed size and each arrow's
 * starting local position, and it hides the arrow group. SetArrowContentVisible(true) shows the
 * arrows and moves each one 20 units inward over 0.6 seconds through SpriteHelper.MoveToRestart.
 * Hiding puts every arrow back at its recorded position and kills its HOTween tweens. The recorded
 * positions serve both as targets for the moves and as rest positions.
 */
using UnityEngine;
using Holoville.HOTween;

//投球鈕
public class cUI_BallBaseSlot
{
    public tk2dUIItem m_Base;                       //實際上管理球的GameObject

    public Vector3 m_CurrectPos;                    //球的目前位置

    public GameObject m_ButtonGraphic;              //實際上管理背圖的GameObject
    public GameObject m_AnimContent;                //實際上管理動畫的GameObject

    public tk2dBaseSprite m_MainSprite;             //實際上管理球的Sprite
    public GameObject m_ArrowContent;               //實際上管理箭頭的GameObject

    public tk2dBaseSprite m_UpArrowSprite;          //實際上管理上箭頭的Sprite
    public tk2dBaseSprite m_DownArrowSprite;        //實際上管理下箭頭的Sprite
    public tk2dBaseSprite m_LeftArrowSprite;        //實際上管理左箭頭的Sprite
    public tk2dBaseSprite m_RightArrowSprite;       //實際上管理右箭頭的Sprite

    public cUI_PveGiftIcon m_PVEGiftIcon;           //PVE 贈禮圖示

    public Vector3 m_MainSprtieSize;                //球Size

    public Vector3 m_UpArrowOriLocalPos;            //上箭頭的OriLocalPos
    public Vector3 m_DownArrowOriLocalPos;          //下箭頭的OriLocalPos
    public Vector3 m_LeftArrowOriLocalPos;          //左箭頭的OriLocalPos
    public Vector3 m_RightArrowOriLocalPos;         //右箭頭的OriLocalPos

    public bool m_RightToLeft = true;               //設定填充的方向（true為左至右,false為右至左）
    
    public virtual void Init(tk2dUIItem GameObjectParent)
    {
        //實際上管理球的GameObjectRoot
        m_Base = GameObjectParent;
        //實際上管理球的GameObject
        m_ButtonGraphic = GameObjectParent.transform.Find("ButtonGraphic").gameObject;
        //實際上管理球的動畫的GameObject
        m_AnimContent = m_Base.transform.Find("ButtonGraphic/AnimContent").gameObject;

        //實際上管理球的Sprite
        m_MainSprite = m_AnimContent.transform.Find("MainSprite").GetComponent<tk2dBaseSprite>();
        // Uses the untrimmed bounds, so the size covers the sprite's full area, including any
        // trimmed border.
        m_MainSprtieSize = m_MainSprite.GetUntrimmedBounds().size;
        //箭頭相關
        m_ArrowContent = m_Base.transform.Find("ArrowContent").gameObject;
        // Starting hidden means the first SetArrowContentVisible(true) passes the early return
        // below and starts the moves.
        m_ArrowContent.SetActive(false);

        //上箭頭的Sprite
        m_UpArrowSprite = m_ArrowContent.transform.Find("UpArrowSprite").GetComponent<tk2dBaseSprite>();
        //下箭頭的Sprite
        m_DownArrowSprite = m_ArrowContent.transform.Find("DownArrowSprite").GetComponent<tk2dBaseSprite>();
        //左箭頭的Sprite
        m_LeftArrowSprite = m_ArrowContent.transform.Find("LeftArrowSprite").GetComponent<tk2dBaseSprite>();
        //右箭頭的Sprite
        m_RightArrowSprite = m_ArrowContent.transform.Find("RightArrowSprite").GetComponent<tk2dBaseSprite>();
        
        // PVE 贈禮圖示
        if (  m_Base.transform.Find("PVEGiftIcon") != null )
        {
            m_PVEGiftIcon = m_Base.transform.Find("PVEGiftIcon").GetComponent<cUI_PveGiftIcon>();
        }
        //箭頭的OriPos
        m_UpArrowOriLocalPos = m_UpArrowSprite.transform.localPosition;
        m_DownArrowOriLocalPos = m_DownArrowSprite.transform.localPosition;
        m_LeftArrowOriLocalPos = m_LeftArrowSprite.transform.localPosition;
        m_RightArrowOriLocalPos = m_RightArrowSprite.transform.localPosition;
    }

    /// <summary>
    /// 控制箭頭顯示或不顯示
    /// </summary>
    /// <param name="bShow">顯示:true, 不顯示:false</param>
    public virtual void SetArrowContentVisible(bool bShow)
    {
        // Asking for the current state does nothing: a second show does not restart the moves, and
        // a second hide does not reset positions.
        if (m_ArrowContent.activeSelf == bShow)
        {
            return;
        }

        m_ArrowContent.SetActive(bShow);

        if (bShow == true)
        {
            //上箭頭
            Vector3 target_localPos = new Vector3(m_UpArrowOriLocalPos.x, m_UpArrowOriLocalPos.y - 20, m_UpArrowOriLocalPos.z);
            SpriteHelper.MoveToRestart(m_UpArrowSprite.transform, target_localPos, 0.6f);
            //下箭頭
            target_localPos = new Vector3(m_DownArrowOriLocalPos.x, m_DownArrowOriLocalPos.y + 20, m_DownArrowOriLocalPos.z);
            SpriteHelper.MoveToRestart(m_DownArrowSprite.transform, target_localPos, 0.6f);
            //左箭頭
            target_localPos = new Vector3(m_LeftArrowOriLocalPos.x + 20, m_LeftArrowOriLocalPos.y, m_LeftArrowOriLocalPos.z);
            SpriteHelper.MoveToRestart(m_LeftArrowSprite.transform, target_localPos, 0.6f);
            //右箭頭
            target_localPos = new Vector3(m_RightArrowOriLocalPos.x - 20, m_RightArrowOriLocalPos.y, m_RightArrowOriLocalPos.z);
            SpriteHelper.MoveToRestart(m_RightArrowSprite.transform, target_localPos, 0.6f);
        }
        else
        {
            //箭頭歸位
            m_UpArrowSprite.transform.localPosition = m_UpArrowOriLocalPos;
            m_DownArrowSprite.transform.localPosition = m_DownArrowOriLocalPos;
            m_LeftArrowSprite.transform.localPosition = m_LeftArrowOriLocalPos;
            m_RightArrowSprite.transform.localPosition = m_RightArrowOriLocalPos;
            //KillAllTweens
            HOTween.Kill(m_UpArrowSprite.transform);
            HOTween.Kill(m_DownArrowSprite.transform);
            HOTween.Kill(m_LeftArrowSprite.transform);
            HOTween.Kill(m_RightArrowSprite.transform);
        }
    }

}
