/// <summary>
/// The patch progress bar: shown with the number of files to fetch, one step a file, hidden when
/// all are done. Each step is logged.
/// </summary>
public class GUIPatch : Singleton<GUIPatch>
{
    public int m_TotalCount;
    public int m_PatchingCount;
    public int m_PatchType;

    public void StartShowProgressBar(int totalCount, int patchType)
    {
        m_TotalCount = totalCount;
        m_PatchingCount = 0;
        m_PatchType = patchType;
        gameObject.SetActive(true);
        UpdateProgress();
    }

    public void AddPatchingCount()
    {
        m_PatchingCount++;
        UpdateProgress();
        if (m_PatchingCount >= m_TotalCount)
        {
            gameObject.SetActive(false);
        }
    }

    void UpdateProgress()
    {
        DalvitixDebug.Log(MsgLv.ENUM_DBF, string.Format("Patch {0}: {1}/{2}", m_PatchType, m_PatchingCount, m_TotalCount));
    }
}
