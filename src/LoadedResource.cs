/*
 * Holds a resource name with its AssetBundle; A reads the same Bundle field, so assigning Bundle
 * later also changes what A returns.
 */
using UnityEngine;
//===============================
// WWWResourceMng 中已加载的一个资源包（名字 + AssetBundle；加载失败时 Bundle 为 null）
//===============================
public class LoadedResource
{
    public string Name;
    public AssetBundle Bundle;

    public AssetBundle A { get { return Bundle; } }

    public LoadedResource(string name, AssetBundle bundle)
    {
        Name = name;
        Bundle = bundle;
    }
}
