/*
 * Shows m_curValue on up to nine rotating digit wheels, with wheel 0 holding the ones digit, and
 * lets the user drag a wheel to change the value. Awake collects the wheels from children named
 * "a", "b" and onward, stopping at the first gap. Each onDragX message rotates one wheel through
 * scrollIndex, which reads all wheel angles back into a number. Once no drag has happened for
 * DragWaitTime, Update smoothly turns each wheel to the exact angle for its digit, snapping a
 * partly turned wheel into place. The setter clamps to m_min..m_max and notifies m_target only
 * when the stored value changes.
 */
using UnityEngine;
using System.Collections.Generic;

using App.Net;
using StringResources;

[AddComponentMenu("Scripts/GUI/Group/UIGroupSelectNumDrag")]
public class UIGroupSelectNumDrag : MonoBehaviour
{
    private List<Transform> m_listChildTrans = new List<Transform>();

    public int m_min;                               //最小可选数量
    public int m_max;                               //最大可选数量

    private int mCurValue;
    public int m_curValue
    {
        get
        {
            return mCurValue;
        }
        set
        {
            // Compares the value after clamping, so a drag that clamps back to the same value
            // sends no message.
            int lastValue = mCurValue;
            if (value < m_min)
            {
                mCurValue = m_min;
            }
            else if (value > m_max)
            {
                mCurValue = m_max;
            }
            else
            {
                mCurValue = value;
            }

            if (lastValue != mCurValue && m_target != null)
            {
                m_target.SendMessage(m_strFun, mCurValue,
                                        SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public GameObject m_target = null;              //传值对象
    Transform m_cacheTrans;
    float[] m_listChildAngle;
    float[] m_listChildVelocity;

    /// <summary>
    /// Set by scrollIndex. Update holds off its snapping for DragWaitTime after this time, so a
    /// wheel is not pulled back while the user is turning it.
    /// </summary>
    float m_lastDragTime = 0.0f;                    //停止拖动后不会马上进行压滚

    public float DragSpeed = -1.0f;
    public float DragSmoothTime = 0.2f;
    public float DragWaitTime = 0.5f;

    public int m_testVal;

    public string m_strFun = StringTable.gC();

    void Awake()
    {
        m_cacheTrans = transform;

        // Up to nine wheels. A missing letter child or a missing inner child ends the search, so
        // wheels must be contiguous from "a".
        for (int i = 0; i < 9; ++i)
        {
            Transform childCover = m_cacheTrans.FindChild(((char)('a' + i)).ToString());
            if (null == childCover)
            {
                break;
            }
            childCover = childCover.FindChild(StringTable.gc());
            if (null == childCover)
            {
                break;
            }

            m_listChildTrans.Add(childCover);
        }

        // Arrays are sized to the wheels actually found and stay parallel to m_listChildTrans.
        m_listChildAngle = new float[m_listChildTrans.Count];
        m_listChildVelocity = new float[m_listChildTrans.Count];
    }

    void Update()
    {
        if ((GameTime.awg - m_lastDragTime) < DragWaitTime)
            return;

        // 更新当前值到角度
        int tmpValue = m_curValue;
        int childCount = m_listChildTrans.Count;
        for (int i = 0; i < childCount; ++i)
        {
            // Each digit is 36 degrees. For the value 47, wheel 0 shows 7 at 360 - 252 = 108, and
            // wheel 1 shows 4 at 216. Digit 0 gives 360, which Repeat wraps to 0.
            m_listChildAngle[i] = Mathf.Repeat(360.0f - tmpValue % 10 * 36.0f, 360.0f);
            tmpValue /= 10;
            Transform childTrans = m_listChildTrans[i];

            Vector3 childRote = childTrans.localRotation.eulerAngles;
            childRote.x = 0.0f;
            // x and y are forced to 0 and 270 every frame, so only z carries the digit.
            childRote.y = 270.0f;

            // Each wheel passes its own velocity slot by reference, so its smoothing state
            // persists between frames independently of the other wheels.
            float idxRoteZ = GameTime.a(childRote.z, m_listChildAngle[i], ref m_listChildVelocity[i], DragSmoothTime);
            childRote.z = idxRoteZ;
            childTrans.localRotation = Quaternion.Euler(childRote);
        }
    }

    void scrollIndex(int childIdx, float deltaAngle)
    {
        // Drag messages for wheels that were not found are ignored. For example, onDragI does
        // nothing when fewer than nine wheels exist.
        if (childIdx >= m_listChildTrans.Count)
        {
            return;
        }

        // Rotates about the wheel's own z axis. DragSpeed scales the drag distance, and its
        // default of -1 reverses the direction.
        m_listChildTrans[childIdx].Rotate(Vector3.forward, deltaAngle * DragSpeed );

        // 更新到当前值
        int val = 0;
        int childCount =  m_listChildTrans.Count;
        for (int i = 0; i < childCount; ++i)
        {
            m_listChildAngle[i] = Mathf.Repeat(m_listChildTrans[i].localRotation.eulerAngles.z, 360.0f);
            // Inverse of the digit angle: 108 / 36 = 3 gives 10 - 3 = 7. An angle near 0 or 360
            // gives 10, which the next check turns into digit 0.
            int roundNum = 10 - Mathf.RoundToInt(m_listChildAngle[i] / 36.0f);

            if (roundNum > 9)
                roundNum = 0;

            // Shifts the digit to its place: wheel 1 multiplies by 10 and wheel 2 by 100.
            for (int j = 0; j < i; ++j)
            {
                roundNum *= 10;
            }
            val += roundNum;
        }

        // The setter clamps this value. A reading beyond m_max is therefore stored as m_max, and
        // once the wait ends Update turns the wheels to match.
        m_curValue = val;
        m_testVal = m_curValue;
        m_lastDragTime = GameTime.awg;
    }

    void onDragA(Vector2 delta)
    {
        scrollIndex(0, delta.y);
    }

    void onDragB(Vector2 delta)
    {
        scrollIndex(1, delta.y);
    }

    void onDragC(Vector2 delta)
    {
        scrollIndex(2, delta.y);
    }

    void onDragD(Vector2 delta)
    {
        scrollIndex(3, delta.y);
    }

    void onDragE(Vector2 delta)
    {
        scrollIndex(4, delta.y);
    }

    void onDragF(Vector2 delta)
    {
        scrollIndex(5, delta.y);
    }

    void onDragG(Vector2 delta)
    {
        scrollIndex(6, delta.y);
    }

    void onDragH(Vector2 delta)
    {
        scrollIndex(7, delta.y);
    }

    void onDragI(Vector2 delta)
    {
        scrollIndex(8, delta.y);
    }
}
