// SendMessage 用到的方法名
public static class MethodNameValue
{
    // 选中/取消选中时发给被点中物体的消息（参数 bool：是否选中）
    public const string OnSelected = "OnSelected";
}
