using System.Collections.Generic;

/// <summary>
/// One achievement row as the achievement list shows it.
/// </summary>
public class AchievementShowData
{
    public int GUID;
    public string Name;
    public string Note;
    public string IconName;
    public int FinishCond;
    public int Progress;
    public bool ShowProgressBar;
    public ENUM_Achievement_State State;
    public AchievementGiftData GiftData = new AchievementGiftData();
}

/// <summary>
/// An achievement's rewards; CitizenGUID names the citizen of a citizen reward.
/// </summary>
public class AchievementGiftData
{
    public List<S_GiftData> Gifts = new List<S_GiftData>();
    public int CitizenGUID;
}
