using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A recycling list over a tk2dUIScrollableArea: only the rows in view (at most as many as fit plus
/// one) exist. m_CachedContentItems are the rows shown, in order, holding data items from
/// m_FirstCachedItem on; m_UnusedContentItems are the spare rows. Rows are copies of m_ItemPrefab
/// placed m_ItemStride apart in the area's content container (down, or right for an x-axis area).
/// </summary>
[System.Serializable]
public abstract class DynamicListController
{
    public tk2dUIScrollableArea m_ScrollableArea;
    public GameObject m_ItemPrefab;
    public float m_ItemStride = 100;
    public bool m_Created;

    protected List<Transform> m_CachedContentItems = new List<Transform>();
    protected List<Transform> m_UnusedContentItems = new List<Transform>();
    protected int m_FirstCachedItem = -1;
    int m_MaxVisibleItems;

    public abstract int GetDisplayDataCount();

    /// <summary>
    /// Makes the spare rows once.
    /// </summary>
    public virtual void CreateListGraphics()
    {
        m_ItemPrefab.SetActive(false);
        m_MaxVisibleItems = Mathf.CeilToInt(m_ScrollableArea.VisibleAreaLength / m_ItemStride) + 1;
        for (int i = 0; i < m_MaxVisibleItems; i++)
        {
            GameObject row = (GameObject)Object.Instantiate(m_ItemPrefab);
            row.name = m_ItemPrefab.name + i;
            row.transform.SetParent(m_ScrollableArea.contentContainer.transform, false);
            m_UnusedContentItems.Add(row.transform);
        }
        m_Created = true;
    }

    /// <summary>
    /// Sets the content length from the data and fills every row in view again.
    /// </summary>
    public virtual void UpdateListGraphics()
    {
        m_ScrollableArea.ContentLength = GetDisplayDataCount() * m_ItemStride;
        foreach (Transform row in m_CachedContentItems)
        {
            ClearListObject(row);
            m_UnusedContentItems.Add(row);
        }
        m_CachedContentItems.Clear();
        m_FirstCachedItem = -1;
        ShowRowsInView();
    }

    public void OnScroll(tk2dUIScrollableArea scrollableArea)
    {
        ShowRowsInView();
    }

    /// <summary>
    /// Rows still in view keep their data; rows that left the view are cleared and reused for the
    /// items that came into it.
    /// </summary>
    void ShowRowsInView()
    {
        float offset = m_ScrollableArea.Value * Mathf.Max(0, m_ScrollableArea.ContentLength - m_ScrollableArea.VisibleAreaLength);
        int first = Mathf.Max(0, Mathf.FloorToInt(offset / m_ItemStride));
        int end = Mathf.Min(first + m_MaxVisibleItems, GetDisplayDataCount());

        List<Transform> oldRows = new List<Transform>(m_CachedContentItems);
        int oldFirst = m_FirstCachedItem;
        for (int i = 0; i < oldRows.Count; i++)
        {
            if (oldFirst + i < first || oldFirst + i >= end)
            {
                ClearListObject(oldRows[i]);
                m_UnusedContentItems.Add(oldRows[i]);
            }
        }
        m_CachedContentItems.Clear();
        for (int itemId = first; itemId < end; itemId++)
        {
            int old = itemId - oldFirst;
            if (oldFirst >= 0 && old >= 0 && old < oldRows.Count)
            {
                m_CachedContentItems.Add(oldRows[old]);
                continue;
            }
            Transform row = m_UnusedContentItems[m_UnusedContentItems.Count - 1];
            m_UnusedContentItems.RemoveAt(m_UnusedContentItems.Count - 1);
            CustomizeListObject(row, itemId);
            m_CachedContentItems.Add(row);
        }
        m_FirstCachedItem = first;
    }

    /// <summary>
    /// Places a row at its item's place and shows it.
    /// </summary>
    protected virtual void CustomizeListObject(Transform contentRoot, int itemId)
    {
        Vector3 pos = m_ItemPrefab.transform.localPosition;
        if (m_ScrollableArea.scrollAxes == tk2dUIScrollableArea.Axes.XAxis)
        {
            pos.x += itemId * m_ItemStride;
        }
        else
        {
            pos.y -= itemId * m_ItemStride;
        }
        contentRoot.localPosition = pos;
        contentRoot.gameObject.SetActive(true);
    }

    protected virtual void ClearListObject(Transform contentRoot)
    {
        contentRoot.gameObject.SetActive(false);
    }
}
