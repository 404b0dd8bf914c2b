/*
 * Each closed type T has its own static instance, which Awake sets to the waking component; the
 * last one of that type to wake is the one Instance returns, and it is null before any Awake runs.
 */
using UnityEngine;

//--------------------------------------
// MonoBehaviour 单例基类：Awake 时登记自己
//--------------------------------------
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T instance;

    public static T Instance { get { return instance; } }

    public Transform m_cachedTransform;

    protected virtual void Awake()
    {
        instance = this as T;
        m_cachedTransform = this.transform;
    }
}
