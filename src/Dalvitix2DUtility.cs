using System;
using UnityEngine;

/// <summary>
/// Small helpers shared by the screens: times, layers, open IDs, text markers and item rules.
/// </summary>
public static class Dalvitix2DUtility
{
    /// <summary>
    /// The item mall's starter pack, on sale for the first day after the role was created.
    /// </summary>
    public const int NewbiePackGUID = 12001;

    public static void ChangeLayersRecursively(Transform root, string layerName)
    {
        root.gameObject.layer = LayerMask.NameToLayer(layerName);
        foreach (Transform child in root)
        {
            ChangeLayersRecursively(child, layerName);
        }
    }

    public static bool CheckIfNewbieOnSale(int itemGUID)
    {
        if (itemGUID != NewbiePackGUID)
        {
            return false;
        }
        DateTime endTime = Project2App.instance.roleSystem.GetRoleData().baseRoleData.createTime.AddDays(1);
        return RemainTime(endTime).TotalSeconds > 0;
    }

    public static void DebugErrorLogForUnityEditor(string message)
    {
        if (Debug.isDebugBuild)
        {
            Debug.LogError(message);
        }
    }

    /// <summary>
    /// The camera's pan bounds grow and shrink with the zoom.
    /// </summary>
    public static float GetCameraPosCorrFactor(float zoomFactor)
    {
        return zoomFactor;
    }

    /// <summary>
    /// How many citizens the chips of this exchange item the player holds buy (Price chips each).
    /// </summary>
    public static int GetCitizenChipCanChangeAmountByTemplate(S_ItemMall_Tmp mall)
    {
        S_ItemData item = Project2App.instance.roleSystem.GetRoleData().GetItemData_ByItemDBFID(mall.GetGUID());
        if (item == null)
        {
            return 0;
        }
        return item.count / mall.Price;
    }

    /// <summary>
    /// Open IDs are kept as "type_id"; the id alone is the one the picture service knows. None
    /// gives an empty string.
    /// </summary>
    public static string GetRealOpenID(string openID)
    {
        if (string.IsNullOrEmpty(openID))
        {
            return string.Empty;
        }
        return openID.Substring(openID.IndexOf('_') + 1);
    }

    /// <summary>
    /// Time left until endTime by the server's clock (negative once passed).
    /// </summary>
    public static TimeSpan RemainTime(DateTime endTime)
    {
        DateTime now = Project2App.instance.ServerTimeNow;
        if (endTime.Kind == DateTimeKind.Local)
        {
            now = now.ToLocalTime();
        }
        return endTime - now;
    }

    /// <summary>
    /// Turns the game's own line-break marker [L] into a line break.
    /// </summary>
    public static string ReplaceSpecialWord(string text)
    {
        return text.Replace("[L]", Environment.NewLine);
    }

    /// <summary>
    /// "hh:mm:ss", with "Nd " before it from a day on; nothing left shows "00:00:00".
    /// </summary>
    public static string TimeSpanToString(TimeSpan time)
    {
        if (time.Ticks < 0)
        {
            time = TimeSpan.Zero;
        }
        string text = string.Format("{0:D2}:{1:D2}:{2:D2}", time.Hours, time.Minutes, time.Seconds);
        return time.Days > 0 ? time.Days + "d " + text : text;
    }

    public static string TimeSpanToString(long seconds)
    {
        return TimeSpanToString(TimeSpan.FromSeconds(seconds));
    }
}
