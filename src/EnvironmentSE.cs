/*
 * On Awake, registers its object with AudioMng and mirrors m_enableSE as its active state.
 */
using UnityEngine;

public class EnvironmentSE : MonoBehaviour
{
    private void Awake()
    {
        MonoSingleton<AudioMng>.Instance.m_listEnvironmentSE.Add(base.gameObject);
        base.gameObject.SetActive(MonoSingleton<AudioMng>.Instance.m_enableSE);
    }
}
