/*
 * Treats a fixed, ordered list of child transforms as a chain in which hidden children are
 * switched off and visible ones slide toward slots spaced by m_childSpace. m_listChildVisbleFlag
 * mirrors m_listChildTrans by index and holds the requested visibility. updateVisbleChildList
 * rebuilds the visible list, records each visible child's position and records the start time that
 * Update eases from. With m_stretch set, the visible children pack into the last slots of the
 * chain. With it cleared, the first m_keepCount visible children go to the slots just before the
 * end, and the rest collapse onto the final slot and are switched off there. Update keeps driving
 * positions until one second past m_smoothTime.
 */
using UnityEngine;

using System.Collections.Generic;

using App.Display;
using App.Net;
using StringResources;

[AddComponentMenu("Scripts/GUI/Group/UIGroupChain")]
public class UIGroupChain : MonoBehaviour 
{
    private Transform mTrans;
    public Transform m_cachedTransform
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
    /// Order here defines slot order. Awake reads every entry, so the list must be assigned and
    /// hold no null entries.
    /// </summary>
    public List<Transform> m_listChildTrans;
    public Vector3 m_childSpace;
    public bool m_stretch;

    /// <summary>
    /// Holds the m_stretch value last seen by Update, so changing m_stretch at runtime restarts the
    /// slide on the next frame.
    /// </summary>
    bool m_lastStreth;

    /// <summary>
    /// Parallel to m_listChildTrans by index. It holds requested visibility, which can differ from
    /// activeSelf while a collapse is running.
    /// </summary>
    List<bool> m_listChildVisbleFlag = new List<bool>();
    List<Transform> m_listVisbleChildTrans = new List<Transform>();
    /// <summary>
    /// Start positions for the easing, parallel to m_listVisbleChildTrans, and recaptured on every
    /// rebuild.
    /// </summary>
    List<Vector3> m_listVisbleChildTempPos = new List<Vector3>();

    public float m_smoothTime = 0.3f;
    public int m_keepCount = 1;
    /// <summary>
    /// Start time of the current slide. It is overwritten in Awake when updateVisbleChildList runs.
    /// </summary>
    float m_startSmoothTime = -1.0f;

    void Awake()
    {
        int count = m_listChildTrans.Count;
        for (int i = 0; i < count; ++i )
        {
            // Initial flags copy each child's active state, so the scene setup decides what starts
            // visible.
            m_listChildVisbleFlag.Add(m_listChildTrans[i].gameObject.activeSelf);
        }

        updateVisbleChildList();
    }

    //取得chain中的对象
    public Transform getChild( string childName )
    {
        // Returns the first child whose name matches exactly. When nothing matches, it logs and
        // returns null.
        int count = m_listChildTrans.Count;
        for (int i = 0; i < count; ++i )
        {
            Transform childTrans = m_listChildTrans[i];
            if(childTrans.name.Equals(childName))
            {
                return childTrans;
            }
        }

        Log.LogInfo(Rate.a, string.Format(StringTable.ga(), name, childName));
        return null;
    }

    public Transform getChild( int childIdx )
    {
        int count = m_listChildTrans.Count;
        // Out-of-range indexes, including negatives, are logged and yield null instead of
        // throwing.
        if (0 <= childIdx && childIdx < count )
        {
            return m_listChildTrans[childIdx];
        }

        Log.LogInfo(Rate.a, string.Format(StringTable.gB(), name, childIdx));
        return null;
    }

    public bool isChildVisble( string childName )
    {
        Transform childTranf = getChild(childName);
        if (null != childTranf)
        {
            // Reports the GameObject's active state rather than the requested flag. In collapse
            // mode, a child can still be flagged visible after Update has switched it off.
            return childTranf.gameObject.activeSelf;
        }

        return false;
    }

    public bool isChildVisble( int childIdx )
    {
        Transform childTranf = getChild(childIdx);
        if (null != childTranf)
        {
            return childTranf.gameObject.activeSelf;
        }

        return false;
    }

    //设置chain中对象的显示
    public void setChildVisble( string childName, bool isVisble )
    {
        int count = m_listChildTrans.Count;
        for (int i = 0; i < count; ++i )
        {
            Transform childTrans = m_listChildTrans[i];
            if(childTrans.name.Equals(childName))
            {
                // Rebuilds only when the flag actually changes, so repeated calls with the same
                // value do not restart the slide. A name with no match does nothing.
                if (m_listChildVisbleFlag[i] != isVisble)
                {
                    m_listChildVisbleFlag[i] = isVisble;
                    updateVisbleChildList();
                }
                return;
            }
        }
    }

