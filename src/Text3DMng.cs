/*
 * Keeps world-space labels above Movers: at most one name label and one chat bubble per owner,
 * each kind in its own dictionary keyed by the owner. getOrCreate reuses the owner's label or
 * creates a child GameObject with a UILabel. Update moves every label to its owner's position plus
 * a fixed height. It removes entries whose owner was destroyed and chat bubbles whose time ran
 * out. clear destroys all labels of both kinds.
 */
using System.Collections.Generic;
using UnityEngine;
//===============================
// 3D 头顶文字：名字（跟随 Mover）与聊天气泡（到时移除）
//===============================
public class Text3DMng : MonoSingleton<Text3DMng>
{
    public const float HeadHeight = 2.5f;
    public const float ChatHeight = 3f;
    public const float ChatLifeTime = 5f;

    class Text3D
    {
        public Mover owner;
        public UILabel label;
        public float height;
        public float expireTime;   // 0 为常驻
    }

    Dictionary<Mover, Text3D> m_dictName = new Dictionary<Mover, Text3D>();
    Dictionary<Mover, Text3D> m_dictChat = new Dictionary<Mover, Text3D>();

    /// <summary>
    /// The height is fixed when the label is created; later calls for the same owner do not change
    /// it.
    /// </summary>
    Text3D getOrCreate(Dictionary<Mover, Text3D> dict, Mover owner, string name, float height)
    {
        Text3D item;
        if (!dict.TryGetValue(owner, out item))
        {
            GameObject go = new GameObject(name);
            go.transform.parent = this.m_cachedTransform;
            item = new Text3D();
            item.owner = owner;
            item.label = go.AddComponent<UILabel>();
            item.height = height;
            dict.Add(owner, item);
        }
        return item;
    }

    public void addMoverText3D(string text, Mover owner, bool active)
    {
        // Name labels never get an expiry, so one remains until its owner is destroyed or clear is
        // called.
        Text3D item = getOrCreate(m_dictName, owner, "Text3DName", HeadHeight);
        item.label.text = text;
        item.label.gameObject.SetActive(active);
    }

    public void addMoverChat3D(string text, Role owner)
    {
        Text3D item = getOrCreate(m_dictChat, owner, "Text3DChat", ChatHeight);
        item.label.text = text;
        item.label.gameObject.SetActive(true);
        // Each new chat line restarts the five-second countdown.
        item.expireTime = Time.realtimeSinceStartup + ChatLifeTime;
    }

    public void setActiveText3D(Role owner, bool active)
    {
        Text3D item;
        // Affects only name labels; chat bubbles are untouched, and an owner without a name label
        // is ignored.
        if (m_dictName.TryGetValue(owner, out item))
        {
            item.label.gameObject.SetActive(active);
        }
    }

    public void clear()
    {
        clearDict(m_dictName);
        clearDict(m_dictChat);
    }

    void clearDict(Dictionary<Mover, Text3D> dict)
    {
        foreach (Text3D item in dict.Values)
        {
            Object.Destroy(item.label.gameObject);
        }
        dict.Clear();
    }

    void Update()
    {
        updateDict(m_dictName);
        updateDict(m_dictChat);
    }

    // 跟随主人；主人已销毁或气泡到时则移除
    void updateDict(Dictionary<Mover, Text3D> dict)
    {
        float now = Time.realtimeSinceStartup;
        // Removals are collected first because a Dictionary cannot be changed while its Values are
        // being enumerated.
        List<Mover> removed = null;
        foreach (Text3D item in dict.Values)
        {
            // Unity's overloaded == makes a destroyed owner compare equal to null, so its label is
            // removed after the object is gone.
            if (item.owner == null || (item.expireTime > 0f && item.expireTime <= now))
            {
                if (removed == null)
                    removed = new List<Mover>();
                removed.Add(item.owner);
                continue;
            }
            // Sets the world position, not the local one, so the label follows the owner
            // regardless of this object's transform.
            item.label.cachedTransform.position = item.owner.transform.position + new Vector3(0f, item.height, 0f);
        }
        if (removed != null)
        {
            foreach (Mover owner in removed)
            {
                Object.Destroy(dict[owner].label.gameObject);
                dict.Remove(owner);
            }
        }
    }
}
