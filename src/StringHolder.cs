using UnityEngine;

// 资源包里的字符串列表资源（AssetBundle.Load(name, typeof(StringHolder))）：
// ModelLoader 用它列出模型要绑定的骨骼名。
public class StringHolder : Object
{
    public string[] content = new string[0];
}
