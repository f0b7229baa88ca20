using System;

/// <summary>
/// The PVP window: the rival list and its free refresh.
/// </summary>
public class GUIPVP : Singleton<GUIPVP>
{
    /// <summary>
    /// Time until the next free rival-list refresh; zero when one is ready.
    /// </summary>
    public TimeSpan GetFreeRefreshRemainTime()
    {
        TimeSpan remain = Dalvitix2DUtility.RemainTime(Project2App.instance.roleSystem.GetRoleData().baseRoleData.nextFreeRefreshTime);
        return remain.Ticks > 0 ? remain : TimeSpan.Zero;
    }
}
