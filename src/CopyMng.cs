/*
 * Singleton component that turns itself off at Start; Update is empty.
 */
using UnityEngine;

public class CopyMng : MonoSingleton<CopyMng>
{
    void Start()
    {
        this.enabled = false;
    }

    void Update()
    {
    }
}
