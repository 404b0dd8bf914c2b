/*
 * Keeps an integer within m_min..m_max in step with a UIInput and reports changes to m_target
 * through SendMessage with m_strFun. Changes come from typed text, which Update polls only while
 * GameTime.awl is true, and from onReduce and onAdd, which step by one. Every assignment goes
 * through the m_curValue setter, which clamps the value and rewrites the input text.
 */
using UnityEngine;

using App.Net;
using StringResources;

[AddComponentMenu("Scripts/GUI/Group/UIGroupSelectNum")]
public class UIGroupSelectNum : MonoBehaviour
{
    public UIInput m_valueInput;
    public int m_min; //最小可选数量
    public int m_max; //最大可选数量
    private int mCurValue;
    //传值对象
    public GameObject m_target = null;
    public string m_strFun = StringTable.gC();
    public bool m_inputEnable = false;

    public int m_curValue
    {
        get
        {
            return mCurValue;
        }
        set
        {
            // Clamps and then writes the clamped value back to the input. With m_min 1 and m_max
            // 10, assigning 15 stores 10 and shows "10".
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
            m_valueInput.text = mCurValue.ToString();
        }
    }

    void Start() 
    {
        m_valueInput.enabled = m_inputEnable;
    }

    void Update() 
    {
        if (GameTime.awl)
        {
            int prevValue = m_curValue;
            int result;
            if (int.TryParse(m_valueInput.text, out result))
            {
                // The message is sent only if the clamped result differs from before. If the value
                // is already 10 and the maximum is 10, typing 12 snaps the text back to "10" and
                // sends nothing.
                if (prevValue != result)
                {
                    m_curValue = result;
                    if (m_curValue != prevValue && m_target != null)
                        m_target.SendMessage(m_strFun, m_curValue,
                                        SendMessageOptions.DontRequireReceiver);
                }

            }
            else
            { 
                // Text that does not parse, such as an empty field, is overwritten with the
                // previous value.
                m_curValue = prevValue;
            }
        }
    }

    //---button call fun---
    void onReduce()
    {
        // At a bound the button does nothing, so no message is sent.
        if (m_curValue > m_min)
        {
            m_curValue--;
            if (m_target != null)
                m_target.SendMessage(m_strFun, m_curValue,
                                SendMessageOptions.DontRequireReceiver);
        }
    }

    void onAdd()
    {
        if (m_curValue < m_max)
        {
            m_curValue++;
            if (m_target != null)
                m_target.SendMessage(m_strFun, m_curValue,
                                SendMessageOptions.DontRequireReceiver);
        }
    }
}