    public void setChildVisble( int childIdx, bool isVisble )
    {
        Transform childTranf = getChild(childIdx);
        // getChild validates the index first, and the short-circuit keeps the flag list from being
        // indexed out of range.
        if ((null != childTranf) && (m_listChildVisbleFlag[childIdx] != isVisble))
        {
            m_listChildVisbleFlag[childIdx] = isVisble;
            updateVisbleChildList();
        }
    }

    public void updateVisbleChildList()
    {
        m_listVisbleChildTrans.Clear();
        m_listVisbleChildTempPos.Clear();

        int childCount = m_listChildTrans.Count;
        for (int i = 0; i < childCount; ++i )
        {
            Transform childTrans = m_listChildTrans[i];
            if (m_listChildVisbleFlag[i])
            {
                m_listVisbleChildTrans.Add(childTrans);
                // The position at rebuild time becomes the easing start, so a slide interrupted
                // midway continues from wherever the child is.
                m_listVisbleChildTempPos.Add(childTrans.localPosition);

                if (!childTrans.gameObject.activeSelf)
                {
                    childTrans.gameObject.SetActive(childTrans);
                }
            }
            else
            {
                // Children flagged hidden are switched off at once, with no animation.
                if (childTrans.gameObject.activeSelf)
                {
                    childTrans.gameObject.SetActive(false);
                }
            }
        }

        // Every rebuild restarts the timer, which also happens on each visibility change or
        // stretch toggle.
        m_startSmoothTime = GameTime.awg;
    }
	
	void Update () 
    {
        // Toggling m_stretch rebuilds the visible list, which restarts the slide toward the other
        // layout.
        if (m_lastStreth != m_stretch)
        {
            m_lastStreth = m_stretch;
            updateVisbleChildList();
        }

        if(m_stretch)
        {
            float maxSmoothTime = GameTime.awg - m_startSmoothTime;
            // Positions keep being written until m_smoothTime + 1 seconds after the start; after
            // that Update leaves the children alone.
            if (maxSmoothTime <= (m_smoothTime + 1.0f))
            {
                // Example: with m_smoothTime 0.3 and 0.15 elapsed, rate is 0.5. From 0.3 onward it
                // stays at 1, holding the children on their targets.
                float rate = Mathf.Min(1.0f, maxSmoothTime / m_smoothTime);

                // The number of hidden children offsets the visible ones so they fill the last
                // slots. With 5 children and 3 visible, the visible ones target slots 2, 3 and 4.
                int count = m_listChildTrans.Count - m_listVisbleChildTrans.Count;
                for (int i = 0, childCount = m_listVisbleChildTrans.Count; i < childCount; ++i)
                {
                    Transform childTrans = m_listVisbleChildTrans[i];
                    Vector3 curPos = m_listVisbleChildTempPos[i];
                    Vector3 tmpDestPos = m_childSpace * (count + i);

                    curPos.x = iTween.easeValue(iTween.A.easeOutSin, curPos.x, tmpDestPos.x, rate);
                    curPos.y = iTween.easeValue(iTween.A.easeOutSin, curPos.y, tmpDestPos.y, rate);
                    childTrans.localPosition = curPos;
                }
            }
        }
        else
        {
            float maxSmoothTime = GameTime.awg - m_startSmoothTime;
            if (maxSmoothTime <= (m_smoothTime + 1.0f))
            {
                float rate = Mathf.Min(1.0f, maxSmoothTime / m_smoothTime);

                for (int i = 0, childCount = m_listVisbleChildTrans.Count; i < childCount; ++i)
                {
                    Transform childTrans = m_listVisbleChildTrans[i];
                    Vector3 curPos = m_listVisbleChildTempPos[i];
                    // With 5 children and m_keepCount 1, the first visible child targets slot 4
                    // and every later one targets slot 5, past the last index. With m_keepCount 2,
                    // the first two target slots 3 and 4.
                    Vector3 tmpDestPos = ((i >= m_keepCount) ? (m_listChildTrans.Count) : (m_listChildTrans.Count - (m_keepCount - i))) * m_childSpace;

                    curPos.x = iTween.easeValue(iTween.A.easeOutSin, curPos.x, tmpDestPos.x, rate);
                    curPos.y = iTween.easeValue(iTween.A.easeOutSin, curPos.y, tmpDestPos.y, rate);
                    childTrans.localPosition = curPos;

                    // Only the children beyond m_keepCount are switched off, and only once the
                    // GameTime.A test on the current and target positions with 10.0f passes. The
                    // kept children stay active at their slots.
                    if (i >= m_keepCount)
                    {
                        if (GameTime.A(curPos, tmpDestPos, 10.0f))
                        {
                            childTrans.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }
	}
}
