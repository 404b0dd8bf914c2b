/*
 * Spawns short-lived 2D text labels as children of this singleton and removes them when they
 * expire. Each add call builds a UILabel through createLabel, stamps an expiry in real time and
 * appends the label to m_listText. Update checks that list every frame and destroys expired
 * labels. The two tip kinds stack upward by counting the live labels that share their name. The
 * static text is separate: one label that is reused and that Update only hides.
 */
using System.Collections.Generic;
using UnityEngine;
//===============================
// 2D 飘字：提示（中部/底部）、战斗数字、战力变化、静态文字。每条文字为一个 UILabel 子物体，到时移除
//===============================
public class Text2DMng : MonoSingleton<Text2DMng>
{
    /// <summary>
    /// Lifetimes are in seconds.
    /// </summary>
    public const float TipLifeTime = 2f;
    public const float FightLifeTime = 1f;
    public const float StaticLifeTime = 0.1f;
    /// <summary>
    /// Positions are local to this object's transform.
    /// </summary>
    public static readonly Vector3 TipPos = new Vector3(0f, 100f, 0f);
    public static readonly Vector3 TipBottomPos = new Vector3(0f, -200f, 0f);
    public static readonly Vector3 PowerPos = new Vector3(0f, 0f, 0f);
    public const float TipLineHeight = 40f;

    class Text2D
    {
        public UILabel label;
        public float expireTime;
    }

    /// <summary>
    /// countByName finds labels by GameObject name, so the names passed to addText also act as
    /// category keys.
    /// </summary>
    List<Text2D> m_listText = new List<Text2D>();
    UILabel m_staticLabel;
    float m_staticExpireTime;

    UILabel createLabel(string name, string text, Vector3 localPos, float fontSize)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = this.m_cachedTransform;
        go.transform.localPosition = localPos;
        // The font size is applied as the label's local scale on x and y.
        go.transform.localScale = new Vector3(fontSize, fontSize, 1f);
        UILabel label = go.AddComponent<UILabel>();
        label.text = text;
        return label;
    }

    void addText(string name, string text, Vector3 localPos, float fontSize, float lifeTime)
    {
        Text2D item = new Text2D();
        item.label = createLabel(name, text, localPos, fontSize);
        // realtimeSinceStartup ignores Time.timeScale, so text still expires while the game is
        // paused or slowed.
        item.expireTime = Time.realtimeSinceStartup + lifeTime;
        m_listText.Add(item);
    }

    // 中部提示：新提示在上一条之上
    public void addText2DTip(string text, float fontSize = 28f)
    {
        // Example: with two tips alive, a third goes to y = 100 + 40 × 2 = 180. The offset only
        // drops once older tips expire.
        addText("Text2DTip", text, TipPos + new Vector3(0f, TipLineHeight * countByName("Text2DTip"), 0f), fontSize, TipLifeTime);
    }

    public void addText2DTipBottom(string text, float fontSize = 28f)
    {
        addText("Text2DTipBottom", text, TipBottomPos + new Vector3(0f, TipLineHeight * countByName("Text2DTipBottom"), 0f), fontSize, TipLifeTime);
    }

    public void addText2DFight(string text, Vector3 pos, float fontSize)
    {
        addText("Text2DFight", text, pos, fontSize, FightLifeTime);
    }

    public void addText2DFightSkill(string text, int fontSize)
    {
        addText("Text2DFightSkill", text, TipPos, fontSize, FightLifeTime);
    }

    public void addText2DPower(string text)
    {
        addText("Text2DPower", text, PowerPos, 36f, TipLifeTime);
    }

    // 静态文字：只有一条，每次调用刷新
    public void addText2DStatic(string text, Vector2 pos, int fontSize)
    {
        if (m_staticLabel == null)
        {
            // Created once; later calls only update this same label.
            m_staticLabel = createLabel("Text2DStatic", text, pos, fontSize);
        }
        m_staticLabel.text = text;
        m_staticLabel.cachedTransform.localPosition = pos;
        m_staticLabel.cachedTransform.localScale = new Vector3(fontSize, fontSize, 1f);
        m_staticLabel.gameObject.SetActive(true);
        // The label stays visible for only 0.1 s, so a caller has to repeat the call every frame
        // to keep it shown.
        m_staticExpireTime = Time.realtimeSinceStartup + StaticLifeTime;
    }

    int countByName(string name)
    {
        int count = 0;
        foreach (Text2D item in m_listText)
        {
            // Entries that have expired but are not yet removed are still counted until the next
            // Update runs.
            if (item.label.gameObject.name == name)
                ++count;
        }
        return count;
    }

    public void clear()
    {
        foreach (Text2D item in m_listText)
        {
            Object.Destroy(item.label.gameObject);
        }
        m_listText.Clear();
        if (m_staticLabel != null)
        {
            // The static label is hidden rather than destroyed, so addText2DStatic can reuse it.
            m_staticLabel.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        float now = Time.realtimeSinceStartup;
        // Walks backward so that RemoveAt does not shift the entries still to be checked.
        for (int i = m_listText.Count - 1; i >= 0; --i)
        {
            if (m_listText[i].expireTime <= now)
            {
                Object.Destroy(m_listText[i].label.gameObject);
                m_listText.RemoveAt(i);
            }
        }
        if (m_staticLabel != null && m_staticLabel.gameObject.activeSelf && m_staticExpireTime <= now)
        {
            m_staticLabel.gameObject.SetActive(false);
        }
    }
}
