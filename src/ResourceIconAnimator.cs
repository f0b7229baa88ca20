/*
 * Animates a resource icon in two tweened stages: Init pops it to a nearby point chosen by the
 * animate type, then Step2 flies it at a constant speed to a destination transform. If asked, it
 * re-aims every 0.2 s in case the destination moves. On arrival the completion callback receives
 * BoolAttrib and IntAttrib at most once, and the icon's GameObject is then destroyed. Set those
 * attributes before the flight ends.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class ResourceIconAnimator : MonoBehaviour
{
    private Transform m_Destination = null;

    public float m_Step1Duration = 0.5f;
    /// <summary>
    /// Used as units per second, because SetSpeedBased makes the tween read its duration argument
    /// as a speed.
    /// </summary>
    private float m_Speed = 1000.0f;
    private bool m_NeedUpdate = false;

    private bool m_BoolAttrib = false;

    private int m_IntAttrib = 0;

    private ENUM_ResourceIconAnimateType m_AnimateType = ENUM_ResourceIconAnimateType.ENUM_ResourceIconAnimateType_1;

    /// <summary>
    /// Guards the callback, since OnMoveComplete can be reached both from a tween finishing and
    /// from the distance check in UpdateTween.
    /// </summary>
    private bool m_IsCompleted = false;

    private Ease m_Ease;

    public event Action<bool, int> OnComplete;

    private MapManager.eGameMode m_GameMode;

    public int IntAttrib
    {
        set
        {
            m_IntAttrib = value;
        }
        get
        {
            return m_IntAttrib;
        }
    }

    public bool BoolAttrib
    {
        set
        {
            m_BoolAttrib = value;
        }
        get
        {
            return m_BoolAttrib;
        }
    }

    public void Init(Transform destination, float speed, bool needUpdate, ENUM_ResourceIconAnimateType animateType, Action<bool, int> completeAction, bool easeBack)
    {
        m_Destination = destination;
        m_Speed = speed;
        m_NeedUpdate = needUpdate;
        m_AnimateType = animateType;
        // Plain assignment replaces any handlers added to the event earlier.
        OnComplete = completeAction;
        m_IsCompleted = false;
        if (easeBack)
        {
            m_Ease = Ease.InBack;
        }
        else
        {
            m_Ease = Ease.InOutSine;
        }
		
		m_GameMode = Project2App.instance.mapManager.GameMode;

        Vector3 popOutPos;
        switch(m_AnimateType)
        {
            case ENUM_ResourceIconAnimateType.ENUM_ResourceIconAnimateType_1:
            default:
                // Pops up and sideways before the flight: x within -50..49, y 40..79 above the
                // start.
                popOutPos = new Vector3(transform.position.x + UnityEngine.Random.Range(-50, 50), transform.position.y + UnityEngine.Random.Range(-20, 20) + 60, transform.position.z);
                break;
            case ENUM_ResourceIconAnimateType.ENUM_ResourceIconAnimateType_2:
                // With integer Random.Range, type 2 scatters -100..99 on both axes, and type 3
                // stays in place, so step one is only a pause of m_Step1Duration.
                popOutPos = new Vector3(transform.position.x + UnityEngine.Random.Range(-100, 100), transform.position.y + UnityEngine.Random.Range(-100, 100), transform.position.z);
                break;
            case ENUM_ResourceIconAnimateType.ENUM_ResourceIconAnimateType_3:
                popOutPos = new Vector3(transform.position.x, transform.position.y, transform.position.z);
                break;
        }
		
		
        // Passing true snaps positions to whole numbers, and Step2 starts the flight once the pop
        // finishes.
        transform.DOMove(popOutPos, m_Step1Duration, true).SetEase(Ease.OutCubic).OnComplete(Step2);
    }

    private void Step2()
    {
        Vector3 destPos;

        // An icon on the GUI layer uses the destination directly with a fixed z. Otherwise the
        // destination's screen point under the GUI camera is turned into a main-camera world
        // point, so a world-space icon lands where the GUI target appears.
        if (gameObject.layer == LayerMask.NameToLayer("GUI"))
        {
            destPos = m_Destination.position;
            destPos.z = -951;
        }
        else
        {
            Vector3 destGuiPos = Project2App.instance.dalvitix2DSystem.GetGUICamera().camera.WorldToScreenPoint(m_Destination.position);
            destPos = Project2App.instance.dalvitix2DSystem.GetMainCamera().camera.ScreenToWorldPoint(destGuiPos);
        }

        transform.DOMove(destPos, m_Speed, true).SetEase(m_Ease).SetSpeedBased().OnComplete(OnMoveComplete);
        if (m_NeedUpdate)
        {
            // The first re-aim comes after 0.5 s, then every 0.2 s until OnMoveComplete cancels
            // it.
            InvokeRepeating("UpdateTween", 0.5f, 0.2f);
        }
    }

    private void UpdateTween()
    {
        Vector3 destPos;

        if (gameObject.layer == LayerMask.NameToLayer("GUI"))
        {
            destPos = m_Destination.position;
            destPos.z = -951;
        }
        else
        {
            Vector3 destGuiPos = Project2App.instance.dalvitix2DSystem.GetGUICamera().camera.WorldToScreenPoint(m_Destination.position);
            destPos = Project2App.instance.dalvitix2DSystem.GetMainCamera().camera.ScreenToWorldPoint(destGuiPos);
        }

        // Within 10 units of the target, it finishes at once instead of starting another short
        // tween.
        if (Vector3.Distance(transform.position, destPos) < 10)
        {
            OnMoveComplete();
            return;
        }

        // Killing the running tween keeps its OnComplete from firing. The replacement tween always
        // uses OutSine rather than the ease chosen in Init.
        transform.DOKill();
        transform.DOMove(destPos, m_Speed, true).SetEase(Ease.OutSine).SetSpeedBased().OnComplete(OnMoveComplete);
    }

    private void OnMoveComplete()
    {
        CancelInvoke("UpdateTween");
    
        if (null != OnComplete && !m_IsCompleted)
        {
            OnComplete(m_BoolAttrib, m_IntAttrib);

            m_IsCompleted = true;
        }

        // The icon is destroyed whether or not a callback was run.
        Destroy(gameObject);
    }
}
