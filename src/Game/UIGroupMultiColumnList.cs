/*
 * Lays out a table from a list of ColumnData rows: the first row supplies the header titles and
 * column widths, and each later row becomes one row widget. setItems first calls clear, which
 * switches off every pooled head and item. It then reuses pooled objects in index order, or
 * creates new ones where the pool is too short, so the pools grow and never shrink. Heads are
 * placed left to right by accumulating each column width plus m_itemSpaceX, and rows stack
 * downward by m_itemHeight plus m_itemSpaceY. The cell accessors take a zero-based data-row index,
 * with the header row excluded, and pass the call to that row's item.
 */
using UnityEngine;

using System.Collections.Generic;

using Game;
using StringResources;

namespace Game
{
    //list header, title
    public class ColumnData
    {
        public string   Title = string.Empty;        //name
        public object   Payload = null;              //userData
        /// <summary>
        /// Sets the header cell's horizontal extent: the head is centred half this width past the
        /// running x offset, and the next column starts after this width plus m_itemSpaceX.
        /// </summary>
        public float    Width = 100;               //width
    }
}

[AddComponentMenu("Scripts/GUI/Group/UIGroupMultiColumnList")]
public class UIGroupMultiColumnList : MonoBehaviour 
{
    public int m_nguiBaseDepth = 0;
    public float m_itemHeight = 40;
    public float m_itemSpaceX = 5;
    public float m_itemSpaceY = 5;

    public GameObject m_target = null;
    public string m_strFun = StringTable.GetString207();

    public float m_headFontSize = 30f;
    public float m_itemFontSize = 24f;

    public bool m_center = true;

    private Transform mTrans;
    /// <summary>
    /// Looks up the component's transform on first use and keeps it in mTrans for later calls.
    /// </summary>
    public  Transform m_cachedTransform
    {
        get
        {
            if (mTrans == null)
            {
                mTrans = transform;
            }
            return mTrans;
        }
    }

    /// <summary>
    /// Pools of header and row widgets. Entry i of m_listHead is column i, and entry r of
    /// m_listItem is data row r. Entries past the current counts stay inactive until a later
    /// setItems reuses them.
    /// </summary>
    public List<MultiColumnListHead> m_listHead = new List<MultiColumnListHead>();
    public List<MultiColumnListItem> m_listItem = new List<MultiColumnListItem>();

    /// <summary>
    /// m_rowCount counts data rows only, not the header. Both counts are zero after clear or when
    /// setItems receives null or an empty list.
    /// </summary>
    int m_rowCount = 0;
    int m_columnCount = 0;

    /// <summary>
    /// Found in Awake. When a drag panel is present, rows are parented to its panel so they scroll,
    /// and setItems resets the drag position.
    /// </summary>
    UIDraggablePanel m_dragablePanel;

    void Awake()
    {
        m_dragablePanel = GetComponentInChildren<UIDraggablePanel>();
    }

    /// <summary>
    /// Only deactivates objects and zeroes the counts. Nothing is destroyed, so later calls can
    /// reuse every widget.
    /// </summary>
    public void clear()
    {
        foreach (MultiColumnListHead head in m_listHead )
        {
            head.gameObject.SetActive(false);
        }

        foreach (MultiColumnListItem item in m_listItem )
        {
            item.gameObject.SetActive(false);
        }

        m_rowCount = 0;
        m_columnCount = 0;
    }

    //第一条数据为表头数据
    public void setItems( List<List<ColumnData>> lists )
    {
        clear();

        if ((null != lists) && (lists.Count > 0))
        {
            // For example, a list of 4 entries gives 1 header row and 3 data rows.
            m_rowCount = lists.Count - 1;

            List<ColumnData> headBiz = lists[0];
            // The column count comes from the header row alone. Each data row is passed whole to
            // its item, and its length is not checked here.
            m_columnCount = lists[0].Count;
            float posX = 0.0f;

            //--head
            int head_count = m_listHead.Count;
            for (int i = 0; i < m_columnCount; ++i )
            {
                ColumnData headData = headBiz[i];
                MultiColumnListHead head = null;
                // When the pool is shorter than the column count, a new head is created and
                // appended. Because of this, index i always maps to column i.
                if (i >= head_count)
                {
                    head = MultiColumnListHead.dynamicCreate();
                    m_listHead.Add(head);
                }
                else
                {
                    head = m_listHead[i];
                }
                head.gameObject.SetActive(true);
                // Example: with widths 100 and 150 and m_itemSpaceX 5, the first head is centred
                // at 50 and posX becomes 105. The second head is centred at 105 + 75 = 180.
                head.setData(headData.Title, m_nguiBaseDepth, m_cachedTransform, new Vector3(posX + headData.Width * 0.5f, 0, 0), m_headFontSize, m_center); 
                posX += headData.Width + m_itemSpaceX;
            }

            if( m_rowCount > 0 )
            {
                //--item
                bool isUseInDragablePanel = (null != m_dragablePanel);
                // Only rows go under the drag panel, so they scroll while the header stays fixed
                // under this transform.
                Transform itemParent = (null != m_dragablePanel) ? m_dragablePanel.panel.cachedTransform : m_cachedTransform;
                int item_count = m_listItem.Count;
                // i walks the source rows 1..m_rowCount, skipping the header, while the pool index
                // is i - 1.
                for (int i = 1; i < m_rowCount + 1; ++i)
                {
                    MultiColumnListItem item = null;
                    if (i - 1 >= item_count)
                    {
                        item = MultiColumnListItem.dynamicCreate(m_nguiBaseDepth, itemParent, m_target, m_strFun);
                        m_listItem.Add(item);
                    }
                    else
                    {
                        item = m_listItem[i - 1];
                    }

                    // The header sits at y 0. With m_itemHeight 40 and m_itemSpaceY 5, row 1 lands
                    // at -45 and row 2 at -90.
                    Vector3 pos = new Vector3(0, -i * (m_itemHeight + m_itemSpaceY), 0);
                    item.gameObject.SetActive(true);
                    item.setData(lists[i], m_itemHeight, m_itemSpaceX, m_itemFontSize, m_center, isUseInDragablePanel,pos);
                }
            }
        }

        // Runs even when lists is null or empty, so the scroll position is reset after every call.
        if (null != m_dragablePanel)
        {
            m_dragablePanel.SetDragAmountLate(0.0f, 0.0f, false);
        }
    }

    public int getRowCount()
    {
        return m_rowCount;
    }

    public int getColumnCount()
    {
        return m_columnCount;
    }

    public string getItemText(int row, int column)
    {
        // Only upper bounds are checked. row counts data rows from zero, so row 0 is lists[1] from
        // the last setItems.
        if ((row < m_rowCount) && (column < m_columnCount))
        {
            return m_listItem[row].getItemText(column);
        }

        return string.Empty;
    }

    public void setItemText(int row, int column, string text)
    {
        if ((row < m_rowCount) && (column < m_columnCount))
        {
            m_listItem[row].setItemText(column, text);
        }
    }

    public object getItemUserData(int row, int column)
    {
        if ((row < m_rowCount) && (column < m_columnCount))
        {
            return m_listItem[row].getItemUserData(column);
        }

        return null;
    }

    public void setItemUserData(int row, int column, object userData)
    {
        if ((row < m_rowCount) && (column < m_columnCount))
        {
            m_listItem[row].setItemUserData(column, userData);
        }
    }
}
