using Holoville.HOTween;
using UnityEngine;

/// <summary>
/// Sprite helpers shared by the screens.
/// </summary>
public static class SpriteHelper
{
    /// <summary>
    /// The screen's width in UI units: the GUI camera's native width.
    /// </summary>
    public static float GetScreenWidthForUI()
    {
        return Project2App.instance.dalvitix2DSystem.GetGUICamera().nativeResolutionWidth;
    }

    /// <summary>
    /// Moves target to localPos and back again for ever, starting over from where it is now.
    /// HOTween.Kill(target) stops it.
    /// </summary>
    public static void MoveToRestart(Transform target, Vector3 localPos, float duration)
    {
        HOTween.Kill(target);
        HOTween.To(target, duration, new TweenParms().Prop("localPosition", localPos).Ease(EaseType.EaseInOutSine).Loops(-1, LoopType.Yoyo));
    }

    /// <summary>
    /// The icon of a gift: "Icon_Gift_" and the type for gold, soul and diamond, the item's or
    /// citizen's own icon otherwise. The star shows only for a citizen, with its star level.
    /// </summary>
    public static void SetGiftIconSprite(tk2dSprite giftIcon, tk2dSprite starIcon, ENUM_GiftType type, int id, int citizenGUID)
    {
        starIcon.gameObject.SetActive(false);
        switch (type)
        {
            case ENUM_GiftType.ENUM_GiftType_Item:
                giftIcon.SetSprite("Icon_Item" + id);
                break;
            case ENUM_GiftType.ENUM_GiftType_Citizen:
                S_Citizen_Tmp citizen = GameDataDB.CitizenDB.GetData(citizenGUID);
                giftIcon.SetSprite(citizen.ResID);
                starIcon.SetSprite("Icon_Star" + citizen.StarLV);
                starIcon.gameObject.SetActive(true);
                break;
            default:
                giftIcon.SetSprite("Icon_Gift_" + type.ToString().Replace("ENUM_GiftType_", string.Empty));
                break;
        }
    }
}
