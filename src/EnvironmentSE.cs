using UnityEngine;

public class EnvironmentSE : MonoBehaviour
{
    private void Awake()
    {
        MonoSingleton<AudioMng>.A.m_listEnvironmentSE.Add(base.gameObject);
        base.gameObject.SetActive(MonoSingleton<AudioMng>.A.m_enableSE);
    }
}
